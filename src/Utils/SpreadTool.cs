/*
 * Wraps a FarPoint Spread workbook control with static helpers that load templates, find sheets
 * and cells, print, open and save Excel, native or password-protected files, and rewrite cell
 * formulas from the SQLite table cst_taxtab_structs_cell. Formula rows are fetched through
 * DbHelper.LoadDataBySql and keyed by trimmed sheet name; getRefTableName, reCalculate and
 * dealForDirectInput all read that table. The open and save helpers catch their own exceptions,
 * show a MessageBox and return false, so callers test the bool instead of catching. The encrypted
 * XML pair calls AESUtils.updateByUser with the password before Encrypt or Decrypt, so that call
 * must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.IO;
using FarPoint.Excel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Text.RegularExpressions;

namespace MELTATIX.shuitongapp.Utils
{
    /// <summary>
    /// All members are static; the only state kept between calls is the cached control in
    /// pubfpSpread1.
    /// </summary>
    class SpreadTool
    {
        /// <summary>
        /// The file name is resolved against the application base directory, not the current
        /// directory, and formulas and styles are converted on load. OpenExcel is not wrapped in a
        /// try here, so a missing or unreadable file throws to the caller.
        /// </summary>
        public static FpSpread GetSpreadInstane(string fileName)
        {
            FpSpread fpSpread1 = new FpSpread();
            string templateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            fpSpread1.OpenExcel(templateFile, ExcelOpenFlags.NoFlagsSet | ExcelOpenFlags.ConvertFormulaAndStyle);//默认带样式
            return fpSpread1;
        }
        /// <summary>
        /// Created on the first parameterless GetSpreadInstane call and then handed to every later
        /// caller, so all of them share one control and its sheets.
        /// </summary>
        private static FpSpread pubfpSpread1;
        public static FpSpread GetSpreadInstane()
        {
            if (pubfpSpread1 == null)
            {
                pubfpSpread1 = new FpSpread();
            }
            return pubfpSpread1;
        }
        /// <summary>
        /// Both names are trimmed and compared case-sensitively. Hidden sheets are skipped even
        /// when the name matches exactly, the first visible match in sheet order wins if names
        /// repeat, and null comes back when nothing matches.
        /// </summary>
        public static SheetView getSheetByName(FpSpread fpSpread1, string sheetname)
        {
            foreach (SheetView sheet in fpSpread1.Sheets)
            {
                if (sheet.Visible && sheet.SheetName.Trim().Equals(sheetname.Trim()))
                {
                    return sheet;
                }
            }
            return null;
        }
        /// <summary>
        /// 查找该新表を修改后会影响,哪些表会受到影星
        /// </summary>
        /// <param name="listSheetName"></param>
        /// <returns></returns>
        public static List<string> getRefTableName(List<string> listSheetName, List<string> listDelSheetName)
        {
            // An empty list on either side gives an empty result without touching the database.
            List<string> list = new List<string>();
            if (listSheetName.Count == 0 || listDelSheetName.Count == 0)
            {
                return list;
            }
            // Builds a SQL IN list with each name trimmed, quoted and any embedded single quote
            // doubled; names A and B'C give 'A','B''C'.
            string wherestr = null;
            foreach (string sheet_name in listSheetName)
            {
                wherestr += (string.IsNullOrEmpty(wherestr) ? "'" : ",'") + sheet_name.Trim().Replace("'", "''") + "'";
            }
            // One capture group of alternatives, each a trimmed literal name followed by "!". The
            // result can therefore only ever contain names from listDelSheetName, in the order they
            // were first found.
            string regP = "(";
            foreach (string sheet_name in listDelSheetName)
            {
                regP += (regP.Length > 1 ? "|" : "") + Regex.Escape(sheet_name.Trim()) + "!";
            }
            regP += ")";
            // Breadth-first search: each pass loads the formulas containing "!" for the tables in
            // wherestr, collects referenced names not seen before, and makes those the next pass's
            // IN list. The loop ends once a pass adds no new name, which must happen because list
            // only grows with distinct names drawn from listDelSheetName.
            while (!string.IsNullOrEmpty(wherestr))
            {
                // Rows whose dr is null count as dr 0, so only rows with dr null or 0 are read.
                DataTable dtCell = DbHelper.LoadDataBySql("select tab_name, formula from cst_taxtab_structs_cell where tab_name in(" + wherestr + ") and instr(formula, '!') > 0 and ifnull(dr,0)=0", null);
                wherestr = null;
                if (dtCell != null && dtCell.Rows.Count > 0)
                {
                    #region 查找出该新表会影响哪些表
                    for (int i = 0; i < dtCell.Rows.Count; i++)
                    {
                        string refFormula = dtCell.Rows[i]["formula"] as string;
                        // Curly double quotes become straight ones and single quotes are dropped,
                        // so a quoted reference such as 'Sheet A'!B2 turns into Sheet A!B2 and can
                        // match the unquoted pattern.
                        refFormula = refFormula.Replace("“", "\"").Replace("”", "\"").Replace("'", "");
                        Match refMatch = Regex.Match(refFormula, regP);
                        while (refMatch.Success)
                        {
                            string resultv = refMatch.Groups[1].Value;
                            // The captured text always ends with "!", which is cut off here; "T1!"
                            // yields "T1".
                            string refTabName = resultv.Substring(0, resultv.IndexOf("!"));
                            if (!list.Contains(refTabName))
                            {
                                list.Add(refTabName);
                                wherestr += (string.IsNullOrEmpty(wherestr) ? "'" : ",'") + refTabName + "'";
                            }
                            // Every occurrence of the matched text is removed before matching
                            // again, which moves the scan on to the next distinct name and lets
                            // the inner loop end; without it the same match would repeat forever.
                            refFormula = refFormula.Replace(resultv, "");
                            refMatch = Regex.Match(refFormula, regP);
                        }
                    }
                    #endregion
                }
            }
            return list;
        }

        /// <summary>
        /// Each key is "start_end", two character offsets in the text box, mapped to a sheet-cell
        /// reference. The first key whose inclusive range holds iPos wins: key "10_15" with iPos 12
        /// returns its value. With no match the selection length is set to zero and an empty string
        /// is returned. A key without "_" or with non-numeric parts makes int.Parse throw.
        /// </summary>
        public static string locateForDoubleClick(RichTextBox richTextBox1, Dictionary<string, string> dicPosToSheetCell, int iPos)
        {
            bool findFlag = false;
            string curClickSheetCell = "";
            foreach (string key in dicPosToSheetCell.Keys)
            {
                string[] keySplits = key.Split(new string[] { "_" }, StringSplitOptions.None);
                int splitstart = int.Parse(keySplits[0]);
                int splitend = int.Parse(keySplits[1]);
                if (iPos >= splitstart && iPos <= splitend)
                {
                    curClickSheetCell = dicPosToSheetCell[key];
                    // The selected length is end minus start, so key "10_15" selects five
                    // characters from offset 10, although iPos 15 itself still counts as a match
                    // above.
                    richTextBox1.Select(splitstart, splitend - splitstart); //选择文本框中的文本；   
                    findFlag = true;
                    break;
                }
            }
            if (!findFlag)
            {
                richTextBox1.SelectionLength = 0;
            }
            return curClickSheetCell;
        }
        /// <summary>
        /// Accepts a sheet-qualified name such as 'Sheet A'!$C$12 or a bare position such as C12;
        /// quotes around the sheet name and dollar signs in the position are stripped before
        /// parsing.
        /// </summary>
        public static Cell locateByCellName(FpSpread fpSpread1, string cellName)
        {
            SheetView sheet1 = fpSpread1.ActiveSheet;
            string sheetName = cellName;
            string strpos = cellName; // 单元格位置：A1
            string[] arr = cellName.Split(new char[] { '!' });
            if (arr.Length > 1)
            {
                sheetName = arr[0].Replace("'", "").Trim();
                strpos = arr[1].Replace("$", "").Trim();
            }

            // Takes the first run of digits as the row and subtracts one for the zero-based index,
            // so "C12" gives row 11; a position without digits makes int.Parse throw.
            Match rowMatch = Regex.Match(strpos, @"([0-9]{1,})");
            int row = int.Parse(rowMatch.Groups[0].Value) - 1;

            // The leading letters are read as the column, counted from 'a': "C12" gives column 2
            // and "AB12" gives column 27.
            int col = -1;
            foreach (char c in strpos.ToLower())
            {
                if (c < 'a' || c > 'z') break;
                col = (col + 1) * 26 + (c - 'a');
            }
            bool findSheetFlag = false;
            // Only a sheet-qualified name triggers a sheet switch, so a bare position such as "C12"
            // stays on the active sheet.
            if (arr.Length > 1 && !fpSpread1.ActiveSheet.SheetName.Equals(sheetName))
            {
                int idx = 0;
                foreach (SheetView curSheet in fpSpread1.Sheets)
                {
                    if (curSheet.SheetName.Equals(sheetName))
                    {
                        curSheet.ClearSelection();
                        fpSpread1.ActiveSheet = curSheet;
                        sheet1 = curSheet;
                        findSheetFlag = true;
                        break;
                    }
                    idx++;
                }
                if (findSheetFlag)
                {
                    // Scrolls the tab strip so the found sheet's tab shows with one tab before it:
                    // a sheet at index 3 puts index 2 first, while index 0 stays at 0.
                    fpSpread1.LeftTab = idx > 0 ? (idx - 1) : 0;
                }
                else {
                    // An unknown sheet name returns null and leaves the active sheet as it was.
                    return null;
                }
            }
            // The cell is selected, made active and scrolled into view only when it lies within
            // the sheet's row and column counts; otherwise null is returned, but a sheet switch
            // done above stays in effect.
            if (row < sheet1.RowCount && col < sheet1.ColumnCount)
            {
                sheet1.ClearSelection();
                sheet1.SetActiveCell(row, col, true);
                fpSpread1.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);

                return sheet1.Cells[row, col];
            }
            return null;
        }
        /// <summary>
        /// With curPage the active sheet prints after a print dialog; otherwise every sheet gets
        /// this PrintInfo and the whole workbook prints with no dialog. Both paths use landscape, a
        /// smart-print scale rule with factors 1, 0.4 and 0.2, hidden headers and no border. Any
        /// exception is shown in a MessageBox rather than thrown.
        /// </summary>
        public static void print(FpSpread spread1, bool curPage, bool bestFitRowFlag, bool bestFitColFlag)
        {
            try
            {
                SmartPrintRulesCollection surs = new SmartPrintRulesCollection();
                surs.Add(new LandscapeRule(ResetOption.None));
                surs.Add(new ScaleRule(ResetOption.All, 1f, 0.4f, 0.2f));
                PrintInfo printInfo = new PrintInfo();
                printInfo.ShowPrintDialog = true;
                printInfo.Orientation = PrintOrientation.Landscape;

                printInfo.SmartPrintRules = surs;
                printInfo.UseSmartPrint = true;
                printInfo.ShowRowHeader = PrintHeader.Hide;
                printInfo.ShowColumnHeader = PrintHeader.Hide;
                printInfo.ShowBorder = false;

                // Best-fit rows and columns are only ever switched on here; a false flag leaves
                // the PrintInfo default.
                if (bestFitRowFlag)
                {
                    printInfo.BestFitRows = true;
                }
                if (bestFitColFlag)
                {
                    printInfo.BestFitCols = true; //列宽自适应
                }
                // 设置打印页的边取值
                printInfo.Margin = new PrintMargin(60, 60, 60, 60, 0, 0);

                if (curPage)
                {
                    spread1.ActiveSheet.PrintInfo = printInfo;
                    spread1.PrintSheet(spread1.ActiveSheet);
                }
                else
                {
                    // The dialog shown for single-sheet printing is switched off for
                    // whole-workbook printing.
                    printInfo.ShowPrintDialog = false;
                    //打印无异常信息
                    foreach (SheetView sheet in spread1.Sheets)
                    {
                        sheet.PrintInfo = printInfo;
                    }
                    spread1.PrintSheet(-1);//设置成-1打印所有页
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("打印失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 打开Excel文件
        /// </summary>
        /// <param name="ParamSpread1">The param spread1.</param>
        /// <param name="fileName">文件名 </param>
        /// <param name="openflag">ExcelOpenFlags 转换格式参数</param>
        /// <returns>bool</returns>
        public static bool OpenExcelFile(FpSpread ParamSpread1, string fileName, ExcelOpenFlags openflag, string title)
        {
            // Returns what OpenExcel returns, or false when it throws. A null spread returns
            // false without any message.
            bool ReturnValue = false;
            if (ParamSpread1 == null) return ReturnValue;
            try
            {
                ReturnValue = ParamSpread1.OpenExcel(fileName, openflag);
            }
            catch (Exception ex)
            {
                ReturnValue = false;
                // A null title falls back to the default caption; the same rule holds for every
                // dialog in the open and save helpers.
                MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Password-taking counterpart of OpenExcelFile with the same contract: false on a null
        /// spread, and false plus a message when OpenExcel throws.
        /// </summary>
        private static bool OpenExcelFileWithPassword(FpSpread ParamSpread1, string fileName, ExcelOpenFlags openflag, string password, string title)
        {
            bool ReturnValue = false;
            if (ParamSpread1 == null) return ReturnValue;
            try
            {
                ReturnValue = ParamSpread1.OpenExcel(fileName, openflag, password);
            }
            catch (Exception ex)
            {
                ReturnValue = false;
                MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Returns false without any message when the file is missing or the spread is null. Files
        /// over 1,500,000 bytes are loaded with Open in the spread's own format and the password is
        /// not used; smaller files go through OpenExcel with the password.
        /// </summary>
        public static bool OpenXMLFile1(FpSpread ParamSpread1, string fileName, string password, string title)
        {
            bool ReturnValue = false;
            if (!File.Exists(fileName) || ParamSpread1 == null) return ReturnValue;
            
            try
            {
                FileInfo fo = new FileInfo(fileName);
                if (fo.Length > 1500000)
                {
                    ReturnValue = ParamSpread1.Open(fileName);
                }
                else
                {
                    ReturnValue = ParamSpread1.OpenExcel(fileName, ExcelOpenFlags.NoFlagsSet, password);
                }
            }
            catch (Exception ex)
            {
                ReturnValue = false;
                MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Files over 1,500,000 bytes are read whole as UTF-8 text, decrypted by AESUtils after
        /// updateByUser sets it from the password, re-encoded as UTF-8 and opened from memory with
        /// Open, matching the text that SaveXMLFileWithPassword writes. Smaller files go through
        /// OpenExcel with the password, and a missing file or null spread returns false with no
        /// message.
        /// </summary>
        public static bool OpenXMLFileWithPassword(FpSpread ParamSpread1, string fileName, string password, string title)
        {
            bool ReturnValue = false;
            if (!File.Exists(fileName) || ParamSpread1 == null) return ReturnValue;
            FileInfo fo = new FileInfo(fileName);
            StreamReader sr = null;
            FileStream fs = null;
            MemoryStream memoryStream = null;
            try
            {
                if (fo.Length > 1500000)
                {
                    fs = new FileStream(fileName, FileMode.Open);
                    sr = new StreamReader(fs, Encoding.UTF8);
                    //在内存流中解密并打开文件
                    AESUtils.updateByUser(password);
                    var content = AESUtils.Decrypt(sr.ReadToEnd());
                    byte[] vs = Encoding.UTF8.GetBytes(content);
                    memoryStream = new MemoryStream(vs);
                    ReturnValue = ParamSpread1.Open(memoryStream);
                }
                else
                {
                    ReturnValue = ParamSpread1.OpenExcel(fileName, ExcelOpenFlags.NoFlagsSet, password);
                }
            }
            catch (Exception ex)
            {
                // For a large file whose decrypt or load throws, the readers are closed and the
                // file is opened plainly with Open, so a large file stored unencrypted still
                // loads; only when that also throws is a message shown, carrying the first
                // exception's text.
                if (fo.Length > 1500000)
                {
                    //解密打开失败时，用原先的方式直接打开不用解密
                    try {
                        sr.Close();
                        fs.Close();
                        ReturnValue = ParamSpread1.Open(fileName);
                    }
                    catch (Exception ex2) {
                        ReturnValue = false;
                        MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
                    }
                }
                else
                {
                    ReturnValue = false;
                    MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
                }
            }
            finally
            {
                // Closing again after the catch has already closed sr and fs does no harm, since
                // these stream types accept repeated Close calls.
                if(memoryStream != null) {
                    memoryStream.Close();
                }
                if (sr != null) {
                    sr.Close();
                }
                if (fs != null) {
                    fs.Close();
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Loads a file in the spread's own format through a FileStream that the using block closes
        /// even when Open throws; a missing file throws in the FileStream constructor and lands in
        /// the catch.
        /// </summary>
        public static bool OpenStream(FpSpread ParamSpread1, string fileName, string title)
        {
            bool ReturnValue = false;
            if (ParamSpread1 == null) return ReturnValue;
            try
            {

                using (FileStream fs = new FileStream(fileName, FileMode.Open))
                {
                    ReturnValue = ParamSpread1.Open(fs);
                }
            }
            catch (Exception ex)
            {
                ReturnValue = false;
                MessageBox.Show("打开文件失败: " + ex.Message, title == null ? "打开文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Before saving, every sheet is unprotected and each tab's back color is reset to
        /// SystemColors.Control, matching tabs to sheets by position. These changes stay on the
        /// control after the call, even when SaveExcel fails. A failure message is always shown;
        /// the success message only when showSuccessDlg is true.
        /// </summary>
        public static bool SaveExcelFile(FpSpread ParamSpread1, string fileName, ExcelSaveFlags saveFlags, bool showSuccessDlg, string title)
        {
            bool ReturnValue = false;
            try
            {
                int i = 0;
                foreach (SheetView sheet in ParamSpread1.Sheets)
                {
                    sheet.Protect = false;
                    ParamSpread1.TabStrip[i++].BackColor = SystemColors.Control;
                }
                ParamSpread1.SaveExcel(fileName, saveFlags);
                if (showSuccessDlg)
                {
                    // With title "Report" and file a.xls the message reads Report "a.xls" followed
                    // by the success text; with no title it is the file name plus the default
                    // text.
                    MessageBox.Show(title == null ? (fileName + " 文件保存成功！") : (title + " \"" + fileName + "\" 保存成功!"), title == null ? "保存文件" : title, MessageBoxButtons.OK);
                }
                ReturnValue = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show((title == null ? "文件保存失败：" : title + "保存失败: ") + ex.Message, title == null ? "保存文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Unlike SaveExcelFile, this leaves sheet protection and tab colors as they are and passes
        /// the password to SaveExcel.
        /// </summary>
        private static bool SaveExcelFileWithPassword(FpSpread ParamSpread1, string fileName, ExcelSaveFlags saveFlags, bool showSuccessDlg, string password, string title)
        {
            bool ReturnValue = false;
            try
            {
                ParamSpread1.SaveExcel(fileName, saveFlags, password);
                if (showSuccessDlg)
                {
                    MessageBox.Show(title == null ? (fileName + " 文件保存成功！") : (title + " \"" + fileName + "\" 保存成功!"), title == null ? "保存文件" : title, MessageBoxButtons.OK);
                }
                ReturnValue = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show((title == null ? "文件保存失败：" : title + "保存失败: ") + ex.Message, title == null ? "保存文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file first, so a save that throws midway can leave
        /// a partial file behind; the finally block closes the stream on both paths.
        /// </summary>
        public static bool SaveStream(FpSpread ParamSpread1, string fileName, SaveXMLOptions saveFlags, bool showSuccessDlg, string title)
        {
            bool ReturnValue = false;
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(fileName, FileMode.Create);
                ParamSpread1.Save(fileStream, saveFlags);
                fileStream.Flush();
                if (showSuccessDlg)
                {
                    MessageBox.Show(title == null ? (fileName + " 文件保存成功！") : (title + " \"" + fileName + "\" 保存成功!"), title == null ? "保存文件" : title, MessageBoxButtons.OK);
                }
                ReturnValue = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show((title == null ? "文件保存失败：" : title + "保存失败: ") + ex.Message, title == null ? "保存文件" : title, MessageBoxButtons.OK);
            }
            finally {
                if (fileStream != null) {
                    fileStream.Close();
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Saves straight to the path with the given XML options; errors are caught and reported
        /// like the other save helpers.
        /// </summary>
        public static bool SaveXMLFile1(FpSpread ParamSpread1, string fileName, SaveXMLOptions saveFlags, bool showSuccessDlg, string title)
        {
            bool ReturnValue = false;
            try
            {
                ParamSpread1.Save(fileName, saveFlags);
                if (showSuccessDlg)
                {
                    MessageBox.Show(title == null ? (fileName + " 文件保存成功！") : (title + " \"" + fileName + "\" 保存成功!"), title == null ? "保存文件" : title, MessageBoxButtons.OK);
                }
                ReturnValue = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show((title == null ? "文件保存失败：" : title + "保存失败: ") + ex.Message, title == null ? "保存文件" : title, MessageBoxButtons.OK);
            }
            return ReturnValue;
        }
        //for xml start
        public static bool SaveXMLFileWithPassword(FpSpread ParamSpread1, string fileName, SaveXMLOptions saveFlags, string password, bool showSuccessDlg, string title)
        {
            StreamWriter sw = null;
            MemoryStream memoryStream = null;
            string messageStr = string.Empty;
            bool success = false;
            try
            {
                memoryStream = new MemoryStream();
                ParamSpread1.Save(memoryStream, saveFlags);
                memoryStream.Seek(0, SeekOrigin.Begin);
                byte[] compressedBytes = memoryStream.ToArray();
                sw = new StreamWriter(fileName);
                // updateByUser must precede Encrypt; OpenXMLFileWithPassword makes the same call
                // before Decrypt when reading the file back.
                AESUtils.updateByUser(password);
                sw.Write(AESUtils.Encrypt(compressedBytes));
                sw.Flush();
                messageStr = title == null ? (fileName + " 文件保存成功！") : (title + " \"" + fileName + "\" 保存成功!");
                success = true;
            }
            catch (Exception ex)
            {
                messageStr = (title == null ? "文件保存失败：" : title + "保存失败: ") + ex.Message;
            }
            finally {
                if (memoryStream != null) {
                    memoryStream.Close();
                }
                if (sw != null) {
                    sw.Close();
                }
            }
            // The condition reduces to: always show on failure, and on success only when
            // showSuccessDlg is true.
            if ((success && showSuccessDlg != false) || !success)
            {
                MessageBox.Show(messageStr, title == null ? "保存文件" : title, MessageBoxButtons.OK);
            }
            return success;
        }
        //for xml end

        //重算调整公式金额到分

        public static bool reCalculate(FpSpread recalFpSpread1, string corp_id, int iYear, bool isOnlyCurPage, bool isDealNote) {
            //判断是否是老版本excel，老的先清空公式
            System.Data.DataTable dt1 = DbHelper.LoadDataBySql("select versionno from cst_clientversion", null);
            // Reads the first row of cst_clientversion and parses its versionno as a decimal.
            decimal clientversionno = decimal.Parse(dt1.Rows[0]["versionno"].ToString());
            //查询报表的版本号
            decimal tabversionno = clientversionno;
            System.Data.DataTable dt2 = DbHelper.LoadDataBySql(@"select versionno from cst_taxtab where corp_id=@corp_id and import_year=@import_year", new System.Data.SQLite.SQLiteParameter[] { new SQLiteParameter("@corp_id", corp_id), new SQLiteParameter("@import_year", iYear) });
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                tabversionno = decimal.Parse(dt2.Rows[0]["versionno"].ToString());
            }
            if (clientversionno != tabversionno) {
                if(isOnlyCurPage) {
                    System.Windows.Forms.MessageBox.Show("已填写的报表是旧模板版本，只能执行全表重算进行升级!");
                    return false;
                }
            }

            SheetView recalSheet1 = recalFpSpread1.ActiveSheet;
            List<string> listSheetName = new List<string>();
            foreach (SheetView curSheet in recalFpSpread1.Sheets) { listSheetName.Add(curSheet.SheetName.Trim()); }
            foreach (SheetView recalSheet in recalFpSpread1.Sheets) 
            {
                if (!recalSheet.Visible) { 
                    continue; 
                }
                if(isOnlyCurPage && !recalSheet.SheetName.Equals(recalFpSpread1.ActiveSheet.SheetName)) {
                    continue;
                }
                if (clientversionno != tabversionno) {
                    //删除旧版本的公式
                    DataTable dt3 = DbHelper.LoadDataBySql(@"select row, column, formula from cst_taxtab_structs_cell_" + tabversionno.ToString().Replace(".", "v") + " where tab_name=@tab_name and length(formula) > 0 and ifnull(dr,0)=0", new SQLiteParameter[] { new SQLiteParameter("@tab_name", recalSheet.SheetName.Trim()) });
                    if (dt3 != null && dt3.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt3.Rows.Count; i++)
                        {
                            string formula = dt3.Rows[i]["formula"] as string;
                            int row = int.Parse(dt3.Rows[i]["row"].ToString());
                            int col = int.Parse(dt3.Rows[i]["column"].ToString());
                            try{
                                // A cell index outside the sheet or any other failure is swallowed
                                // by the empty catch, so one bad row does not stop the rest.
                                Cell curCell = recalSheet.Cells[row, col];
                                // 删除公式
                                curCell.Formula = null;
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                DataTable dt = DbHelper.LoadDataBySql(@"select row, column, formula from cst_taxtab_structs_cell where tab_name=@tab_name and length(formula) > 0 and ifnull(dr,0)=0", new SQLiteParameter[] { new SQLiteParameter("@tab_name", recalSheet.SheetName.Trim()) });
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string formula = dt.Rows[i]["formula"] as string;
                        int row = int.Parse(dt.Rows[i]["row"].ToString());
                        int col = int.Parse(dt.Rows[i]["column"].ToString());
                        try
                        {
                            Cell curCell = recalSheet.Cells[row, col];
                            // The flagged formulas are replaced by what
                            // FormulaTool.getFormulaValue returns for the sheet list, corp_id and
                            // iYear; notes are written first, and only when versions match, so
                            // they record the value shown before recalculation.
                            if (FormulaTool.containsMELTATIXFormula(formula))
                            {
                                if (isDealNote && clientversionno == tabversionno) {
                                    dealNote(curCell);
                                }
                                curCell.Formula = FormulaTool.getFormulaValue(listSheetName, formula, corp_id, iYear);
                            }
                            else {
                                if (isDealNote && clientversionno == tabversionno) {
                                    dealNote(curCell);
                                }
                                // Other formulas are first passed through
                                // FormulaTool.removeUnExistTableFormula with the list of all sheet
                                // names in the workbook, including hidden ones.
                                string newFormula = FormulaTool.removeUnExistTableFormula(listSheetName, formula);
                                //处理小数位，加上0.000000001，防止float精度缺失问题
                                if (!newFormula.ToLower().Contains("round(") && curCell.CellType is GeneralCellType && ((GeneralCellType)curCell.CellType).NumberFormat.NumberDecimalDigits == 2)
                                {
                                    // A formula A1+B1 in a general cell with two decimal places
                                    // becomes ROUND(A1+B1 + 0.000000001, 2); formulas that already
                                    // contain round( in any letter case are left as they are.
                                    newFormula = "ROUND(" + newFormula + " + 0.000000001, 2)";
                                }
                                curCell.Formula = newFormula;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }            
            }
            // Restores the sheet that was active when the method was entered.
            recalFpSpread1.ActiveSheet = recalSheet1;
            return true;
        }

        /// <summary>
        /// 保存前处理批注信息
        /// </summary>
        /// <param name="cell"></param>
        private static void dealNote(Cell cell) { 
            // An existing note is kept. For a cell without a formula, a line with the current time
            // in "G" format and the cell's displayed text is appended, after a CRLF if a note
            // exists: note "check" on a cell showing 120 becomes "check", a line break, then the
            // time and 重算前值: 120. A formula cell with no note is left alone; with a note, the same
            // text is rewritten and shown as a sticky note with a 5 by 5 indicator.
            string curText = cell.Text;
            string curNote = cell.Note;
            bool hasFormula = !string.IsNullOrEmpty(cell.Formula);
            if (!string.IsNullOrEmpty(curNote) || !hasFormula)
            {
                string str = (string.IsNullOrEmpty(curNote) ? "" : curNote) + (!string.IsNullOrEmpty(curNote) && !hasFormula ? "\r\n" : "") + (!hasFormula ? DateTime.Now.ToString("G") + " 重算前值: " + curText : "");
                cell.ResetNote();
                cell.Note = str;
                cell.NoteIndicatorSize = new Size(5, 5);
                cell.NoteStyle = NoteStyle.StickyNote;//显示批注
            }
        }

        /// <summary>
        /// For each visible sheet, cells whose stored formula FormulaTool.containsMELTATIXFormula
        /// flags lose that formula, get the background color (102, 255, 255) and are unlocked for
        /// typing; all other formula cells are untouched. The first exception stops the loop, shows
        /// a message and returns false, leaving sheets already handled changed.
        /// </summary>
        public static bool dealForDirectInput(FpSpread paraSpread)
        {
            bool returnFlag = false;
            try
            {
                SheetView activeSheet = paraSpread.ActiveSheet;
                List<string> listSheetName = new List<string>();
                foreach (SheetView curSheet in paraSpread.Sheets) { listSheetName.Add(curSheet.SheetName.Trim()); }
                foreach (SheetView recalSheet in paraSpread.Sheets)
                {
                    if (!recalSheet.Visible)
                    {
                        continue;
                    }
                    DataTable dt = DbHelper.LoadDataBySql(@"select row, column, formula from cst_taxtab_structs_cell where tab_name=@tab_name and length(formula) > 0 and ifnull(dr,0)=0", new SQLiteParameter[] { new SQLiteParameter("@tab_name", recalSheet.SheetName.Trim()) });
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string formula = dt.Rows[i]["formula"] as string;
                            // Row and column are unboxed directly as byte, so the stored values
                            // must arrive as byte (0 to 255); any other boxed type throws
                            // InvalidCastException, which ends the whole run through the catch
                            // below.
                            int row = (byte)dt.Rows[i]["row"];
                            int col = (byte)dt.Rows[i]["column"];
                            Cell curCell = recalSheet.Cells[row, col];
                            if (FormulaTool.containsMELTATIXFormula(formula))
                            {
                                // 公式不处理了!!!
                                curCell.Formula = null;

                                curCell.BackColor = Color.FromArgb(102, 255, 255);
                                curCell.Locked = false;
                            }
                        }
                    }
                }
                returnFlag = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("处理报表为直接录入方式出错：" + ex.Message, "直接录入", MessageBoxButtons.OK);
                returnFlag = false;
            }
            return returnFlag;
        }
    }
}
