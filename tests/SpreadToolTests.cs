using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ClosedXML.Excel;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp.Utils;
using Xunit;

public class SpreadToolTests
{
    /// <summary>
    /// Workbook adds Income before Main, so Sheets[0] is Income and Sheets[1] is Main.
    /// </summary>
    const string Income = "ST收入明细表", Main = "ST主表";

    // 两张 100x40 的表: 收入明细表 C3、C4 为金额(两位小数), 主表 C3 引用收入明细表
    static FpSpread Workbook(params string[] cells)
    {
        // A fresh GUID name in the working directory keeps test files from overwriting each other.
        string file = Path.GetFullPath(Guid.NewGuid().ToString("N") + ".xlsx");
        using (XLWorkbook wb = new XLWorkbook())
        {
            foreach (string name in new[] { Income, Main })
            {
                IXLWorksheet ws = wb.AddWorksheet(name);
                ws.Range(1, 1, 100, 40).Style.NumberFormat.Format = "#,##0.00";
            }
            // Third decimals keep stored values apart from the two-decimal display: 100.004 +
            // 200.003 = 300.007 shows as "300.01".
            wb.Worksheet(Income).Cell("C3").Value = 100.004;
            wb.Worksheet(Income).Cell("C4").Value = 200.003;
            wb.Worksheet(Main).Cell("C3").FormulaA1 = Income + "!C3+" + Income + "!C4";
            wb.SaveAs(file);
        }
        // Clears earlier runs' cell rows for both sheets so only this call's cells apply.
        DbHelper.Execute("delete from cst_taxtab_structs_cell where tab_name in ('" + Income + "','" + Main + "')", null);
        // cells is a flat list of (table, row, column, formula) groups. The length must be a
        // multiple of 4, and rows and columns must fit a byte (0–255).
        for (int i = 0; i < cells.Length; i += 4)
            DbHelper.InsertData("cst_taxtab_structs_cell", new Dictionary<string, object> { { "id", Guid.NewGuid().ToString("N") }, { "tab_name", cells[i] },
                { "row", byte.Parse(cells[i + 1]) }, { "column", byte.Parse(cells[i + 2]) }, { "formula", cells[i + 3] }, { "dr", 0 } });
        return SpreadTool.GetSpreadInstane(file);
    }

