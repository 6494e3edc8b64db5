/*
 * Declares the entry points of the native library OcxDll.dll, which the application calls to drive
 * the windows of another program. These cover finding or closing windows and alerts, pressing
 * buttons, working a tree and an embedded browser control, reading and setting values by
 * coordinate, and logging in. Every import uses the cdecl calling convention, with the default
 * ANSI string marshalling. Text comes back either as a returned string or written into a
 * caller-owned unmanaged buffer passed as an IntPtr, sometimes with its size alongside.
 */
using System;
using System.Runtime.InteropServices;

namespace MELTATIX.shuitongapp.InvokeCPP
{
    class Invoker
    {
        /// <summary>
        /// A bare file name, so Windows finds the DLL through its normal search order, starting
        /// with the application directory.
        /// </summary>
        const string dllPathOcx = "OcxDll.dll";

        //关闭窗口
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool closeIfWindowExists(string title, string childTitle, int btnIndex);

        //关闭窗口 如果有窗口小精灵
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool closeIfWindowExistsBySearch(string title, string childTitle, int btnIndex);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ifWindowExists(string title, string childTitle);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void IECtrl();

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void treeCtrl(string curZQ, int selectIndex, bool ifOpen);

        /// <summary>
        /// The async default of false is filled in by the C# compiler at each call site, not by the
        /// native side.
        /// </summary>
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void btnOpt(int index, bool async = false);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void btnOptOnUp(int index, bool async = false);

        /// <summary>
        /// The marshaller copies the returned native string and frees the native pointer with
        /// CoTaskMemFree, so the library has to allocate it that way.
        /// </summary>
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern string getUserList(IntPtr rtn);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void test();

        /// <summary>
        /// The bool reports success, and retCode is passed by reference so the native code can also
        /// hand back a status number.
        /// </summary>
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool login(string companyName, string taxcode, string pwd,string taxSoftDir,ref int retCode);

        /// <summary>
        /// bufSize tells the native side how large the buffer at rtnStr is; allocating, decoding
        /// and freeing that buffer stay with the caller.
        /// </summary>
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool getVeiwInfo(IntPtr rtnStr, int bufSize, ref int rtnCode);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void getTreeNodes(string curZQ, IntPtr rtnStr, int bufSize, ref int rtnCode);

        public delegate void CSCallback(int tick);
        static CSCallback callback;
        private static void CSCallbackFunction(int tick)
        {
            Console.WriteLine(tick.ToString());
        }

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void changeElmValueAndRtn(string coord, string value, IntPtr hyCode);

        /// <summary>
        /// No size goes with value, so the buffer passed in must be large enough for whatever the
        /// native side writes.
        /// </summary>
        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void getValueByCoord(string coord, IntPtr value);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void changeElmValue(string coord, string value);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern void checkDlgAndClose();

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool clickBtn(string id, int cnt);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool inputPwd(string inputChar);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool initDll();

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool closeAlert();

		[DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool downloadZQ(bool ifClose = false);

        [DllImport(dllPathOcx, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool findWindowAlertText(string title, IntPtr text, int bufSize, bool ifClose);
    }
}
