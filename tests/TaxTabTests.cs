using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 纳税申报表界面在主窗口的子窗口中: 新报表按公司数据取数, 编辑、保存、重开, 检查窗口
public class TaxTabTests
{
    /// <summary>
    /// 2037 keeps this class's rows apart from the 2023 data other tests import.
    /// </summary>
    const int Year = 2037;
    const string Main = "A100000中华人民共和国企业所得税年度纳税申报表（A类）", Info = "A000000企业基础信息表";
    /// <summary>
    /// Each test instance gets its own company, so saved tab files do not carry over.
    /// </summary>
    readonly string corp = Guid.NewGuid().ToString("N");

    public TaxTabTests()
    {
        DbHelper.InsertData("cst_corp", new Dictionary<string, object> { { "id", corp }, { "unitname", "申报测试公司" }, { "industry", "6510" }, { "is_small_company", (byte)1 } });
        DbHelper.Execute("insert or replace into cst_tax_project(id, project_code, project_name) values('tt6001', '6001', '主营业务收入')", null);
        DbHelper.InsertData("cst_project_amount", new Dictionary<string, object> { { "id", corp }, { "corp_id", corp }, { "import_year", Year }, { "project_code", "6001" }, { "adjustedaccrual", 1000000 } });
        // Depreciation 50000 + 4000 = 54000, which feeds A105080 D30 and Main C7.
        foreach (string[] a in new[] { new[] { "0102", "500000", "50000", "120000" }, new[] { "0105", "20000", "4000", "3000" } })
            DbHelper.InsertData("cst_asset_detail_accrual", new Dictionary<string, object> { { "id", corp + a[0] }, { "corp_id", corp }, { "import_year", Year }, { "asset_id", a[0] },
                { "ori_value", double.Parse(a[1]) }, { "deprociation_expense", double.Parse(a[2]) }, { "total_expense", double.Parse(a[3]) } });
        DataSource.resetDataSource(null, 0);
    }

    UserControlTaxTab Open()
    {
        UserControlTaxTab tab = new UserControlTaxTab { Corp_ID = corp, IYear = Year, Dock = DockStyle.Fill };
        // The control is hosted in an MDI child, as in the main window. loadData runs after both
        // forms are shown.
        Form main = new Form { IsMdiContainer = true, Size = new Size(1200, 800) };
        Form child = new Form { MdiParent = main };
        child.Controls.Add(tab);
        main.Show();
        child.Show();
        tab.loadData();
        return tab;
    }

    static List<string> Click(object control, string button)
    {
        return Ui.Answer(Ui.Field<Button>(control, button).PerformClick);
    }

    static SheetView Sheet(UserControlTaxTab tab, string name)
    {
        return SpreadTool.getSheetByName(Ui.Field<FpSpread>(tab, "fpSpread1"), name);
    }

    // 用户在当前表格中录入 (锁定的单元格进不了编辑)
    static void Edit(UserControlTaxTab tab, int row, int col, string text)
    {
        // Edits go through the spread's grid as a user's would. A locked cell refuses BeginEdit
        // and keeps its value.
        DataGridView grid = Ui.Field<FpSpread>(tab, "fpSpread1").Controls.OfType<DataGridView>().First();
        grid.CurrentCell = grid[col, row];
        if (grid.BeginEdit(true))
        {
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }
    }

