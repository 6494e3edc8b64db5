using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp.Utils;

namespace MELTATIX.shuitongapp.UserControls
{
    public partial class UserControlTaxTab : BaseUserControl
    {
        /// <summary>
        /// Created on the first check and reused afterwards.
        /// </summary>
        private MeltatixMessage meltatixMessage;

        /// <summary>
        /// Set by any cell change, cleared after loading and after a successful save.
        /// </summary>
        public bool cellEdited { get; private set; }

        public UserControlTaxTab()
        {
            InitializeComponent();
        }

        private List<string> getSheetNames()
        {
            List<string> list = new List<string>();
            foreach (SheetView sheet in fpSpread1.Sheets)
            {
                // Trimmed, because checkReport matches the trimmed active sheet name against
                // condition formulas.
                list.Add(sheet.SheetName.Trim());
            }
            return list;
        }

        private string getPassword()
        {
            // The file password is derived from Corp_ID, so a saved report opens only under the
            // same company id; changing this derivation makes existing files unreadable.
            return RequestUtil.encodeStr(Corp_ID, Corp_ID, 2048);
        }

        // 已保存的报表文件则打开, 否则打开模板并按公司数据计算公式
        public override void loadData()
        {
            DataTable dt = DbHelper.LoadDataBySql("select taxtabfile from cst_taxtab where corp_id=@corp_id and import_year=@import_year and ifnull(dr,0)=0", new SQLiteParameter("@corp_id", Corp_ID), new SQLiteParameter("@import_year", IYear));
            // Save writes the same file path into every row for a company and year, so the first
            // row is enough.
            string taxtabfile = dt.Rows.Count > 0 ? dt.Rows[0]["taxtabfile"] as string : null;
            if (string.IsNullOrEmpty(taxtabfile))
            {
                SpreadTool.OpenExcelFile(fpSpread1, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excelfile", "taxtab.xlsx"), ExcelOpenFlags.ConvertFormulaAndStyle, "纳税申报表模板");
                // Formulas are computed from company data only for a fresh template; a saved file
                // is opened as it was saved.
                FormulaTool.calulateFormulaForInit(getSheetNames(), fpSpread1, Corp_ID, IYear);
            }
            else
            {
                SpreadTool.OpenXMLFileWithPassword(fpSpread1, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, taxtabfile), getPassword(), "打开报表文件");
            }
            // Cleared after opening so freshly loaded content counts as unedited.
            cellEdited = false;
        }

        public void selectCell(string cellName)
        {
            // Activates this form first so the located cell is visible when the jump comes from
            // the message window.
            FindForm().Activate();
            SpreadTool.locateByCellName(fpSpread1, cellName);
        }

        private void fpSpread1_Change(object sender, EventArgs e)
        {
            cellEdited = true;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Corp_ID))
            {
                MessageBox.Show("请先创建公司目录!", "保存", MessageBoxButtons.OK);
                return;
            }
            // Path relative to the program directory, one file per company and year: Corp_ID 001
            // with IYear 5 gives taxtab\001_5.dat.
            string taxtabfile = Path.Combine("taxtab", Corp_ID + "_" + IYear + ".dat");
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxtab"));
            // The file is written before the database rows change; if saving fails, the old rows
            // stay.
            if (!SpreadTool.SaveXMLFileWithPassword(fpSpread1, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, taxtabfile), SaveXMLOptions.None, getPassword(), true, "纳税申报表"))
            {
                return;
            }
            // All rows for this company and year are replaced by one row per defined tax table,
            // each naming the same file.
            DbHelper.RemoveData("cst_taxtab", "corp_id=@corp_id and import_year=@import_year", new Dictionary<string, object> { { "@corp_id", Corp_ID }, { "@import_year", IYear } });
            foreach (DataRow row in DbHelper.LoadDataBySql("select tab_code, tab_name, taxorder, compute_index from cst_taxtab_structs where ifnull(dr,0)=0").Rows)
            {
                DbHelper.InsertData("cst_taxtab", new Dictionary<string, object> { { "id", IdTool.GuidTo18String() }, { "corp_id", Corp_ID }, { "import_year", IYear },
                    { "tab_code", row["tab_code"] }, { "tab_name", row["tab_name"] }, { "taxorder", row["taxorder"] }, { "compute_index", row["compute_index"] },
                    { "taxtabfile", taxtabfile }, { "versionno", Global.getFKVersion() }, { "dr", 0 } });
            }
            cellEdited = false;
            updateJD_Base();
        }

        private void buttonReCalculatePage_Click(object sender, EventArgs e)
        {
            // true limits the recalculation to the current page; buttonReCalculateAll passes
            // false.
            SpreadTool.reCalculate(fpSpread1, Corp_ID, IYear, true, true);
        }

        private void buttonReCalculateAll_Click(object sender, EventArgs e)
        {
            SpreadTool.reCalculate(fpSpread1, Corp_ID, IYear, false, true);
        }

        private void buttonDirectInput_Click(object sender, EventArgs e)
        {
            SpreadTool.dealForDirectInput(fpSpread1);
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            SpreadTool.print(fpSpread1, true, true, false);
        }

        private void buttonCheck_Click(object sender, EventArgs e)
        {
            if (meltatixMessage == null)
            {
                meltatixMessage = new MeltatixMessage();
                meltatixMessage.MdiParent = FindForm().MdiParent;
                meltatixMessage.listSheetName = getSheetNames();
                meltatixMessage.checkReport += checkReport;
                meltatixMessage.selectCell += selectCell;
                // 先显示窗口, 列出结果时文本框已创建, 引用的着色才能保留
                meltatixMessage.Show(null, 0);
            }
            // The button always checks every sheet.
            checkReport(false);
            meltatixMessage.Activate();
        }

        // 每个检查条件放在表格范围外的单元格中由报表自身计算(单页时只查引用当前表的条件), 列出不成立的
        private int checkReport(bool isCurPage)
        {
            // A scratch cell on the first sheet at row Global.MAX_ROW_COUNT, outside the report
            // area, so evaluating conditions never overwrites report data.
            Cell cell = fpSpread1.Sheets[0].Cells[Global.MAX_ROW_COUNT, 0];
            string msg = "";
            int count = 0;
            foreach (DataRow row in FormulaCondition.getCondition())
            {
                string formula = row["formula"] as string;
                if (isCurPage && !formula.Contains(fpSpread1.ActiveSheet.SheetName.Trim()))
                {
                    continue;
                }
                cell.Formula = formula;
                // Only a boolean true passes; false, text, an error or an empty result is listed
                // as a failure.
                if (!true.Equals(cell.Value))
                {
                    // Numbered from 1, e.g. "1、msg\n2、msg\n".
                    msg += ++count + "、" + row["errmsg"] + "\n";
                }
            }
            // Cleared so the last condition is not left in the sheet and saved with it.
            cell.Formula = null;
            cell.Value = null;
            meltatixMessage.Show(msg, count);
            return count;
        }
    }
}
