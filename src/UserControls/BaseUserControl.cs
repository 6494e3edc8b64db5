using System;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.UserControls
{
    /// <summary>
    /// 各功能界面的基类: 当前公司、年度和用户
    /// </summary>
    public class BaseUserControl : UserControl
    {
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
