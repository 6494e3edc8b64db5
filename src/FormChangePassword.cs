/*
 * A modal password-change dialog. It shows a locally generated image check code and validates the
 * old password, new password, confirmation and check code. It then posts the change to a remote
 * endpoint. On success it writes the encoded new password and the returned token back into the
 * local cst_user row and into Global.User_Pwd. The caller must set userid before OK is pressed,
 * because validation loads the user row by that id.
 */
using MELTATIX.shuitongapp.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    public class FormChangePassword : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox textBoxOldPassword;
        private TextBox textBoxNewPassword;
        private Label label2;
        private TextBox textBoxNewPassword2;
        private Label label3;
        private Button buttonOK;
        private Button buttonCancel;
        private PictureBox pictureBoxRefreshCheckCode;
        private PictureBox pictureBoxCheckcode;
        private TextBox textBoxCheckCode;
        private Label label9;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label4;

        public string userid { get; set; }
        /// <summary>
        /// Holds the text of the check code image currently shown. It is replaced on every refresh
        /// and must be non-null before checkUIInput compares against it.
        /// </summary>
        public string strYZM { get; set; }

        public FormChangePassword()
        {
            this.InitializeComponent();
            // Generating the first image here means strYZM is already set when the user first
            // presses OK.
            this.refreshYzm();

        }

        private void refreshYzm()
        {
            var yzm = new YZMHelper();
            yzm.CreateImage();
            // Disposes the previous bitmap before replacing it, so repeated refreshes do not leave
            // undisposed images behind.
            this.pictureBoxCheckcode.BackgroundImage?.Dispose();
            this.pictureBoxCheckcode.BackgroundImage = yzm.Image;
            this.strYZM = yzm.Text;
        }

        #region 事件处理
        private void pictureBoxCheckcode_Click(object sender, EventArgs e)
        {
            this.refreshYzm();
        }

        private void pictureBoxRefreshCheckCode_Click(object sender, EventArgs e)
        {
            this.refreshYzm();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The dialog closes with OK only when validation and the server call both succeed;
            // otherwise it stays open for another attempt.
            if (checkUIInput())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void changePWD()
        {
        }

        private bool checkUIInput()
        {
            if (string.IsNullOrEmpty(this.textBoxOldPassword.Text))
            {
                MessageBox.Show("旧密码不能为空!");
                this.textBoxOldPassword.Focus();
                return false;
            }

            // The row supplies id, login_name and token for the request and the later update. It
            // is loaded before the remaining field checks run.
            DataTable dtUser = DbHelper.LoadDataBySql("select * from cst_user where id=@id", new SQLiteParameter("@id", userid));
            DataRow drUser = dtUser.Rows[0];

            if (string.IsNullOrEmpty(this.textBoxNewPassword.Text))
            {
                MessageBox.Show("新密码不能为空!");
                this.textBoxNewPassword.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(this.textBoxNewPassword2.Text))
            {
                MessageBox.Show("确认密码不能为空!");
                this.textBoxNewPassword2.Focus();
                return false;
            }

            // Comparison is exact and case-sensitive, so trailing spaces or different letter case
            // count as a mismatch.
            if (!this.textBoxNewPassword.Text.Equals(this.textBoxNewPassword2.Text))
            {
                MessageBox.Show("确认密码输入不一致，请重新输入!");
                this.textBoxNewPassword2.Focus();
                return false;
            }

            // IsNullOrEmpty is tested first so Equals never runs on empty input. Equals is
            // ordinal, so typing "ab3d" against a shown "aB3d" fails.
            if (string.IsNullOrEmpty(this.textBoxCheckCode.Text) || !this.strYZM.Equals(this.textBoxCheckCode.Text))
            {
                MessageBox.Show("图片验证码不正确!");
                this.textBoxCheckCode.Focus();
                return false;
            }

            // JsonConvert.ToString quotes and escapes each value, so a password such as a"b is
            // sent as "a\"b" and cannot break the JSON structure.
            string strDataJson = @"{""uid"":" + JsonConvert.ToString(drUser["id"] as string) + @",""ucode"":" + JsonConvert.ToString(drUser["login_name"] as string) + @",""old_pwd"":" + JsonConvert.ToString(this.textBoxOldPassword.Text) + @",""u_pwd"":" + JsonConvert.ToString(this.textBoxNewPassword.Text) + @",""vtokenid"":" + JsonConvert.ToString(drUser["token"] as string) + @"}";
            string retMsg = RequestUtil.requestPost(drUser["login_name"] as string, "fk/fk_useract!modifyPwd.action", strDataJson, 1024);
            if (RequestUtil.isSuccess(retMsg))
            {
                JObject retData = RequestUtil.getRetData(retMsg);
                // Stores the new password encoded with the user id, and replaces the token with
                // the one the server returned, so later requests use the new token.
                DbHelper.Execute("update cst_user set login_pwd=@pwd, token=@token where id=@id",
                    new System.Collections.Generic.Dictionary<string, object> { { "@pwd", RequestUtil.encodeStr(this.textBoxNewPassword.Text, drUser["id"] as string, 2048) },
                    { "@token", retData["vtokenid"].ToString() },
                    { "@id", drUser["id"] } });
                // Keeps the in-memory password in step with the database row just updated.
                Global.User_Pwd = textBoxNewPassword.Text;
                MessageBox.Show("修改密码成功！");
                return true;
            }
            else
            {
                MessageBox.Show("修改密码失败:" + RequestUtil.getRetMsg(retMsg));
                return false;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog without touching the database or the server.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Enter sends Tab, so focus moves along TabIndex order: old, new, confirm, check code,
        /// then the OK button at TabIndex 4. Enter in the last text box therefore focuses OK rather
        /// than submitting.
        /// </summary>
        private void textBoxOldPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\r'))
            {
                SendKeys.Send("{tab}");
            }
        }

        private void textBoxNewPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\r'))
            {
                SendKeys.Send("{tab}");
            }
        }

        private void textBoxNewPassword2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\r'))
            {
                SendKeys.Send("{tab}");
            }
        }

        private void textBoxCheckCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('\r'))
            {
                SendKeys.Send("{tab}");
            }
        }
        #endregion

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table's middle cell is fixed at 500 by 400 with 50% rows and columns around it,
        /// which keeps the filled panel centered as the form resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBoxOldPassword = new TextBox();
            this.textBoxNewPassword = new TextBox();
            this.label2 = new Label();
            this.textBoxNewPassword2 = new TextBox();
            this.label3 = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.pictureBoxRefreshCheckCode = new PictureBox();
            this.pictureBoxCheckcode = new PictureBox();
            this.textBoxCheckCode = new TextBox();
            this.label9 = new Label();
            this.panel1 = new Panel();
            this.label4 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this.pictureBoxRefreshCheckCode)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxCheckcode)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(90, 99);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "旧密码";
            // 
            // textBoxOldPassword
            // 
            this.textBoxOldPassword.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxOldPassword.Location = new Point(172, 94);
            this.textBoxOldPassword.Name = "textBoxOldPassword";
            this.textBoxOldPassword.PasswordChar = '*';
            this.textBoxOldPassword.Size = new Size(171, 26);
            this.textBoxOldPassword.TabIndex = 0;
            this.textBoxOldPassword.KeyPress += new KeyPressEventHandler(this.textBoxOldPassword_KeyPress);
            // 
            // textBoxNewPassword
            // 
            this.textBoxNewPassword.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxNewPassword.Location = new Point(172, 148);
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            this.textBoxNewPassword.PasswordChar = '*';
            this.textBoxNewPassword.Size = new Size(171, 26);
            this.textBoxNewPassword.TabIndex = 1;
            this.textBoxNewPassword.KeyPress += new KeyPressEventHandler(this.textBoxNewPassword_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(90, 153);
            this.label2.Name = "label2";
            this.label2.Size = new Size(56, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "新密码";
            // 
            // textBoxNewPassword2
            // 
            this.textBoxNewPassword2.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxNewPassword2.Location = new Point(172, 201);
            this.textBoxNewPassword2.Name = "textBoxNewPassword2";
            this.textBoxNewPassword2.PasswordChar = '*';
            this.textBoxNewPassword2.Size = new Size(171, 26);
            this.textBoxNewPassword2.TabIndex = 2;
            this.textBoxNewPassword2.KeyPress += new KeyPressEventHandler(this.textBoxNewPassword2_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(74, 206);
            this.label3.Name = "label3";
            this.label3.Size = new Size(72, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "确认密码";
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.BackgroundImage = global::shuitongapp.Properties.Resources.组_11;
            this.buttonOK.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonOK.ForeColor = Color.White;
            this.buttonOK.Location = new Point(122, 318);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(105, 38);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.BackgroundImage = global::shuitongapp.Properties.Resources.组_11;
            this.buttonCancel.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonCancel.ForeColor = Color.White;
            this.buttonCancel.Location = new Point(254, 318);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(105, 38);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // pictureBoxRefreshCheckCode
            // 
            this.pictureBoxRefreshCheckCode.BackgroundImage = global::shuitongapp.Properties.Resources.sx;
            this.pictureBoxRefreshCheckCode.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxRefreshCheckCode.Location = new Point(387, 257);
            this.pictureBoxRefreshCheckCode.Name = "pictureBoxRefreshCheckCode";
            this.pictureBoxRefreshCheckCode.Size = new Size(37, 34);
            this.pictureBoxRefreshCheckCode.TabIndex = 28;
            this.pictureBoxRefreshCheckCode.TabStop = false;
            this.pictureBoxRefreshCheckCode.Click += new EventHandler(this.pictureBoxRefreshCheckCode_Click);
            // 
            // pictureBoxCheckcode
            // 
            this.pictureBoxCheckcode.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxCheckcode.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBoxCheckcode.Location = new Point(254, 257);
            this.pictureBoxCheckcode.Name = "pictureBoxCheckcode";
            this.pictureBoxCheckcode.Size = new Size(127, 34);
            this.pictureBoxCheckcode.TabIndex = 27;
            this.pictureBoxCheckcode.TabStop = false;
            this.pictureBoxCheckcode.Click += new EventHandler(this.pictureBoxCheckcode_Click);
            // 
            // textBoxCheckCode
            // 
            this.textBoxCheckCode.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBoxCheckCode.Location = new Point(172, 261);
            this.textBoxCheckCode.Name = "textBoxCheckCode";
            this.textBoxCheckCode.Size = new Size(73, 26);
            this.textBoxCheckCode.TabIndex = 3;
            this.textBoxCheckCode.KeyPress += new KeyPressEventHandler(this.textBoxCheckCode_KeyPress);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label9.Location = new Point(74, 266);
            this.label9.Name = "label9";
            this.label9.Size = new Size(72, 16);
            this.label9.TabIndex = 25;
            this.label9.Text = "图片验证";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBoxRefreshCheckCode);
            this.panel1.Controls.Add(this.textBoxOldPassword);
            this.panel1.Controls.Add(this.pictureBoxCheckcode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.textBoxCheckCode);
            this.panel1.Controls.Add(this.textBoxNewPassword);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.textBoxNewPassword2);
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(249, 79);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(494, 394);
            this.panel1.TabIndex = 29;
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("宋体", 25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new Point(166, 22);
            this.label4.Name = "label4";
            this.label4.Size = new Size(151, 34);
            this.label4.TabIndex = 29;
            this.label4.Text = "修改密码";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackgroundImage = global::shuitongapp.Properties.Resources.背景图;
            this.tableLayoutPanel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 500F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 400F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new Size(993, 553);
            this.tableLayoutPanel1.TabIndex = 30;
            this.tableLayoutPanel1.Paint += new PaintEventHandler(this.tableLayoutPanel1_Paint);
            // 
            // FormChangePassword
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(993, 553);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimizeBox = false;
            this.Name = "FormChangePassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改密码";
            ((ISupportInitialize)(this.pictureBoxRefreshCheckCode)).EndInit();
            ((ISupportInitialize)(this.pictureBoxCheckcode)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
