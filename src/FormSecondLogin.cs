using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// 付费的风控检查前再次输入登录密码
    /// </summary>
    public class FormSecondLogin : Form
    {
        private Label label1;
        private TextBox textBoxPassword;
        private Button buttonOK;
        private Button buttonCancel;

        public string userpwd { get; private set; }

        public FormSecondLogin()
        {
            this.InitializeComponent();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBoxPassword.Text))
            {
                MessageBox.Show("密码不能为空!");
                this.textBoxPassword.Focus();
                return;
            }
            // The entry must match the password held in Global.User_Pwd exactly. On a mismatch the
            // text is selected so the next keystroke replaces it.
            if (this.textBoxPassword.Text != Global.User_Pwd)
            {
                MessageBox.Show("密码错误!");
                this.textBoxPassword.SelectAll();
                this.textBoxPassword.Focus();
                return;
            }
            // userpwd is set only after both checks pass. Cancel or closing the dialog leaves it
            // null.
            this.userpwd = this.textBoxPassword.Text;
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(30, 34);
            this.label1.Name = "label1";
            this.label1.Text = "登录密码";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxPassword.Location = new Point(120, 30);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(190, 26);
            this.textBoxPassword.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.buttonOK.Location = new Point(70, 80);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(90, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.buttonCancel.Location = new Point(190, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(90, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "取消";
            // 
            // FormSecondLogin
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(350, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSecondLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "风控检查 - 确认密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
