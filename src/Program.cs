/*
 * Runs the app only with administrator rights. A non-elevated launch relaunches itself through the
 * runas verb and exits. An elevated launch stops if an older copy is running; otherwise it shows
 * the update dialog, then the login dialog, and after a successful login it runs the main window.
 * The login passes the user id to Form1 and the password into Global.User_Pwd before the message
 * loop starts.
 */
using System;
using System.Windows.Forms;
using MELTATIX.shuitongapp.Utils;
using System.Diagnostics;
using System.Security.Principal;
using System.Security;

namespace MELTATIX.shuitongapp
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // This runs before the rights check, so it executes in both the non-elevated copy and
            // its elevated relaunch.
            RequestUtil.init();
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                Process[] plist = Process.GetProcesses();
                foreach (Process p in plist)
                {
                    if (p.ProcessName.Equals("shuitongapp"))
                    {
                        // Only copies started more than a minute ago count. That keeps the current
                        // process, and an elevated copy whose short-lived launcher is still
                        // exiting, from matching.
                        if (p.StartTime < DateTime.Now.AddMinutes(-1))
                        {
                            MessageBox.Show("此软件已运行，不能重复运行！");
                            Application.Exit();
                            return;
                        }
                    }
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The update dialog is modal and its result is ignored, so the login always
                // follows once it closes.
                new FormUpdate().ShowDialog();
                FormLogin login = new FormLogin();
                login.ShowDialog();
                // Any result other than OK falls through to return, ending the program without
                // showing the main window.
                if (login.DialogResult == DialogResult.OK)
                {
                    Form1 form = new Form1(login.userid);
                    form.user_id = login.userid;
                    Global.User_Pwd = login.userpwd;
                    Application.Run(form);
                }
                return;
            }
            else
            {
                ProcessStartInfo prcInfo = new ProcessStartInfo
                {
                    FileName = Application.ExecutablePath,
                    Verb = "runas" //以管理员身份运行
                };
                try
                {
                    // Declining the elevation prompt raises Win32Exception, which is caught so
                    // this copy can still exit quietly.
                    Process.Start(prcInfo);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // A declined elevation prompt only ends this copy.
                }
                Application.Exit();
            }
        }
    }
}