    [Fact]
    public void SavedEncryptedWorkbookReopensWithLiveFormulas()
    {
        FpSpread spread = Workbook();
        spread.Sheets[0].Cells[2, 2].Note = "核对";
        string file = Path.GetFullPath(Guid.NewGuid().ToString("N") + ".dat");
        Assert.True(SpreadTool.SaveXMLFileWithPassword(spread, file, SaveXMLOptions.None, "st-key", false, null));
        Assert.True(new FileInfo(file).Length > 1500000);

        FpSpread opened = new FpSpread();
        Assert.True(SpreadTool.OpenXMLFileWithPassword(opened, file, "st-key", null));
        Assert.Equal(new[] { Income, Main }, new[] { opened.Sheets[0].SheetName, opened.Sheets[1].SheetName });
        // Main C3 must show 300.007 as "300.01" after reopening.
        Assert.Equal("300.01", opened.Sheets[1].GetText(2, 2));
        Assert.Equal("核对", opened.Sheets[0].Cells[2, 2].Note);
        // Changing Income C4 to 1000 must give 100.004 + 1000 = 1100.004 in Main C3, so formulas
        // recompute after reopening.
        opened.Sheets[0].Cells[3, 2].Value = 1000d;
        Assert.Equal(1100.004, (double)opened.Sheets[1].Cells[2, 2].Value, 9);
        // 按流打开的文件随即关闭
        Assert.True(SpreadTool.SaveXMLFile1(spread, file + ".xml", SaveXMLOptions.None, false, null));
        Assert.True(SpreadTool.OpenStream(new FpSpread(), file + ".xml", null));
        // FileShare.None throws while any handle to the file is still open.
        File.Open(file + ".xml", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }

    [Fact]
    public void InitFormulasRoundToCentsAndFollowInputs()
    {
        // Rows and columns are zero-based: (3,2) is Main C4 and (4,2) is Main C5.
        FpSpread spread = Workbook(Main, "3", "2", "C3*2", Main, "4", "2", "ROUND(C3/3,4)");
        FormulaTool.calulateFormulaForInit(new List<string> { Income, Main }, spread, "st", 2023);
        SheetView main = SpreadTool.getSheetByName(spread, Main);
        // A plain formula gets ROUND(... + 0.000000001, 2): 300.007 × 2 = 600.014 becomes 600.01.
        Assert.Equal("ROUND(C3*2 + 0.000000001, 2)", main.Cells[3, 2].Formula);
        Assert.Equal(600.01, main.Cells[3, 2].Value);
        // A formula that already calls ROUND stays unchanged.
        Assert.Equal("ROUND(C3/3,4)", main.Cells[4, 2].Formula);
        spread.Sheets[0].Cells[2, 2].Value = 50d;
        // Income C3 = 50 gives (50 + 200.003) × 2 = 500.006, shown as "500.01".
        Assert.Equal("500.01", main.GetText(3, 2));
    }

    // 表间引用: 未填报表的引用整个换成 0; 表名按原文匹配
    [Fact]
    public void SheetReferencesMatchWholeNamesAndCells()
    {
        string unfiled = "A105080资产折旧、摊销及纳税调整明细表";
        // Each reference to a table not in the list becomes a single 0, two-digit cells like C12
        // included. The local C3 stays.
        Assert.Equal("0+0+C3", FormulaTool.removeUnExistTableFormula(new List<string>(), unfiled + "!C1+" + unfiled + "!C12+C3"));
        // Called only to store the cell rows; the returned spread is not used.
        Workbook(Main, "3", "2", "ST表(1)!C3+1");
        Assert.Equal(new List<string> { "ST表(1)" }, SpreadTool.getRefTableName(new List<string> { Main }, new List<string> { "ST表(1)" }));
    }

    [Fact]
    public void RecalculateNotesPriorValueOfPlainCells()
    {
        // Income (4,2) is C5 and holds C3+C4.
        FpSpread spread = Workbook(Income, "4", "2", "C3+C4");
        SheetView income = spread.Sheets[0];
        income.Cells[4, 2].Value = 5d;
        Assert.True(SpreadTool.reCalculate(spread, "st", 2023, false, true));
        // The typed 5 is replaced by the rounded sum, 100.004 + 200.003 = 300.007 → 300.01.
        Assert.Equal(300.01, income.Cells[4, 2].Value);
        // The note keeps the overwritten value with two decimals.
        Assert.Contains("重算前值: 5.00", income.Cells[4, 2].Note);
        Assert.Same(income, spread.ActiveSheet);
    }

    [Fact]
    public void DirectInputOpensCustomFormulaCells()
    {
        // Main C6 has a stored custom-function formula; C7 has an ordinary one.
        FpSpread spread = Workbook(Main, "5", "2", "lrb(\"营业收入\",\"本年累计金额\",taxnd())", Main, "6", "2", "C3+1");
        SheetView main = spread.Sheets[1];
        main.Cells[5, 2].Formula = "C3+2";
        main.Cells[6, 2].Formula = "C3+1";
        Assert.True(SpreadTool.dealForDirectInput(spread));
        // Only the cell whose stored formula uses a custom function loses its formula. Its value
        // stays: 300.007 + 2 = 302.007.
        Assert.Equal("", main.Cells[5, 2].Formula);
        Assert.Equal(302.007, (double)main.Cells[5, 2].Value, 9);
        Assert.False(main.Cells[5, 2].Locked);
        Assert.Equal(Color.FromArgb(102, 255, 255).ToArgb(), main.Cells[5, 2].BackColor.ToArgb());
        // A cell with an ordinary stored formula keeps it.
        Assert.Equal("C3+1", main.Cells[6, 2].Formula);
    }
}