    [Fact]
    public void NewWorkbookTakesCompanyData()
    {
        UserControlTaxTab tab = Open();
        Assert.Equal(new object[] { "65", "6510", "是", "否", 2037d }, new[] { 5, 6, 8, 9, 11 }.Select(r => Sheet(tab, Info).Cells[r, 2].Value));
        Assert.Equal("54,000.00", Sheet(tab, "A105080资产折旧、摊销及纳税调整明细表").GetText(29, 3));
        SheetView main = Sheet(tab, Main);
        // 1000000 − 54000 = 946000; 946000 × 25% = 236500; 946000 × 20% = 189200; 236500 − 189200
        // = 47300.
        Assert.Equal(new object[] { 1000000d, 54000d, 946000d, 236500d, 189200d, 47300d }, new[] { 2, 6, 14, 26, 27, 34 }.Select(r => main.Cells[r, 2].Value));
        Assert.Equal("税款所属期间：2037年01月01日至2037年12月31日", Sheet(tab, "封面").Cells[4, 0].Value);
        // Filling from company data does not count as a user edit.
        Assert.False(tab.cellEdited);
        // 直接录入后改税收折旧, 调增额进入主表; 全表重算恢复取数
        Click(tab, "buttonDirectInput");
        Ui.Field<FpSpread>(tab, "fpSpread1").ActiveSheet = Sheet(tab, "A105080资产折旧、摊销及纳税调整明细表");
        Edit(tab, 4, 6, "40000");
        // Typing 40000 into the unlocked cell puts a 10000 adjustment in Main C17.
        Assert.Equal(10000d, main.Cells[16, 2].Value);
        Click(tab, "buttonReCalculateAll");
        // Recalculating everything puts the computed formulas back, so the adjustment returns to
        // 0.
        Assert.Equal(0d, main.Cells[16, 2].Value);
    }

    // 取数函数: 编码不分大小写, 空金额为 0, 报表前面有 A1 为空的表
    [Fact]
    public void DataFunctionsMatchStoredCodesAndSkipBlanks()
    {
        DbHelper.Execute("insert or replace into cst_tax_project(id, project_code, project_name) values('ttGZ01', 'GZ01', '工资'), ('ttGZ02', 'GZ02', '福利');" +
            "insert or replace into cst_asset_detail(id, asset_number) values('ttZC01', 'ZC01')", null);
        DbHelper.InsertData("cst_project_amount", new Dictionary<string, object> { { "id", corp + "GZ01" }, { "corp_id", corp }, { "import_year", Year }, { "project_code", "GZ01" }, { "adjustedaccrual", 800 } });
        // GZ02 has no adjustedaccrual, so xmfs returns 0 for it.
        DbHelper.InsertData("cst_project_amount", new Dictionary<string, object> { { "id", corp + "GZ02" }, { "corp_id", corp }, { "import_year", Year }, { "project_code", "GZ02" } });
        // asset_id holds the cst_asset_detail id, while zcyz is called with the asset number
        // "ZC01".
        DbHelper.InsertData("cst_asset_detail_accrual", new Dictionary<string, object> { { "id", corp + "ZC01" }, { "corp_id", corp }, { "import_year", Year }, { "asset_id", "ttZC01" },
            { "ori_value", 3000d }, { "deprociation_expense", 0d }, { "total_expense", 0d } });
        string file = Path.Combine(Path.GetTempPath(), corp + ".xlsx");
        using (XLWorkbook wb = new XLWorkbook())
        {
            wb.AddWorksheet("说明").Cell("B2").Value = "见下表";
            IXLWorksheet ws = wb.AddWorksheet("资产负债表");
            ws.Cell("A1").Value = "资 产 负 债 表";
            ws.Cell("A7").Value = "资产总计";
            ws.Cell("C7").Value = 500;
            wb.SaveAs(file);
        }
        // The balance sheet is read from the file path stored in cst_financetab.
        DbHelper.InsertData("cst_financetab", new Dictionary<string, object> { { "id", corp }, { "corp_id", corp }, { "import_year", Year }, { "balancesheetsfile", file } });
        Assert.Equal("800+0+3000+500", FormulaTool.getFormulaValue(new List<string>(), "xmfs(\"GZ01\",n)+xmfs(\"GZ02\",n)+zcyz(\"ZC01\",n)+zcfzb(\"资产总计\",\"期末余额\",n)", corp, Year));
    }

