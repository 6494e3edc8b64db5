using MELTATIX.shuitongapp.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    public class FormLogin : Form
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox textBoxLoginName;
        private TextBox textBoxPassword;
        private Button buttonLogin;
        private Button buttonCancel;

        public string userid { get; set; }
        public string userpwd { get; set; }

        public FormLogin()
        {
            this.InitializeComponent();
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            string loginName = this.textBoxLoginName.Text.Trim();
            if (string.IsNullOrEmpty(loginName))
            {
                MessageBox.Show("用户名不能为空!");
                this.textBoxLoginName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(this.textBoxPassword.Text))
            {
                MessageBox.Show("密码不能为空!");
                this.textBoxPassword.Focus();
                return;
            }
            JObject param = new JObject { { "ucode", loginName }, { "u_pwd", this.textBoxPassword.Text } };
            // The login name is trimmed but the password is sent exactly as typed.
            string retMsg = RequestUtil.requestPost(loginName, "fk/fk_useract!login.action", param.ToString(), 1024);
            if (!RequestUtil.isSuccess(retMsg))
            {
                MessageBox.Show("登录失败:" + RequestUtil.getRetMsg(retMsg));
                return;
            }
            JObject retData = RequestUtil.getRetData(retMsg);
            // The returned uid is the local key into cst_user and is also passed to encodeStr with
            // the password.
            string uid = retData["uid"].ToString();
            Dictionary<string, object> user = new Dictionary<string, object>
            {
                { "login_name", loginName },
                { "login_pwd", RequestUtil.encodeStr(this.textBoxPassword.Text, uid, 2048) },
                { "token", retData["vtokenid"].ToString() }
            };
            // Update when the user already exists, otherwise insert, so the table holds one row
            // per uid.
            if (DbHelper.LoadDataBySql("select id from cst_user where id=@id", new SQLiteParameter("@id", uid)).Rows.Count > 0)
            {
                DbHelper.UpdateTable("cst_user", new Dictionary<string, object> { { "id", uid } }, user);
            }
            else
            {
                user.Add("id", uid);
                DbHelper.InsertData("cst_user", user);
            }
            this.userid = uid;
            // The plain password is kept only on this form for the caller after OK.
            this.userpwd = this.textBoxPassword.Text;
            this.DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.textBoxLoginName = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonLogin = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 20F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(130, 24);
            this.label1.Name = "label1";
            this.label1.Text = "用户登录";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(50, 94);
            this.label2.Name = "label2";
            this.label2.Text = "用户名";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(50, 144);
            this.label3.Name = "label3";
            this.label3.Text = "密  码";
            // 
            // textBoxLoginName
            // 
            this.textBoxLoginName.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxLoginName.Location = new Point(130, 90);
            this.textBoxLoginName.Name = "textBoxLoginName";
            this.textBoxLoginName.Size = new Size(190, 26);
            this.textBoxLoginName.TabIndex = 0;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxPassword.Location = new Point(130, 140);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(190, 26);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonLogin
            // 
            this.buttonLogin.BackgroundImage = global::shuitongapp.Properties.Resources.组_11;
            this.buttonLogin.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonLogin.BackColor = Color.FromArgb(0, 40, 81);
            this.buttonLogin.FlatStyle = FlatStyle.Flat;
            this.buttonLogin.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonLogin.ForeColor = Color.White;
            this.buttonLogin.Location = new Point(80, 200);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(105, 38);
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Text = "登录";
            this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackgroundImage = global::shuitongapp.Properties.Resources.组_11;
            this.buttonCancel.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonCancel.BackColor = Color.FromArgb(0, 40, 81);
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonCancel.ForeColor = Color.White;
            this.buttonCancel.Location = new Point(215, 200);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(105, 38);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormLogin
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 270);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxLoginName);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
