using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.DataGridViewRichTextBox;
using MELTATIX.shuitongapp.Server;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 风控检查界面: 已存结果的筛选、处理状态和备注; 富文本列的拼接和双击引用; 未付费被拒, 付费后按新版本保存并沿用处理状态
public class RiskCheckTests
{
    const string Sheet = "A100000中华人民共和国企业所得税年度纳税申报表（A类）";
    readonly string corp = Guid.NewGuid().ToString("N");

    void Finding(string version, string serverid, int checktype, int dealstatus, int prompt, string riskitem = "项目")
    {
        DbHelper.InsertData("cst_riskreport", new Dictionary<string, object> { { "id", Guid.NewGuid().ToString("N") }, { "serverid", serverid }, { "corp_id", corp }, { "import_year", 2023 },
            { "riskversion", version }, { "tab_code", "A100000" }, { "tab_name", Sheet }, { "riskitem", riskitem }, { "checktype", checktype }, { "dealstatus", dealstatus }, { "isrecordprompt", prompt } });
    }

    static string Shown(DataGridView grid)
    {
        return string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => DbHelper.LoadDataBySql("select serverid from cst_riskreport where id='" + r.Cells[0].Value + "'").Rows[0][0]));
    }

    UserControlRiskCheck Open(string taxtabfile)
    {
        DbHelper.Execute("insert or replace into cst_user(id,login_name,token) values('1001','demo','demo-token')", null);
        DbHelper.InsertData("cst_taxtab", new Dictionary<string, object> { { "id", corp }, { "corp_id", corp }, { "import_year", 2023 }, { "tab_code", "A100000" }, { "tab_name", Sheet }, { "compute_index", 1 }, { "taxtabfile", taxtabfile } });
        UserControlRiskCheck rc = new UserControlRiskCheck { Corp_ID = corp, IYear = 2023, User_ID = "1001", Dock = DockStyle.Fill };
        new Form { Size = new Size(1300, 600) }.Controls.Add(rc);
        rc.ParentForm.Show();
        rc.loadData();
        return rc;
    }

    [Fact]
    public void StoredFindingsLoadAndFilter()
    {
        Finding("1", "FK0001", 1, 0, 0);
        Finding("2", "FK0001", 1, 0, 0);
        Finding("2", "FK0002", 0, 1, 1);
        Finding("2", "FK0003", 1, 1, 0);
        Finding("2", "FK0004", 0, 0, 0);
        DbHelper.Execute("update cst_riskreport set checktype=null where serverid='FK0004' and corp_id='" + corp + "'", null);
        UserControlRiskCheck rc = Open("");
        DataGridView grid = Ui.Field<DataGridView>(rc, "dataGridView1");
        Assert.Equal("FK0001,FK0002,FK0003,FK0004", Shown(grid));
        Assert.Equal("提示类", grid.Rows[3].Cells[8].Value);
        Ui.Field<ComboBox>(rc, "comboBoxCheckType").SelectedItem = "必改类";
        Assert.Equal("FK0001,FK0003", Shown(grid));
        Ui.Field<ComboBox>(rc, "comboBoxDealStatus").SelectedItem = "已处理";
        Assert.Equal("FK0003", Shown(grid));
        Ui.Field<ComboBox>(rc, "comboBoxCheckType").SelectedItem = "全部";
        Ui.Field<CheckBox>(rc, "checkBoxIsRecordPrompt").Checked = true;
        Ui.Call(rc, "loadGridData");
        Assert.Equal("FK0002", Shown(grid));
        Ui.Field<CheckBox>(rc, "checkBoxIsRecordPrompt").Checked = false;
        Ui.Field<ComboBox>(rc, "comboBoxDealStatus").SelectedItem = "全部";
        Ui.Field<ComboBox>(rc, "comboBoxVersion").SelectedItem = "1";
        Assert.Equal("FK0001", Shown(grid));
        grid.Rows[0].Cells[6].Value = true;
        Ui.Call(grid, "OnCellContentClick", new DataGridViewCellEventArgs(6, 0));
        grid.Rows[0].Cells[7].Value = "已核对";
        Assert.Equal("1已核对", DbHelper.LoadDataBySql("select dealstatus || dealdesc from cst_riskreport where id='" + grid.Rows[0].Cells[0].Value + "'").Rows[0][0]);
        rc.ParentForm.Close();
    }

    [Fact]
    public void ParsedRunsJoinToTheCheckItem()
    {
        string item = Sheet + "!C3 应大于 C4 且 C5<0";
        string markup = RichTextBoxTool.dealRichText(item, new List<string> { Sheet }, 9, Color.Black, 9, Color.Red);
        List<DOMNode> nodes = new DOMParser().parse_text(markup).Nodes;
        Assert.Equal(item.Replace("<", "＜"), string.Concat(nodes.Select(n => n.InnerText)));
        Assert.Equal(new[] { Sheet + "!C3", "C4" }, nodes.Where(n => n.Attributes["color"] == "Red").Select(n => n.InnerText));
        Assert.Equal("说明＜1", new DOMParser().parse_text("说明＜1").Nodes.Single().InnerText);
        // 表名带正则符号; 表名后的 $ 列引用接运算符
        foreach (string[] c in new[] { new[] { "表(A类)", "表(A类)!C3 大于 0" }, new[] { Sheet, Sheet + "!$C$4+C5 大于 0" } })
        {
            nodes = new DOMParser().parse_text(RichTextBoxTool.dealRichText(c[1], new List<string> { c[0] }, 9, Color.Black, 9, Color.Red)).Nodes;
            Assert.Equal(c[1], string.Concat(nodes.Select(n => n.InnerText)));
            Assert.Equal(c[1].Split(' ')[0].Split('+')[0], nodes.First(n => n.Attributes["color"] == "Red").InnerText);
        }
    }

    [Fact]
    public void DoubleClickedReferenceSelectsItsCell()
    {
        Finding("2", "FK0002", 2, 0, 0, Sheet + "!C4（营业成本）大于 C3 （营业收入）");
        UserControlRiskCheck rc = Open("");
        List<string> selected = new List<string>();
        rc.selectCell += name => selected.Add(name);
        DataGridView grid = Ui.Field<DataGridView>(rc, "dataGridView1");
        grid.Refresh();
        Rectangle bounds = grid.GetCellDisplayRectangle(3, 0, false);
        for (int y = 0; y < bounds.Height; y += 3)
        {
            for (int x = 0; x < bounds.Width; x += 3)
            {
                MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 2, bounds.X + x, bounds.Y + y, 0);
                Ui.Call(grid, "OnCellMouseMove", new DataGridViewCellMouseEventArgs(3, 0, x, y, mouse));
                Ui.Call(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(3, 0, x, y, mouse));
            }
        }
        Assert.Equal(new[] { Sheet + "!C3", Sheet + "!C4" }, selected.Distinct().OrderBy(s => s));
        rc.ParentForm.Close();
    }

    [Fact]
    public void CheckIsRefusedUnpaidAndStoresFindingsWhenGranted()
    {
        FpSpread spread = new FpSpread();
        SheetView sheet = new SheetView();
        spread.Sheets.AddRange(new[] { sheet });
        sheet.SheetName = Sheet;
        sheet.RowCount = 100;
        sheet.ColumnCount = 40;
        sheet.Cells[2, 2].Value = 100d;
        sheet.Cells[3, 2].Value = 200d;
        string file = Path.Combine("db", corp + ".dat");
        SpreadTool.SaveXMLFileWithPassword(spread, file, SaveXMLOptions.None, RequestUtil.encodeStr(corp, corp, 2048), false, null);
        Finding("1", "FK0002", 2, 1, 0);
        DbHelper.Execute("update cst_riskreport set dealdesc='已核对' where corp_id='" + corp + "'", null);
        Global.User_Pwd = "123456";
        FkServer.Start();
        UserControlRiskCheck rc = Open(file);
        Assert.StartsWith("剩余次数 0 次", Ui.Field<LinkLabel>(rc, "labelLeftCount").Text);
        Func<List<string>> check = () => Ui.Answer(() => Ui.Call(rc, "buttonRiskCheck_Click", null, EventArgs.Empty), DialogResult.OK, f =>
        {
            if (!(f is FormSecondLogin))
            {
                return false;
            }
            Ui.Find<TextBox>(f, "textBoxPassword").Text = Global.User_Pwd;
            Ui.Find<Button>(f, "buttonOK").PerformClick();
            return true;
        });
        Assert.Equal(new[] { "FormSecondLogin", "风控检查失败:您的账户已超过最大的使用数，请充值后使用" }, check());
        Assert.StartsWith("剩余次数 0 次", Ui.Field<LinkLabel>(rc, "labelLeftCount").Text);
        FkServer.GrantUses("demo", 1);
        Assert.StartsWith("风控检查成功", check()[1]);
        DataTable dt = DbHelper.LoadDataBySql("select serverid, dealstatus, dealdesc from cst_riskreport where corp_id='" + corp + "' and riskversion>'2' and serverid in ('FK0002','FK0003') order by serverid");
        Assert.Equal("FK0002|1|已核对 FK0003||", string.Join(" ", dt.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2])));
        rc.ParentForm.Close();
    }
}
