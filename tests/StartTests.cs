using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.Server;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 启动: 报表格式更新、登录、主界面(公司与年度、各界面)、修改密码、版本提示
public class StartTests
{
    /// <summary>
    /// Returns the texts of message boxes shown during the click, joined with "|". It returns ""
    /// when none appeared.
    /// </summary>
    private static string login(FormLogin form, string name, string pwd)
    {
        form.Show();
        Ui.Find<TextBox>(form, "textBoxLoginName").Text = name;
        Ui.Find<TextBox>(form, "textBoxPassword").Text = pwd;
        return string.Join("|", Ui.Answer(() => Ui.Find<Button>(form, "buttonLogin").PerformClick()));
    }

    [Fact]
    public void LoginKeepsAccountAndRefusesWrongOrEmptyInput()
    {
        FkServer.Start();
        FormLogin form = new FormLogin();
        // Refused logins leave DialogResult at None, so the same form can retry.
        Assert.Equal("用户名不能为空!", login(form, "", "123456"));
        Assert.StartsWith("登录失败:", login(form, "demo", "wrong"));
        Assert.Equal(DialogResult.None, form.DialogResult);
        Assert.Equal("", login(form, "demo", "123456"));
        Assert.Equal(DialogResult.OK, form.DialogResult);
        Assert.Equal("1001", form.userid);
        DataRow user = DbHelper.LoadDataBySql("select * from cst_user where id='1001'").Rows[0];
        Assert.Equal("demo", user["login_name"]);
        // The password is stored encoded; decoding with the user id and 2048 must give back the
        // typed text.
        Assert.Equal("123456", RequestUtil.decodeStr(user["login_pwd"] as string, "1001", 2048));
    }

    [Fact]
    public void PasswordChangeChecksPictureCodeAndKeepsNewToken()
    {
        FkServer.Start();
        login(new FormLogin(), "demo", "123456");
        string oldToken = DbHelper.LoadDataBySql("select token from cst_user where id='1001'").Rows[0][0] as string;
        // The second change restores 123456 so later logins still work. The new password holds a
        // quote and a backslash to exercise escaping.
        foreach (string[] change in new[] { new[] { "123456", "654\"3\\21" }, new[] { "654\"3\\21", "123456" } })
        {
            FormChangePassword form = new FormChangePassword { userid = "1001" };
            form.Show();
            Ui.Find<TextBox>(form, "textBoxOldPassword").Text = change[0];
            Ui.Find<TextBox>(form, "textBoxNewPassword").Text = change[1];
            Ui.Find<TextBox>(form, "textBoxNewPassword2").Text = change[1];
            // A wrong picture code must be refused before the correct strYZM is accepted.
            Ui.Find<TextBox>(form, "textBoxCheckCode").Text = "0000";
            Assert.Equal(new[] { "图片验证码不正确!" }, Ui.Answer(() => Ui.Find<Button>(form, "buttonOK").PerformClick()));
            Ui.Find<TextBox>(form, "textBoxCheckCode").Text = form.strYZM;
            Assert.Equal(new[] { "修改密码成功！" }, Ui.Answer(() => Ui.Find<Button>(form, "buttonOK").PerformClick()));
        }
        // Changing the password must replace the stored token, and login must still work
        // afterwards.
        Assert.NotEqual(oldToken, DbHelper.LoadDataBySql("select token from cst_user where id='1001'").Rows[0][0]);
        Assert.Equal("", login(new FormLogin(), "demo", "123456"));
    }

    [Fact]
    public void NewerServerVersionPromptsOnce()
    {
        FkServer.Start();
        // A client version below the server's 1.0 triggers the update prompt. The finally block
        // puts 1.0 back for other tests.
        Global.setFKVersion(0.9m);
        try
        {
            string prompt = null;
            // Records the prompt text and cancels the update form. Returning true records the
            // form's name.
            Func<Form, bool> answer = f =>
            {
                prompt = f.Controls.OfType<Label>().First().Text;
                f.DialogResult = DialogResult.Cancel;
                return true;
            };
            var shown = Ui.Answer(() => RequestUtil.requestPost("demo", "fk/fk_useract!login.action", "{\"ucode\":\"demo\",\"u_pwd\":\"123456\"}", 1024), DialogResult.OK, answer);
            shown.AddRange(Ui.Answer(() => RequestUtil.requestPost("demo", "fk/fk_useract!login.action", "{\"ucode\":\"demo\",\"u_pwd\":\"123456\"}", 1024), DialogResult.OK, answer));
            // Two logins, one FormUpdateDown: the prompt appears only once.
            Assert.Equal(new[] { "FormUpdateDown" }, shown);
            Assert.StartsWith("软件最新版本为 V1.0, 您的客户端版本是 V0.9", prompt);
        }
        finally
        {
            Global.setFKVersion(1.0m);
        }
    }