    [Fact]
    public void EditSaveAndReopen()
    {
        UserControlTaxTab tab = Open();
        // Cover D27 (zero-based 26,3) on the sheet that is active after loading.
        Edit(tab, 26, 3, "申报测试公司");
        Assert.True(tab.cellEdited);
        Assert.Contains("保存成功", Click(tab, "buttonSave").Single());
        Assert.False(tab.cellEdited);
        List<object[]> rows = DbHelper.LoadDataBySql("select tab_code, taxtabfile, versionno from cst_taxtab where corp_id='" + corp + "' and import_year=" + Year + " order by taxorder").Rows.Cast<System.Data.DataRow>().Select(r => r.ItemArray).ToList();
        // All eight tables are saved in taxorder, one row each.
        Assert.Equal("FM,A000000,A100000,A101010,A102010,A104000,A105000,A105080", string.Join(",", rows.Select(r => r[0])));
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)rows[0][1]);
        // Every row points to the same file and stores version 1.0.
        Assert.True(rows.All(r => r[1].Equals(rows[0][1]) && "1.0".Equals(r[2])));
        // Typed text must not appear in plain form in the saved file.
        Assert.DoesNotContain("申报测试公司", File.ReadAllText(file));
        FpSpread opened = new FpSpread();
        // The file password is the company id encoded with itself and 2048.
        Assert.True(SpreadTool.OpenXMLFileWithPassword(opened, file, RequestUtil.encodeStr(corp, corp, 2048), null));
        Assert.Equal("申报测试公司", opened.Sheets[0].Cells[26, 3].Value);
        UserControlTaxTab reopened = Open();
        Assert.Equal("申报测试公司", Sheet(reopened, "封面").Cells[26, 3].Value);
        Assert.Equal(1000000d, Sheet(reopened, Main).Cells[2, 2].Value);
        // Loading a saved workbook does not count as an edit.
        Assert.False(reopened.cellEdited);
    }

    [Fact]
    public void CheckListsFailedConditionsAndLocatesCells()
    {
        UserControlTaxTab tab = Open();
        // Fills A27, not D27, so the taxpayer name check still fails.
        Edit(tab, 26, 0, "91110000123456789X");
        Click(tab, "buttonCheck");
        MeltatixMessage window = Application.OpenForms.OfType<MeltatixMessage>().Single(f => f.Visible);
        RichTextBox text = Ui.Field<RichTextBox>(window, "richTextBox1");
        Assert.Equal("1、封面!D27 纳税人名称不能为空\n2、A000000企业基础信息表!C5 从业人数应大于0\n", text.Text);
        Assert.Equal("检查结果:2 条错误。", Ui.Field<Label>(window, "labelInfo").Text);
        int at = text.Text.IndexOf(Info + "!C5");
        // The cell reference at the start of each line is coloured DarkRed.
        text.Select(at, 5);
        Assert.Equal(Color.DarkRed, text.SelectionColor);
        FpSpread spread = Ui.Field<FpSpread>(tab, "fpSpread1");
        // 双击每行开头的单元格引用: 选中引用所在的表和单元格
        foreach (string cell in new[] { Info + "!C5", "封面!D27" })
        {
            text.Select(0, 0);
            // One character and 2 pixels into the reference, so the double click lands inside it.
            Point p = text.GetPositionFromCharIndex(text.Text.IndexOf(cell) + 1);
            Ui.Call(window, "richTextBox1_MouseDoubleClick", text, new MouseEventArgs(MouseButtons.Left, 2, p.X + 2, p.Y + 2, 0));
            Assert.Equal(cell.Split('!')[0], spread.ActiveSheet.SheetName);
        }
        DataGridViewCell current = spread.Controls.OfType<DataGridView>().First().CurrentCell;
        // The last double click (封面!D27) leaves the current cell at row 26, column 3.
        Assert.Equal(new[] { 26, 3 }, new[] { current.RowIndex, current.ColumnIndex });
        Assert.Equal(new[] { "单页检查完毕!" }, Click(window, "buttonReCheck"));
        // Rechecking only the current sheet leaves 1 error.
        Assert.Equal("检查结果:1 条错误。", Ui.Field<Label>(window, "labelInfo").Text);
        // Hidden, not closed. Other tests look for the single visible MeltatixMessage.
        window.Visible = false;
    }
}
