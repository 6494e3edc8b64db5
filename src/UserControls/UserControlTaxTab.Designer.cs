namespace MELTATIX.shuitongapp.UserControls
{
    partial class UserControlTaxTab
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonReCalculatePage = new System.Windows.Forms.Button();
            this.buttonReCalculateAll = new System.Windows.Forms.Button();
            this.buttonDirectInput = new System.Windows.Forms.Button();
            this.buttonCheck = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.fpSpread1 = new FarPoint.Win.Spread.FpSpread();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonSave);
            this.panel1.Controls.Add(this.buttonReCalculatePage);
            this.panel1.Controls.Add(this.buttonReCalculateAll);
            this.panel1.Controls.Add(this.buttonDirectInput);
            this.panel1.Controls.Add(this.buttonCheck);
            this.panel1.Controls.Add(this.buttonPrint);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1000, 45);
            this.panel1.TabIndex = 0;
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(12, 8);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(90, 30);
            this.buttonSave.TabIndex = 0;
            this.buttonSave.Text = "保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonReCalculatePage
            // 
            this.buttonReCalculatePage.Location = new System.Drawing.Point(112, 8);
            this.buttonReCalculatePage.Name = "buttonReCalculatePage";
            this.buttonReCalculatePage.Size = new System.Drawing.Size(90, 30);
            this.buttonReCalculatePage.TabIndex = 1;
            this.buttonReCalculatePage.Text = "本页重算";
            this.buttonReCalculatePage.UseVisualStyleBackColor = true;
            this.buttonReCalculatePage.Click += new System.EventHandler(this.buttonReCalculatePage_Click);
            // 
            // buttonReCalculateAll
            // 
            this.buttonReCalculateAll.Location = new System.Drawing.Point(212, 8);
            this.buttonReCalculateAll.Name = "buttonReCalculateAll";
            this.buttonReCalculateAll.Size = new System.Drawing.Size(90, 30);
            this.buttonReCalculateAll.TabIndex = 2;
            this.buttonReCalculateAll.Text = "全表重算";
            this.buttonReCalculateAll.UseVisualStyleBackColor = true;
            this.buttonReCalculateAll.Click += new System.EventHandler(this.buttonReCalculateAll_Click);
            // 
            // buttonDirectInput
            // 
            this.buttonDirectInput.Location = new System.Drawing.Point(312, 8);
            this.buttonDirectInput.Name = "buttonDirectInput";
            this.buttonDirectInput.Size = new System.Drawing.Size(90, 30);
            this.buttonDirectInput.TabIndex = 3;
            this.buttonDirectInput.Text = "直接录入";
            this.buttonDirectInput.UseVisualStyleBackColor = true;
            this.buttonDirectInput.Click += new System.EventHandler(this.buttonDirectInput_Click);
            // 
            // buttonCheck
            // 
            this.buttonCheck.Location = new System.Drawing.Point(412, 8);
            this.buttonCheck.Name = "buttonCheck";
            this.buttonCheck.Size = new System.Drawing.Size(90, 30);
            this.buttonCheck.TabIndex = 4;
            this.buttonCheck.Text = "检查";
            this.buttonCheck.UseVisualStyleBackColor = true;
            this.buttonCheck.Click += new System.EventHandler(this.buttonCheck_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Location = new System.Drawing.Point(512, 8);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(90, 30);
            this.buttonPrint.TabIndex = 5;
            this.buttonPrint.Text = "打印";
            this.buttonPrint.UseVisualStyleBackColor = true;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // fpSpread1
            // 
            this.fpSpread1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpSpread1.Location = new System.Drawing.Point(0, 45);
            this.fpSpread1.Name = "fpSpread1";
            this.fpSpread1.Size = new System.Drawing.Size(1000, 555);
            this.fpSpread1.TabIndex = 1;
            this.fpSpread1.Change += new System.EventHandler(this.fpSpread1_Change);
            // 
            // UserControlTaxTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fpSpread1);
            this.Controls.Add(this.panel1);
            this.Name = "UserControlTaxTab";
            this.Size = new System.Drawing.Size(1000, 600);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonReCalculatePage;
        private System.Windows.Forms.Button buttonReCalculateAll;
        private System.Windows.Forms.Button buttonDirectInput;
        private System.Windows.Forms.Button buttonCheck;
        private System.Windows.Forms.Button buttonPrint;
        private FarPoint.Win.Spread.FpSpread fpSpread1;
    }
}
