using System;
using System.Data.SQLite;
using System.Threading;
using System.Windows.Forms;
using MELTATIX.shuitongapp.Utils;
using MELTATIX.shuitongapp.ValueObject;
using shuitongapp.Utils;

namespace MELTATIX.shuitongapp.UserControls
{
    /// <summary>
    /// 一键报税: 把已保存的税表填入报税客户端, 列出本公司本年度的填报记录
    /// </summary>
    public partial class UserControlFastTax : BaseUserControl
    {
        /// <summary>
        /// Created on each start; the pause, continue and stop handlers act on the most recent
        /// instance.
        /// </summary>
        private GssbTool gssbTool;

        public UserControlFastTax()
        {
            InitializeComponent();
        }

        public override void loadData()
        {
            // If several company rows come back, the last one's name and code are shown; with
            // none, both boxes keep their previous text.
            foreach (SuperVO corp in GssbTool.getCorp(Corp_ID))
            {
                textBoxName.Text = corp.getValue("unitname") as string;
                textBoxCode.Text = corp.getValue("unitcode") as string;
            }
            textBoxPath.Text = Global.BjgsInstallPath;
            loadHistory();
        }

        private void loadHistory()
        {
            dataGridView1.DataSource = DbHelper.LoadDataBySql("select * from cst_reporttbhistory where corp_id=@corp_id and hsqjnd=@hsqjnd and ifnull(dr,0)=0 order by ts desc",
                new SQLiteParameter("@corp_id", Corp_ID), new SQLiteParameter("@hsqjnd", IYear));
        }

        /// <summary>
        /// 1 填报中, 2 已暂停, 3 已停止 (GssbTool 结束时调用)
        /// </summary>
        public void setstatus(int status)
        {
            // Status 3 enables only start, 1 enables pause and stop, 2 enables continue and stop;
            // stop stays available while paused.
            buttonStart.Enabled = status == 3;
            buttonPause.Enabled = status == 1;
            buttonGoon.Enabled = status == 2;
            buttonStop.Enabled = status != 3;
            if (status == 3)
            {
                // Reloaded when filling ends so the new record is listed.
                loadHistory();
            }
        }

        private void buttonPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // 清空后由 Global 重新检查所选目录
            Global.BjgsInstallPath = "";
            XmlHelper.SetBjgsSoftwarePath(dialog.SelectedPath);
            // Read back from Global rather than from the dialog, so an empty box means the chosen
            // folder was not accepted.
            textBoxPath.Text = Global.BjgsInstallPath;
            if (textBoxPath.Text == "")
            {
                MessageBox.Show("所选目录中没有报税客户端(MAIN.exe)!", "一键报税", MessageBoxButtons.OK);
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // On a failed registration check nothing changes, including the buttons.
            if (!GssbTool.isregist(textBoxCode.Text, textBoxName.Text, this))
            {
                return;
            }
            setstatus(1);
            // GssbTool 每填一格都在线程池上起一个约一秒的监视; 线程池须随即加线程, 服务器请求等才不会排队到超时
            ThreadPool.SetMinThreads(200, 200);
            gssbTool = new GssbTool(this);
            gssbTool.startFillReport(checkBoxIsbl.Checked, textBoxName.Text, textBoxCode.Text, textBoxPwd.Text, DateTime.Now.ToString(Global.DefaultDateFormat));
        }

        private void buttonPause_Click(object sender, EventArgs e)
        {
            // stop() only pauses here; quit() ends the run.
            gssbTool.stop();
            setstatus(2);
        }

        private void buttonGoon_Click(object sender, EventArgs e)
        {
            gssbTool.goon();
            setstatus(1);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            gssbTool.quit();
            setstatus(3);
        }
    }
}
