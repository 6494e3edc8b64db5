/*
 * Evaluates spreadsheet cell formulas that mix ordinary spreadsheet syntax with the custom
 * functions listed in formulas, such as yhzc, xmfs or swbb, for one corporation id and year.
 * calulateFormulaForInit reads each visible sheet's stored cell formulas from the database.
 * Formulas with a custom call go through getFormulaValue, which repeatedly finds the innermost
 * call, computes it with calculateMELTATIXFormula through DataSource or the database, and splices
 * the result back in as literal text. References to forms known to Global.getListTableName but
 * absent from the passed list are rewritten to 0 by removeUnExistTableFormula, and the resulting
 * text is assigned as the cell's formula.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Data;
using FarPoint.Win.Spread;

namespace MELTATIX.shuitongapp.Utils
{
    class FormulaTool
    {
        /// <summary>
        /// Lowercase function names; a name is only computed if it appears both here and in
        /// pattern, so the two must be changed together.
        /// </summary>
        static string[] formulas = new string[] 
        {
            "yhzc", "xmfs", "zcyz", "zcbnzj", "zcljzj", "zcfzb", "lrb", "swbb", "jmbl", "taxnd",
            "containstabs","hydm1","hydm2"
        };
        /// <summary>
        /// Matches a custom call whose argument text contains no parentheses, capturing the name in
        /// group 1 and the arguments in group 2. On xmfs(yhzc("1"),-1) it first matches the inner
        /// yhzc("1"), so nested calls resolve innermost first. The match is case-sensitive, so
        /// callers lower-case the text before matching.
        /// </summary>
        static string pattern = @"(yhzc|xmfs|zcyz|zcbnzj|zcljzj|zcfzb|lrb|swbb|jmbl|taxnd|containstabs|hydm1|hydm2)\(([^\(\)]*?)\)";
        /// <summary>
        /// 含财务公式
        /// </summary>
        /// <param name="strFormula"></param>
        /// <returns></returns>
        public static bool containsMELTATIXFormula(string strFormula)
        {
            if (!string.IsNullOrEmpty(strFormula))
            {
                string plainFormula = strFormula.Trim().Replace("“", "\"").Replace("”", "\"").Replace("‘", "'").Replace("’", "'");
                // Lower-casing lets a name written as YHZC( match the lowercase pattern.
                string lowerFormula = plainFormula.ToLower();
                Match m = Regex.Match(lowerFormula, pattern);
                return m.Success;
            }
            return false;
        }

        /// <summary>
        /// Returns strFormula with spaces removed, references to unfiled forms replaced by 0, and
        /// every custom call replaced by its computed value, leaving ordinary spreadsheet functions
        /// in place. Example: with year 2023, SUM(A1)+taxnd() becomes SUM(A1)+2023.
        /// </summary>
        public static string getFormulaValue(List<string> listContainSheetNames, string strFormula, string corpid, int iyear)
        {
            string strPreFormulaHead = null;
            string strPreFormulaBody = null;
            int indexHeadFrom = -1;
            int indexHeadTo = -1;
            Match mHead = null;
            int indexBodyFrom = -1;
            int indexBodyTo = -1;
            string preFormulaResult = null;
            Object objPreFormulaResult = 0;

            // Spaces are removed everywhere, including inside quoted arguments, before any other
            // step.
            string orgformula = strFormula.Replace(" ", "");
            orgformula = removeUnExistTableFormula(listContainSheetNames, orgformula);
            // lowerformula is the lower-case twin of orgformula; both are edited with the same
            // replacement text, so a match index found in the lower copy stays valid in the
            // original.
            string lowerformula = orgformula.ToLower();
            Match m = Regex.Match(lowerformula, pattern);
            // Each pass replaces one innermost call and searches again, so an outer call becomes
            // matchable once its inner call has been replaced by a value; the loop ends when no
            // custom call remains.
            while (m.Success)
            {
                strPreFormulaHead = m.Groups[1].Value;
                strPreFormulaBody = m.Groups[2].Value;
                indexHeadFrom = m.Index;
                indexHeadTo = m.Index + m.Length;
                mHead = Regex.Match(strPreFormulaBody, pattern);
                if (mHead.Success)
                {
                    indexBodyFrom = mHead.Index;
                    indexBodyTo = mHead.Index + mHead.Length;
                    int endIndex = indexHeadTo - 1 - (strPreFormulaHead.Length + 1);
                    string preFormResult = getFormulaValue(listContainSheetNames, orgformula.Substring(strPreFormulaHead.Length + 1, endIndex), corpid, iyear);

                    orgformula = (indexBodyFrom > 0 ? orgformula.Substring(0, indexBodyFrom) : "") + preFormResult + (indexBodyTo <= orgformula.Length - 1 ? orgformula.Substring(indexBodyTo) : "");

                    lowerformula = (indexBodyFrom > 0 ? lowerformula.Substring(0, indexBodyFrom) : "") + preFormResult + (indexBodyTo <= lowerformula.Length - 1 ? lowerformula.Substring(indexBodyTo) : "");
                }
                else
                {
                    for (int i = 0; i < formulas.Length; i++)
                    {
                        // The captured name always comes from the pattern's alternatives, so
                        // exactly one entry matches and the call is evaluated once per pass.
                        if(formulas[i].Equals(strPreFormulaHead.Trim()))
                        {
                            // The lower-case call text is evaluated, so string arguments reach
                            // calculateMELTATIXFormula in lower case.
                            preFormulaResult = lowerformula.Substring(indexHeadFrom, indexHeadTo - indexHeadFrom);
                            objPreFormulaResult = FormulaTool.calculateMELTATIXFormula(preFormulaResult, corpid, iyear,listContainSheetNames);
                            // The value is spliced in by string concatenation, so a decimal or int
                            // becomes its ToString text and hydm results keep their surrounding
                            // quotes as a formula text literal.
                            orgformula = (indexHeadFrom > 0 ? orgformula.Substring(0, indexHeadFrom) : "") + objPreFormulaResult + (indexHeadTo <= orgformula.Length - 1 ? orgformula.Substring(indexHeadTo) : "");
                            lowerformula = (indexHeadFrom > 0 ? lowerformula.Substring(0, indexHeadFrom) : "") + objPreFormulaResult + (indexHeadTo <= lowerformula.Length - 1 ? lowerformula.Substring(indexHeadTo) : "");
                        }
                    }
                }
                m = Regex.Match(lowerformula, pattern);
            }
            return orgformula;
        }

        /// <summary>
        /// Evaluates one lower-case call such as xmfs("1001+1002",-1). It returns a decimal total,
        /// the year as an int for taxnd, or a quoted string for hydm1 and hydm2. Names not handled
        /// below return the starting sum of 0.
        /// </summary>
        public static object calculateMELTATIXFormula(string strFormula,string Corp_ID,int IYear,List<string> listContainSheetNames)
        {
            decimal sum = 0;

            // The argument text runs from after the first '(' up to, but not including, the last
            // character, which the pattern match guarantees is ')'. For xmfs("1001",-1), Start is
            // 4 and the slice is "1001",-1.
            int Start = strFormula.IndexOf("(");
            int End = strFormula.Length - 1;
            int searchableCount = End - Start - 1;

            // Arguments are split on every comma with no quote awareness, so a quoted argument
            // must not contain a comma.
            string[] para = strFormula.Substring(Start + 1, searchableCount).Split(new string[] { "," }, StringSplitOptions.None);
            for (int i = 0; i < para.Length; i++)
            {
                string str = para[i].Trim();
                // One leading and one trailing double quote are stripped, and an empty argument
                // becomes null, so "1001" gives 1001 and "" gives null.
                string str1 = str.StartsWith("\"") ? str.Substring(1) : str;
                str1 = str1.EndsWith("\"") ? str1.Substring(0, str1.Length - 1) : str1;
                para[i] = string.IsNullOrEmpty(str1) ? null : str1;
            }
            Object objReturn = null;
            if (strFormula.StartsWith("yhzc("))//银行存款
            {
                sum = sum + (decimal)DataSource.yhzc(Corp_ID, IYear, para[0]);
            }
            else if (strFormula.StartsWith("jmbl("))
            {
                sum = sum + DataSource.jmbl(Corp_ID, IYear, para[0]);
            }
            else if (strFormula.StartsWith("xmfs(") || strFormula.StartsWith("zcyz(") || strFormula.StartsWith("zcbnzj(") || strFormula.StartsWith("zcljzj("))
            {
                // The code argument may join several codes with '+', for example 1001+1002, and
                // the function's value for each code is added up for the same year; empty pieces
                // from a doubled '+' are dropped.
                string strKmdms = para[0];
                string[] strKmdmsarr = new string[] { strKmdms };
                if (strKmdms.Contains("+"))
                {
                    strKmdmsarr = strKmdms.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                }
                foreach (string strKmdm in strKmdmsarr)
                {
                    if (strFormula.StartsWith("xmfs("))
                    {
                        // The second argument is a year offset resolved by getYear, so -1 with
                        // year 2023 queries 2022.
                        sum = sum + DataSource.xmfs(strKmdm, getYear(para[1], IYear), Corp_ID);
                    }
                    else if (strFormula.StartsWith("zcyz("))
                    {
                        sum = sum + DataSource.zcyz(strKmdm, getYear(para[1], IYear), Corp_ID);
                    }
                    else if (strFormula.StartsWith("zcbnzj("))
                    {
                        sum = sum + DataSource.zcbnzj(strKmdm, getYear(para[1], IYear), Corp_ID);
                    }
                    else if (strFormula.StartsWith("zcljzj("))
                    {
                        sum = sum + DataSource.zcljzj(strKmdm, getYear(para[1], IYear), Corp_ID);
                    }
                }
            }
            else if (strFormula.StartsWith("zcfzb(") || strFormula.StartsWith("lrb("))//资产负债表 利润表
            {
                string strKmdms = para[0];
                string[] strKmdmsarr = new string[] { strKmdms };
                if (strKmdms.Contains("+"))
                {
                    strKmdmsarr = strKmdms.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                }
                foreach (string strKmdm in strKmdmsarr)
                {
                    if (strFormula.StartsWith("zcfzb("))//资产负债表
                    {
                        // zcfzb and lrb take a code, a second argument passed through unchanged,
                        // and a year offset as the third argument.
                        sum = sum + DataSource.zcfzb(strKmdm, para[1], getYear(para[2], IYear), Corp_ID);
                    }
                    else if (strFormula.StartsWith("lrb("))//利润表
                    {
                        sum = sum + DataSource.lrb(strKmdm, para[1], getYear(para[2], IYear), Corp_ID);
                    }
                }
            }
            else if (strFormula.StartsWith("swbb("))//取纳税申报表数据
            {
                string strNsbbs = para[0];
                string strNsbbhzxh = para[1];
                string nd = para[2];
                // Only a '-' offset is applied here. The text after the first '-' is parsed, so -1
                // with 2023 queries 2022, while +1 leaves the year at 2023.
                if(nd.Contains("-"))
                {
                    string[] nds = nd.Split(new string[] { "-" }, StringSplitOptions.None);
                    IYear -= int.Parse(nds[1].Trim());
                }
                sum = DataSource.swbb(strNsbbs, strNsbbhzxh, IYear, Corp_ID);
            }
            else if(strFormula.StartsWith("taxnd("))
            {
                // taxnd ignores its arguments and returns the year passed in, as an int rather
                // than a decimal.
                return IYear;
            }
            else if (strFormula.StartsWith("containstabs("))
            {
                // Returns 0 as soon as one named sheet is missing from listContainSheetNames, and
                // 1 only when every argument is present. The arguments arrive lower-cased and
                // List.Contains compares case-sensitively.
                for (int i = 0; i < para.Length; i++)
                {
                    if (!listContainSheetNames.Contains(para[i]))
                    {
                        return sum;
                    }
                }
                sum = 1;
            }
            else if (strFormula.StartsWith("hydm1("))
            {
                // Reads the corporation's industry code from the first result row, so the id must
                // exist in cst_corp.
                DataTable dt = DbHelper.LoadDataBySql("select industry from cst_corp where id=@id", new SQLiteParameter("@id", Corp_ID));
                string hydm = dt.Rows[0]["industry"] as string;
                // A code shorter than four characters after trimming falls through and yields 0.
                // For an industry code 0512, hydm1 returns "05" including the quotes, so it enters
                // the formula as a text literal.
                if (!string.IsNullOrEmpty(hydm) && hydm.Trim().Length >= 4)
                {
                    try
                    {
                        objReturn = "\"" + hydm.Trim().Substring(0, 2) + "\"";
                    }
                    catch
                    {
                        return sum;
                    }
                    return objReturn;
                }
            }
            else if (strFormula.StartsWith("hydm2("))
            {
                // Same lookup as hydm1, but it keeps the first four characters, so 0512 gives
                // "0512".
                DataTable dt = DbHelper.LoadDataBySql("select industry from cst_corp where id=@id", new SQLiteParameter("@id", Corp_ID));
                string hydm = dt.Rows[0]["industry"] as string;
                if (!string.IsNullOrEmpty(hydm) && hydm.Trim().Length >= 4)
                {
                    try
                    {
                        objReturn = "\"" + hydm.Trim().Substring(0, 4) + "\"";
                    }
                    catch
                    {
                        return sum;
                    }
                    return objReturn;
                }
            }
            return sum;
        }
        /// <summary>
        /// Turns an offset argument into a year. Text after the first '+' is added and text after
        /// the first '-' is subtracted, so +2 with 2023 gives 2025 and -1 gives 2022. Text with
        /// neither sign, even an absolute year such as 2020, returns IYear unchanged.
        /// </summary>
        private static int getYear(string stryear,int IYear)
        {
            if(stryear.Contains("+"))
            {
                return IYear + int.Parse(stryear.Substring(stryear.IndexOf("+") + 1).Trim());
            }
            if(stryear.Contains("-"))
            {
                return IYear - int.Parse(stryear.Substring(stryear.IndexOf("-") + 1).Trim());
            }
            return IYear;
        }
        /// <summary>
        /// Does nothing when fpSpread1 is null; hidden sheets are left untouched.
        /// </summary>
        public static void calulateFormulaForInit(List<string> listContainsTableName, FpSpread fpSpread1, string Corp_ID, int IYear)
        {
            if (fpSpread1 == null)
            {
                return;
            }
            foreach (SheetView worksheet in fpSpread1.Sheets)
            {
                if (worksheet.Visible)
                {
                    // Loads the formula cells stored for this sheet name, skipping rows with an
                    // empty formula or a nonzero dr flag.
                    DataTable dt = DbHelper.LoadDataBySql("select row, column, formula from cst_taxtab_structs_cell where tab_name=@tabName and length(formula) > 0 and ifnull(dr,0)=0", new SQLiteParameter("@tabName", worksheet.SheetName.Trim()));
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            string formula = dr["formula"] as string;
                            // row and column are unboxed as byte, so the stored values must come
                            // back as that type and fit 0 to 255.
                            int row = (byte)dr["row"];
                            int column = (byte)dr["column"];
                            // A failure in one cell is swallowed, so the remaining cells and
                            // sheets are still processed; the failing cell keeps its previous
                            // formula.
                            try
                            {
                                if (containsMELTATIXFormula(formula))
                                {
                                    formula = getFormulaValue(listContainsTableName, formula, Corp_ID, IYear);
                                }
                                else
                                {
                                    Cell cell = worksheet.Cells[row, column];
                                    formula = removeUnExistTableFormula(listContainsTableName, formula);
                                    // A plain formula in a general cell formatted with two
                                    // decimals and not already using ROUND is wrapped so the cell
                                    // value is rounded to two places. The tiny addend nudges a
                                    // result held just below a half, such as 2.675 stored as
                                    // 2.67499…, so it rounds to 2.68 rather than 2.67.
                                    if (!formula.ToLower().Contains("round(") && cell.CellType is FarPoint.Win.Spread.CellType.GeneralCellType && ((FarPoint.Win.Spread.CellType.GeneralCellType)cell.CellType).NumberFormat.NumberDecimalDigits == 2)
                                    {
                                        formula = "ROUND(" + formula + " + 0.000000001, 2)";
                                    }
                                }
                                worksheet.Cells[row, column].Formula = formula;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 取得不存在的报表代码
        /// </summary>
        /// <param name="listContainsTableName"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        public static string removeUnExistTableFormula(List<string> listContainsTableName, string formula)
        {
            // Replaces each cell reference into a form that Global.getListTableName lists but
            // listContainsTableName lacks with the literal 0. For example, with form T2 missing,
            // T2!$C$5+3 and 'T2'!C5+3 both become 0+3.
            List<string> listtab = Global.getListTableName();
            int n = 0;
            string refPattern = "(";
            #region 添加不完整的报表样式
            foreach (string strtabcode in listtab)
            {
                if (!listContainsTableName.Contains(strtabcode))
                {
                    n++;
                    // Each unfiled code is matched both bare (A!) and quoted ('A'!), as literal
                    // text.
                    refPattern += (refPattern.Length > 1 ? "|" : "") + Regex.Escape(strtabcode) + @"!|'" + Regex.Escape(strtabcode) + @"'!";
                }
            }
            // The reference part is an optional $, exactly one column character, an optional $ and
            // at least one digit. Only single-letter columns such as C5 or $C$5 are matched, and
            // matching is case-sensitive.
            refPattern += @")((\$)?.(\$)?[0-9]{1,})";
            #endregion
            // With no missing forms the alternation would be empty and the pattern would match any
            // character followed by digits, so no replacement is attempted.
            if (n > 0)
            {
                Match refMatch = Regex.Match(formula, refPattern);
                while (refMatch.Success)
                {
                    string tem = refMatch.Groups[0].Value;
                    // Only the matched reference is replaced, so a longer reference that starts
                    // with the same text keeps its own match. The loop repeats until no reference
                    // to an unfiled form remains.
                    formula = formula.Substring(0, refMatch.Index) + "0" + formula.Substring(refMatch.Index + tem.Length);
                    refMatch = Regex.Match(formula, refPattern);
                }
            }
            return formula;
        }
        /// <summary>
        /// 公式包含不存在的报表代码
        /// </summary>
        /// <param name="listContainsTableName"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        public static bool ContainsUnExistTableFormula(List<string> listContainsTableName, string formula)
        {
            // Builds the same pattern as removeUnExistTableFormula and reports whether any
            // reference to a missing form occurs, without changing the formula; returns false when
            // no form is missing.
            List<string> listtab = Global.getListTableName();
            int n = 0;
            string refPattern = "(";
            #region 添加不完整的报表样式
            foreach (string strtabcode in listtab)
            {
                if (!listContainsTableName.Contains(strtabcode))
                {
                    n++;
                    refPattern += (refPattern.Length > 1 ? "|" : "") + Regex.Escape(strtabcode) + @"!|'" + Regex.Escape(strtabcode) + @"'!";
                }
            }
            refPattern += @")((\$)?.(\$)?[0-9]{1,})";
            #endregion
            if (n > 0)
            {
                Match refMatch = Regex.Match(formula, refPattern);
                return refMatch.Success;
            }
            return false;
        }
    }
}
