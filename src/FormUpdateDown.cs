using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// 服务器报表格式版本较新时的升级提示, 用户选择升级时返回OK
    /// </summary>
    public class FormUpdateDown : Form
    {
        private IContainer components;
        private Label labelInfo;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Both buttons return their result through DialogResult alone, so no click handlers are
        /// needed.
        /// </summary>
        public FormUpdateDown()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The label keeps a fixed 380 by 80 size. Longer text wraps, and lines past that height
        /// are cut off.
        /// </summary>
        public void setText(string text)
        {
            this.labelInfo.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.labelInfo.Location = new Point(20, 20);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(380, 80);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.buttonOK.Location = new Point(90, 110);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(105, 34);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "立即升级";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.buttonCancel.Location = new Point(225, 110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(105, 34);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "以后再说";
            // 
            // FormUpdateDown
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 160);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdateDown";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "版本升级";
            this.ResumeLayout(false);
        }
    }
}
