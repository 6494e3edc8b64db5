using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 损益科目发生额与资产折旧明细: 导入填好的模板副本
public class SubjectAssetTests
{
    private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
    /// <summary>
    /// xUnit creates a new instance per test, so each test imports under its own company id.
    /// </summary>
    private readonly string corp = Guid.NewGuid().ToString("N");

    // 模板副本, 自第 row 行起逐行填入 (A 列编码为文本, 其余能转成数的为数)
    static string Filled(string template, int row, params string[][] rows)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
        using (XLWorkbook wb = new XLWorkbook(Path.Combine("excelfile", template)))
        {
            double d;
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    wb.Worksheet(1).Cell(row + r, c + 1).Value = c > 0 && double.TryParse(rows[r][c], out d) ? d : (XLCellValue)rows[r][c];
            wb.SaveAs(path);
        }
        return path;
    }

    // 点导入按钮: 在 Mono 的文件框里填 file 并打开 (文件框不记入消息), 消息框答 answer
    static List<string> Import(BaseUserControl uc, string handler, string file, DialogResult answer = DialogResult.Yes)
    {
        return Ui.Answer(() => Ui.Call(uc, handler, null, EventArgs.Empty), answer, f =>
        {
            // Only the file dialog's form has a private "owner" FileDialog; the name is typed into
            // it and Open is pressed.
            FileDialog dialog = f.GetType().GetField("owner", Any)?.GetValue(f) as FileDialog;
            if (dialog != null)
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = file;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dialog)).PerformClick();
            }
            // False keeps the file dialog out of the returned messages.
            return false;
        });
    }

    [Fact]
    public void SubjectImportNestsCodesByLength()
    {
        UserControlSubjectAccrual sa = new UserControlSubjectAccrual { Corp_ID = corp, IYear = 2023 };
        // Code length sets the level: 4-digit codes are level 1, and 6-digit codes are level 2
        // under their 4-digit prefix.
        string file = Filled("sykmfse.xlsx", 2, new[] { "6001", "主营业务收入", "1500.5" }, new[] { "600101", "产品", "1000" }, new[] { "600102", "劳务", "500.5" }, new[] { "6051", "其他业务收入", "20" });
        // 后面的说明表也有表头字样: 只用第一张表头齐全的表
        using (XLWorkbook wb = new XLWorkbook(file))
        {
            // An extra sheet with header-like text; the import must still read only the first full
            // table.
            wb.AddWorksheet("说明").Cell(1, 1).Value = "发生额说明";
            wb.Save();
        }
        Assert.Equal(new[] { "损益科目发生额导入成功!" }, Import(sa, "buttonSubjectAccrualImport_Click", file));
        DataTable dt = DbHelper.LoadDataBySql("select a.subject_code, a.subject_leval, b.subject_code p from cst_subject_accrual a left join cst_subject_accrual b on a.p_id=b.id where a.corp_id='" + corp + "' order by a.order_number limit 4", null);
        Assert.Equal("6001 1 ,600101 2 6001,600102 2 6001,6051 1 ", string.Join(",", dt.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
        DataGridView tree = Ui.Field<DataGridView>(sa, "treegridview1");
        // Tree columns 2 and 5 hold code and amount.
        Assert.Equal("6001 1500.5,600101 1000,600102 500.5,6051 20", string.Join(",", tree.Rows.Cast<DataGridViewRow>().Take(4).Select(r => r.Cells[2].Value + " " + r.Cells[5].Value)));
        // Answering No keeps the old data, so no success message follows.
        Assert.Equal(new[] { "已经有旧导入数据存在，重新导入数据吗?" }, Import(sa, "buttonSubjectAccrualImport_Click", file, DialogResult.No));
        file = Filled("sykmfse.xlsx", 2, new[] { "6001" }, new[] { "6001" });
        Assert.Equal(new[] { "已经有旧导入数据存在，重新导入数据吗?", "科目编码 6001 重复, 请纠正数据！" }, Import(sa, "buttonSubjectAccrualImport_Click", file));
        // The duplicate-code file is rejected, so the table still holds 17 rows for this company.
        Assert.Equal(17, DbHelper.LoadDataBySql("select * from cst_subject_accrual where corp_id='" + corp + "'", null).Rows.Count);
        // A control without Corp_ID refuses before asking for a file.
        Assert.Equal(new[] { "请先创建公司目录!" }, Import(new UserControlSubjectAccrual(), "buttonSubjectAccrualImport_Click", file));
    }

    [Fact]
    public void AssetImportFeedsTaxFormulas()
    {
        UserControlAssetDetail ad = new UserControlAssetDetail { Corp_ID = corp, IYear = 2023 };
        string file = Filled("zcmxfse.xlsx", 2, new[] { "0101", "房屋、建筑物", "固定资产", "1000000", "50000", "200000" });
        Assert.Equal(new[] { "资产明细发生额导入成功!" }, Import(ad, "buttonAssetDetailImport_Click", file));
        DataGridView grid = Ui.Field<DataGridView>(ad, "dataGridView1");
        Assert.Equal("0101 房屋、建筑物 固定资产 1000000 50000 200000", string.Join(" ", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
        // Each call becomes its stored amount. "0101+0102" yields only 0101's 200000 because this
        // company has no 0102 row.
        Assert.Equal("1000000+50000+200000", FormulaTool.getFormulaValue(new List<string>(), "zcyz(\"0101\",n)+zcbnzj(\"0101\",n)+zcljzj(\"0101+0102\",n)", corp, 2023));
        file = Filled("zcmxfse.xlsx", 2, new[] { "0101" }, new[] { "9999" });
        Assert.Equal(new[] { "已经有旧导入数据存在，重新导入数据吗?", "资产类别编码 '9999' 不是预制编码，请调整导入数据！" }, Import(ad, "buttonAssetDetailImport_Click", file));
        file = Filled("zcmxfse.xlsx", 2, new[] { "0101" }, new[] { "0101" });
        Assert.Equal(new[] { "已经有旧导入数据存在，重新导入数据吗?", "资产类别编号“0101”重复！" }, Import(ad, "buttonAssetDetailImport_Click", file));
    }
}
