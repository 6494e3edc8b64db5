using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// 后台任务运行时的等待框, 由任务的完成回调关闭; 进度条按预计的秒数每秒前进一格, 停在最后一格之前
    /// </summary>
    public class FormAsynchronizeInfo : Form
    {
        private Label labelMessage;
        private ProgressBar progressBar1;
        private Timer timer1;

        /// <summary>
        /// seconds becomes the bar maximum. It is applied even when the bar is hidden, so it must
        /// not be negative.
        /// </summary>
        public FormAsynchronizeInfo(string title, string message, bool showProgress, int seconds)
        {
            this.InitializeComponent();
            this.Text = title;
            this.labelMessage.Text = message;
            this.progressBar1.Visible = showProgress;
            this.progressBar1.Maximum = seconds;
            this.timer1.Enabled = showProgress;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            this.progressBar1.PerformStep();
            // Stops one step short, so the bar never looks finished before the task closes the
            // form. With 10 seconds it stops at 9. With 1 or 0 it stops on the first tick.
            if (this.progressBar1.Value >= this.progressBar1.Maximum - 1)
            {
                this.timer1.Stop();
            }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.progressBar1 = new ProgressBar();
            this.timer1 = new Timer();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(360, 40);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(20, 70);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(360, 20);
            this.progressBar1.Step = 1;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // FormAsynchronizeInfo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(400, 110);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FormAsynchronizeInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
