/*
 * Builds a machine code from hardware serials read through WMI, hashes it with MD5, and uses it
 * with the AES helpers to talk to an activation server. httpRequestPost AES-encrypts the request
 * parameters, posts them as a form together with the machine code, and AES-decrypts the reply, so
 * the key set through updateUser must match the server's. encodeStr exposes the same encryption on
 * its own.
 */
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.Utils
{
    class CstInvoker
    {
        /// <summary>
        /// 取得机器码
        /// </summary>
        /// <returns></returns>
        public static string getMachineCode()
        {
            // An empty raw code is returned as it is rather than hashed. Otherwise the result is
            // the 16-byte MD5 hash as hex text.
            string rtnCode = getMachineCode_ori();
            if (!string.IsNullOrEmpty(rtnCode))
            {
                //md5处理
                byte[] bytes = Encoding.UTF8.GetBytes(rtnCode);
                System.Security.Cryptography.MD5 mD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] hashALL = mD5.ComputeHash(bytes);


                return Encoding.UTF8.GetString(Org.BouncyCastle.Utilities.Encoders.Hex.Encode(hashALL));
            }
            else

                return rtnCode;
        }

        /// <summary>
        /// 取得机器码
        /// </summary>
        /// <returns></returns>
        static string getMachineCode_ori()
        {
            // Counts how many hardware sources contributed. A WMI failure or a null property
            // throws inside its try block, is swallowed, and leaves the count unchanged. Each
            // source uses only its first instance because of the break.
            int rtnInt = 0;
            string machineCode = "";


            try
            {
                // get processor
                ManagementClass mcProc = new ManagementClass("win32_Processor");
                ManagementObjectCollection moc1 = mcProc.GetInstances();
                foreach (ManagementObject mo in moc1)
                {
                    machineCode += mo.Properties["Processorid"].Value.ToString().Trim();
                    rtnInt++;
                    break;
                }
            }
            catch (Exception) { }

            try
            {
                // get Hard disk
                ManagementObjectSearcher win32DiskDrives = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                foreach (ManagementObject mObject in win32DiskDrives.Get())
                {
                    machineCode += mObject["SerialNumber"].ToString().Trim();
                    rtnInt++;
                    break;
                }
            }
            catch
            {
            }

            // Processor ID plus disk serial (a count of 2) is enough. Otherwise the baseboard
            // serial is appended, and then the BIOS serial. For example, if the disk query fails,
            // processor and baseboard bring the count to 2 and the BIOS is never read. The order
            // of appending decides the string and therefore its hash.
            if (!string.IsNullOrEmpty(machineCode) && rtnInt > 1) return machineCode;
            try
            {
                //get motherboard
                ManagementClass mcBaseBoard = new ManagementClass("Win32_BaseBoard");
                ManagementObjectCollection colBaseBoard = mcBaseBoard.GetInstances();
                foreach (ManagementObject moBaseBoard in colBaseBoard)
                {
                    // Unlike the processor and disk values, the baseboard and BIOS serials are not
                    // trimmed, so surrounding spaces become part of the code.
                    machineCode += moBaseBoard.Properties["SerialNumber"].Value.ToString();
                    rtnInt++;
                    break;
                }
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(machineCode) && rtnInt > 1) return machineCode;

            try
            {
                // BIOS serial
                ManagementClass mcbios = new ManagementClass("Win32_BIOS");

                ManagementObjectCollection mocbios = mcbios.GetInstances();
                foreach (ManagementObject mo in mocbios)
                {
                    machineCode += mo.Properties["SerialNumber"].Value.ToString();
                    rtnInt++;
                    break;
                }
            }
            catch
            {
            }

            return machineCode;
        }

        /// <summary>
        /// 发送授权进行请求,目前主要用于激活
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="bufSize"></param>
        /// <param name="rtnCode"></param>
        /// <returns></returns>
        public static string httpRequestPost(string url, string param, int bufSize, ref int rtnCode)
        {
            string result = null;
            Stream reqStream = null;
            Stream resStream = null;

            try
            {
                // The parameters travel as hex text, which needs no URL encoding in the form body.
                // mcode is the hashed machine code from getMachineCode.
                string encodeStr = AESUtils.Encrypt(Encoding.UTF8.GetBytes(param));
                byte[] data = Encoding.UTF8.GetBytes("encodeParams=" + encodeStr + "&mcode="+ getMachineCode());

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Timeout is in milliseconds, so the request waits up to one minute.
                request.Timeout = 60000;
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // 获取请求回复
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // 读取返回内容
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The reply body is expected to be hex AES ciphertext under the same key and
                    // IV used for the request.
                    result = AESUtils.Decrypt(reader.ReadToEnd());
                }

            }
            catch (Exception ex)
            {
                // Any failure reaches the caller, including HTTP errors and a reply that does not
                // decrypt.
                throw ex;
            }
            finally
            {
                if (reqStream != null)
                    reqStream.Close();
                if (resStream != null)
                    resStream.Close();

            }

            return result;
        }

        public static bool updateUser(string userName)
        {
            // Returns true even when hashing fails, because AESUtils.updateByUser reports errors
            // in a message box instead of throwing.
            AESUtils.updateByUser(userName);
            return true;
        }

        public static bool encodeStr(string str, ref string rtnString, int bufSize, ref int rtnCode)
        {
            // Fills rtnString with the hex AES ciphertext of the UTF-8 string. bufSize and rtnCode
            // are left unchanged.
            rtnString = AESUtils.Encrypt(Encoding.UTF8.GetBytes(str));
            return true;
        }


    }
}
