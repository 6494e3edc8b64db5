using System;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.UserControls
{
    /// <summary>
    /// 各功能界面的基类: 当前公司、年度和用户
    /// </summary>
    public class BaseUserControl : UserControl
    {
        static BaseUserControl()
        {
            // 各界面在线程池线程上弹出消息框; Mono 会让该线程留下 WinForms 同步上下文, 之后在这个线程上继续的
            // 服务器请求 (HttpWebRequest 的异步续接) 就投递到没有消息循环的线程, 直到请求超时
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public string Corp_ID { get; set; }
        public int IYear { get; set; }
        public string User_ID { get; set; }

        /// <summary>
        /// 某一步的数据发生变化, 主界面据此刷新公司的进度
        /// </summary>
        public event EventHandler DataChanged;

        public virtual void loadData()
        {
        }

        public void updateJD_Base()
        {
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
        }
    }
}