    [Fact]
    public void UpdateCopiesNewerReportFormatAndKeepsOldCells()
    {
        // The live database is backed up first and restored in finally, since the update rewrites
        // it.
        string db = Global.DatabaseFile, backup = db + ".bak", update = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update", "shuitong.db");
        File.Copy(db, backup, true);
        Directory.CreateDirectory(Path.GetDirectoryName(update));
        // The update package starts as a copy of the live database and is changed to version 1.1
        // below.
        File.Copy(db, update, true);
        try
        {
            DbHelper_Update.Execute("update cst_clientversion set versionno='1.1'; delete from cst_taxtab_structs_cell; insert into cst_taxtab_structs_cell(id, tab_name, row, column, formula) values('n1', '封面', 1, 1, 'taxnd()')", null);
            // Old cell count, checked later against the backup table.
            int oldCells = DbHelper.LoadDataBySql("select * from cst_taxtab_structs_cell").Rows.Count;
            new FormUpdate().ShowDialog();
            Assert.Equal("1.1", Global.getFKVersion());
            Assert.Equal("1.1", DbHelper.LoadDataBySql("select versionno from cst_clientversion").Rows[0][0]);
            // After the update only the package's single cell row remains in the live table.
            Assert.Equal("taxnd()", DbHelper.LoadDataBySql("select formula from cst_taxtab_structs_cell").Rows.Cast<DataRow>().Single()[0]);
            // The replaced rows survive unchanged in cst_taxtab_structs_cell_1v0.
            Assert.Equal(oldCells, DbHelper.LoadDataBySql("select * from cst_taxtab_structs_cell_1v0").Rows.Count);
        }
        finally
        {
            File.Delete(update);
            File.Copy(backup, db, true);
            Global.setFKVersion(1.0m);
        }
    }

    [Fact]
    public void MainWindowOpensScreensOnChosenCompanyAndYear()
    {
        FkServer.Start();
        login(new FormLogin(), "demo", "123456");
        FormCorp corp = new FormCorp(null);
        corp.Show();
        Ui.Find<TextBox>(corp, "textBoxUnitCode").Text = "91110000TEST00001";
        // A GUID suffix keeps the company name unique across runs, so selecting it by name is
        // unambiguous.
        string name = "主界面测试公司" + Guid.NewGuid().ToString("N");
        Ui.Find<TextBox>(corp, "textBoxUnitName").Text = name;
        Ui.Find<CheckBox>(corp, "checkBoxSmall").Checked = true;
        Ui.Find<Button>(corp, "buttonOK").PerformClick();
        // checkBoxSmall is stored as is_small_company = 1 (a byte).
        Assert.Equal((byte)1, DbHelper.LoadDataBySql("select is_small_company from cst_corp where id=@id", new SQLiteParameter("@id", corp.corp_id)).Rows[0][0]);
        Form1 main = new Form1("1001");
        main.Show();
        Ui.Field<ToolStripComboBox>(main, "comboBoxCorp").SelectedItem = name;
        // All menu clicks run inside one Answer so any message box they raise gets closed.
        Ui.Answer(() =>
        {
            foreach (string menu in new[] { "menuSubjectAccrual", "menuAssetDetail", "menuTaxTab", "menuRiskCheck", "menuFastTax" })
            {
                Ui.Field<ToolStripMenuItem>(main, menu).PerformClick();
            }
        });
        Assert.Equal(5, main.MdiChildren.Length);
        foreach (BaseUserControl screen in main.MdiChildren.Select(f => f.Controls[0]))
        {
            Assert.Equal(corp.corp_id, screen.Corp_ID);
            // The default year is the previous calendar year: a run in 2024 expects 2023.
            Assert.Equal(DateTime.Now.Year - 1, screen.IYear);
            Assert.Equal("1001", screen.User_ID);
        }
        main.Close();
    }

    [Fact]
    public void ExitClosesMainWindowAfterCheckWindowOpened()
    {
        string name = "退出测试公司" + Guid.NewGuid().ToString("N");
        DbHelper.InsertData("cst_corp", new Dictionary<string, object> { { "id", name }, { "unitname", name } });
        Form1 main = new Form1("1001");
        main.Show();
        Ui.Field<ToolStripComboBox>(main, "comboBoxCorp").SelectedItem = name;
        Ui.Answer(() => Ui.Field<ToolStripMenuItem>(main, "menuTaxTab").PerformClick());
        Ui.Answer(() => Ui.Find<Button>(main, "buttonCheck").PerformClick());
        // The check window is only hidden; exit must still dispose the main window.
        Ui.Find<Button>(main.MdiChildren.OfType<MeltatixMessage>().Single(), "buttonHide").PerformClick();
        Ui.Field<ToolStripMenuItem>(main, "menuExit").PerformClick();
        Assert.True(main.IsDisposed);
    }
}
