namespace MELTATIX.shuitongapp.UserControls
{
    partial class UserControlFastTax
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.buttonPath = new System.Windows.Forms.Button();
            this.checkBoxIsbl = new System.Windows.Forms.CheckBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonPause = new System.Windows.Forms.Button();
            this.buttonGoon = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnTbrq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReportcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReportname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnContent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGsmc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNsrsbh = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBoxName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.textBoxCode);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.textBoxPwd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.textBoxPath);
            this.panel1.Controls.Add(this.buttonPath);
            this.panel1.Controls.Add(this.checkBoxIsbl);
            this.panel1.Controls.Add(this.buttonStart);
            this.panel1.Controls.Add(this.buttonPause);
            this.panel1.Controls.Add(this.buttonGoon);
            this.panel1.Controls.Add(this.buttonStop);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(900, 115);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "公司名称:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(110, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(220, 21);
            this.textBoxName.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(345, 15);
            this.label2.Name = "label2";
            this.label2.Text = "纳税人识别号:";
            // 
            // textBoxCode
            // 
            this.textBoxCode.Location = new System.Drawing.Point(440, 12);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new System.Drawing.Size(170, 21);
            this.textBoxCode.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(625, 15);
            this.label3.Name = "label3";
            this.label3.Text = "一证通密码:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.Location = new System.Drawing.Point(710, 12);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.PasswordChar = '*';
            this.textBoxPwd.Size = new System.Drawing.Size(120, 21);
            this.textBoxPwd.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 50);
            this.label4.Name = "label4";
            this.label4.Text = "报税客户端目录:";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Location = new System.Drawing.Point(110, 47);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            this.textBoxPath.Size = new System.Drawing.Size(420, 21);
            // 
            // buttonPath
            // 
            this.buttonPath.Location = new System.Drawing.Point(535, 45);
            this.buttonPath.Name = "buttonPath";
            this.buttonPath.Size = new System.Drawing.Size(75, 25);
            this.buttonPath.TabIndex = 3;
            this.buttonPath.Text = "选择...";
            this.buttonPath.Click += new System.EventHandler(this.buttonPath_Click);
            // 
            // checkBoxIsbl
            // 
            this.checkBoxIsbl.AutoSize = true;
            this.checkBoxIsbl.Checked = true;
            this.checkBoxIsbl.Location = new System.Drawing.Point(625, 49);
            this.checkBoxIsbl.Name = "checkBoxIsbl";
            this.checkBoxIsbl.TabIndex = 4;
            this.checkBoxIsbl.Text = "已填写完毕的报表不再填写";
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(110, 80);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 25);
            this.buttonStart.TabIndex = 5;
            this.buttonStart.Text = "开始";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonPause
            // 
            this.buttonPause.Enabled = false;
            this.buttonPause.Location = new System.Drawing.Point(195, 80);
            this.buttonPause.Name = "buttonPause";
            this.buttonPause.Size = new System.Drawing.Size(75, 25);
            this.buttonPause.TabIndex = 6;
            this.buttonPause.Text = "暂停";
            this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
            // 
            // buttonGoon
            // 
            this.buttonGoon.Enabled = false;
            this.buttonGoon.Location = new System.Drawing.Point(280, 80);
            this.buttonGoon.Name = "buttonGoon";
            this.buttonGoon.Size = new System.Drawing.Size(75, 25);
            this.buttonGoon.TabIndex = 7;
            this.buttonGoon.Text = "继续";
            this.buttonGoon.Click += new System.EventHandler(this.buttonGoon_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(365, 80);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 25);
            this.buttonStop.TabIndex = 8;
            this.buttonStop.Text = "停止";
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTbrq,
            this.ColumnReportcode,
            this.ColumnReportname,
            this.ColumnStatus,
            this.ColumnContent,
            this.ColumnGsmc,
            this.ColumnNsrsbh,
            this.ColumnTs});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // ColumnTbrq
            // 
            this.ColumnTbrq.DataPropertyName = "tbrq";
            this.ColumnTbrq.HeaderText = "填报日期";
            this.ColumnTbrq.Name = "ColumnTbrq";
            // 
            // ColumnReportcode
            // 
            this.ColumnReportcode.DataPropertyName = "reportcode";
            this.ColumnReportcode.HeaderText = "报表编号";
            this.ColumnReportcode.Name = "ColumnReportcode";
            // 
            // ColumnReportname
            // 
            this.ColumnReportname.DataPropertyName = "reportname";
            this.ColumnReportname.HeaderText = "报表名称";
            this.ColumnReportname.Name = "ColumnReportname";
            this.ColumnReportname.Width = 300;
            // 
            // ColumnStatus
            // 
            this.ColumnStatus.DataPropertyName = "reprotstatus";
            this.ColumnStatus.HeaderText = "状态";
            this.ColumnStatus.Name = "ColumnStatus";
            // 
            // ColumnContent
            // 
            this.ColumnContent.DataPropertyName = "content";
            this.ColumnContent.HeaderText = "说明";
            this.ColumnContent.Name = "ColumnContent";
            this.ColumnContent.Width = 200;
            // 
            // ColumnGsmc
            // 
            this.ColumnGsmc.DataPropertyName = "gsmc";
            this.ColumnGsmc.HeaderText = "公司名称";
            this.ColumnGsmc.Name = "ColumnGsmc";
            this.ColumnGsmc.Width = 200;
            // 
            // ColumnNsrsbh
            // 
            this.ColumnNsrsbh.DataPropertyName = "nsrsbh";
            this.ColumnNsrsbh.HeaderText = "纳税人识别号";
            this.ColumnNsrsbh.Name = "ColumnNsrsbh";
            this.ColumnNsrsbh.Width = 150;
            // 
            // ColumnTs
            // 
            this.ColumnTs.DataPropertyName = "ts";
            this.ColumnTs.HeaderText = "填报时间";
            this.ColumnTs.Name = "ColumnTs";
            this.ColumnTs.Width = 150;
            // 
            // UserControlFastTax
            // 
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel1);
            this.Name = "UserControlFastTax";
            this.Size = new System.Drawing.Size(900, 500);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxPwd;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Button buttonPath;
        private System.Windows.Forms.CheckBox checkBoxIsbl;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonPause;
        private System.Windows.Forms.Button buttonGoon;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTbrq;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnReportcode;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnReportname;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnContent;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGsmc;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNsrsbh;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTs;
    }
}
