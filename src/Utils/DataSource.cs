/*
 * Returns numeric values for a company and year. Incentive flags and rates come from cst_corp.
 * Other amounts come from the project and asset tables, from balance-sheet and income-statement
 * workbooks, and from a tax report workbook. Each per-year source is loaded once into the static
 * dicAll under its prefix plus the year, such as "lrb_2023", and later calls answer from that
 * cache. resetDataSource drops one key or the whole cache. The key holds no corp_id, so a year
 * loaded for one company is reused for any other until it is reset. Cached lookups that find no
 * matching entry return 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace MELTATIX.shuitongapp.Utils
{
    class DataSource
    {
        /// <summary>
        /// Maps a source prefix plus year to that source's item map. Values are boxed decimals for
        /// xmfs, List&lt;decimal&gt; for gdzc, zcfzb and lrb, and an open FpSpread stored under
        /// "swbb" for swbb.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> dicAll = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// type is the key prefix used by a loader: xmfs, gdzc, zcfzb, lrb or swbb. For example,
        /// resetDataSource("lrb", 2023) removes "lrb_2023", so the next lrb call for 2023 reads the
        /// file again.
        /// </summary>
        public static void resetDataSource(string type, int iyear)
        {
            // A null or empty type discards every cached year of every source at once.
            if (string.IsNullOrEmpty(type))
            {
                dicAll = new Dictionary<string, Dictionary<string, object>>();
                return;
            }

            string key = type + "_" + iyear;
            // A key that is not cached is ignored.
            if (dicAll.ContainsKey(key))
            {
                dicAll.Remove(key);
            }
        }

        /// <summary>
        /// 是否享受资格
        /// 1、小微企业，0：否，1：是
        /// 2、软件企业，看字段是否软件企业
        /// 3、高新技术企业，直接看字段
        /// </summary>
        /// <param name="corptype"></param>
        /// <returns></returns>
        public static int yhzc(string corp_id, int iyear, string corptype)
        {
            // corptype picks the flag. "xwqy" and "gxjs" return the stored 0/1 byte directly,
            // "rjqy" applies the year test below, and any other value returns 0. The company query
            // still runs first in every case, and a null corptype throws here.
            corptype = corptype.ToLower().Trim();
            DataTable dtcorp = DbHelper.LoadDataBySql(
                "select is_small_company, is_high_technology, is_software_corp, certificationtime, firstprofityear from cst_corp where id='" + (corp_id ?? "").Replace("'", "''") + "' and ifnull(dr,0)=0", null);
            // With no matching company row, Rows[0] throws. The unboxing casts below also need the
            // flag columns to hold byte values.
            DataRow drcorp = dtcorp.Rows[0];
            if ("xwqy".Equals(corptype))
            {
                return (byte)drcorp["is_small_company"];
            }
            else if ("rjqy".Equals(corptype))
            {
                int is_software_corp = (byte)drcorp["is_software_corp"];
                // A company not flagged as a software company returns 0 without reading its dates.
                if (is_software_corp == 1)
                {
                    // A null certificationtime makes DateTime.Parse throw. A null firstprofityear
                    // becomes an empty string and makes int.Parse throw.
                    string certificationtime = drcorp["certificationtime"] as string;
                    int firstprofityear = int.Parse(drcorp["firstprofityear"].ToString());
                    // Eligible only when neither the certification year nor firstprofityear is
                    // after iyear, and fewer than five years have passed since firstprofityear.
                    // Example with firstprofityear 2019: 2019 to 2023 return 1, and 2024 returns 0
                    // because 2024 - 2019 = 5.
                    if (DateTime.Parse(certificationtime).Year <= iyear
                        && firstprofityear <= iyear)
                    {
                        if (iyear - firstprofityear >= 5)
                        {
                            return 0; 
                        }
                        return 1;
                    }
                    else
                    {
                        return 0; // 认定日期不对或获利年度比年有问题
                    }
                }
                return 0;
            }
            else if ("gxjs".Equals(corptype))
            {
                return (byte)drcorp["is_high_technology"];
            }
            return 0;
        }

        /*
        一、软件
        (一)软件企业
            1.软件产品开发销售(营业)收入占企业收入总额比例不低于 60%
            2.研发费用占企业销售(营业)收入总额的比例不低于 6%；其中，企业近三个会计年度（实际经营期不满三年的按实际经营时间计算，下
             同）研究开发费用总额占销售(营业)收入总额的比例，
                可按以下条件确定：
                （1）最近一年销售(营业)收入小于 5000 万元（含）的企业，比例不低于 6%;
                （2）最近一年销售(营业)收入在 5000 万元至 2 亿元（含）的企业，比例不低于 4%；
                （3）最近一年销售(营业)收入在 2 亿元以上的企业，比例不低于 3%。
            3.软件人员占企业职工总数的比例不低于 40%。
        (二)新软件企业
            第1、2项要求同(一)，第3项要求是“软件人员占企业当年职工总数的比例不低于 30%”
        */
        public static decimal jmbl(string corp_id, int iyear, string corptype)
        {
            // Uses the same query and branches as yhzc but returns a rate. "xwqy" and "gxjs"
            // return the stored flag, "rjqy" returns a fraction that depends on the year, and
            // anything else returns 0.
            corptype = corptype.ToLower().Trim();
            DataTable dtcorp = DbHelper.LoadDataBySql(
                "select is_small_company, is_high_technology, is_software_corp, certificationtime, firstprofityear from cst_corp where id='" + (corp_id ?? "").Replace("'", "''") + "' and ifnull(dr,0)=0", null);
            DataRow drcorp = dtcorp.Rows[0];
            if ("xwqy".Equals(corptype))
            {
                return (byte)drcorp["is_small_company"];
            }
            else if ("rjqy".Equals(corptype))
            {
                int is_software_corp = (byte)drcorp["is_software_corp"];
                if (is_software_corp == 1)
                {
                    string certificationtime = drcorp["certificationtime"] as string;
                    // The certification date is parsed before the year test, so an unparsable date
                    // throws even when the years would fail.
                    DateTime certitime = DateTime.Parse(certificationtime);
                    int firstprofityear = int.Parse(drcorp["firstprofityear"].ToString());
                    if (certitime.Year <= iyear
                        && firstprofityear <= iyear)
                    {
                        // Years since firstprofityear pick the rate: 0 or 1 give 1, 2 to 4 give
                        // 0.5, and 5 or more give 0. Example with firstprofityear 2020: 2021
                        // returns 1, 2022 returns 0.5, and 2025 returns 0.
                        if (iyear - firstprofityear >= 2)
                        {
                            if (iyear - firstprofityear >= 5)
                            {
                                return 0;
                            }
                            return (decimal)0.5; // 软件
                        }
                        else
                        {
                            return 1; // 新软件
                        }
                    }
                    else
                    {
                        return 0; // 认定日期不对或获利年度比年有问题
                    }
                }
                return 0;
            }
            else if ("gxjs".Equals(corptype))
            {
                return (byte)drcorp["is_high_technology"];
            }
            return 0;
        }

        /// <summary>
        /// Returns the adjustedaccrual of project code xmbh for iYear. The first call of a year
        /// loads every project amount of corp_id for that year into the cache. A code absent from
        /// the loaded map returns 0.
        /// </summary>
        public static decimal xmfs(string xmbh, int iYear, string corp_id)
        {
            // Codes are looked up without regard to case.
            xmbh = xmbh.ToLower().Trim();
            // This key is the one that resetDataSource("xmfs", iYear) removes.
            string key = "xmfs_" + iYear;
            Dictionary<string, object> dicxmfs = null;
            if (!dicAll.ContainsKey(key))
            {
                dicxmfs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // The join keeps only amounts whose project_code also exists in cst_tax_project.
                // Rows whose dr is non-zero in either table are excluded.
                DataTable dtxmfs = DbHelper.LoadDataBySql(
                    "select a.adjustedaccrual, b.project_code " +
                    "from cst_project_amount a, cst_tax_project b where a.project_code = b.project_code and a.corp_id='" + (corp_id ?? "").Replace("'", "''") + "' and a.import_year=" + iYear + " and ifnull(a.dr,0)=0 and ifnull(b.dr,0)=0", null);
                foreach (DataRow dr in dtxmfs.Rows)
                {
                    // A duplicate project_code makes Add throw; the year is then left uncached and
                    // is queried again on the next call. A null adjustedaccrual counts as 0.
                    dicxmfs.Add(dr["project_code"] as string, dr["adjustedaccrual"] is DBNull ? 0m : decimal.Parse(dr["adjustedaccrual"].ToString()));
                }
                dicAll.Add(key, dicxmfs);
            }
            else
            {
                dicxmfs = dicAll[key];
            }
            if (dicxmfs.ContainsKey(xmbh))
            {
                // Values were stored as boxed decimals, so this unboxing cast matches them.
                return (decimal)dicxmfs[xmbh];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Asset ori_value, index 0 of the list that gdzc builds.
        /// </summary>
        public static decimal zcyz(string zclbbh, int iYear, string corp_id)
        {
            return gdzc(zclbbh, iYear, corp_id, 0);
        }

        /// <summary>
        /// Asset deprociation_expense, index 1 of the list that gdzc builds.
        /// </summary>
        public static decimal zcbnzj(string zclbbh, int iYear, string corp_id)
        {
            return gdzc(zclbbh, iYear, corp_id, 1);
        }

        /// <summary>
        /// Asset total_expense, index 2 of the list that gdzc builds.
        /// </summary>
        public static decimal zcljzj(string zclbbh, int iYear, string corp_id)
        {
            return gdzc(zclbbh, iYear, corp_id, 2);
        }

        /// <summary>
        /// itype indexes the three amounts stored per asset_number: 0 is ori_value, 1 is
        /// deprociation_expense and 2 is total_expense. For an asset that is found, any other itype
        /// makes the list indexer throw. Example: zcbnzj("A01", 2023, c) calls this with 1 and
        /// returns the deprociation_expense of A01.
        /// </summary>
        public static decimal gdzc(string zclbbh, int iYear, string corp_id, int itype)
        {
            // The map already ignores case, so lowercasing changes no match. Trim does drop
            // surrounding spaces from the requested number.
            zclbbh = zclbbh.ToLower().Trim();
            string key = "gdzc_" + iYear;
            Dictionary<string, object> dicgdzc = null;
            if (!dicAll.ContainsKey(key))
            {
                dicgdzc = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // 从数据库查询资产原值，计提折旧，累计折旧，填报入库，ho_ori_value ho_deprociation_expense ho_total_expense
                DataTable dtgdzc = DbHelper.LoadDataBySql(
                    "select a.ori_value, a.deprociation_expense, a.total_expense, b.asset_number " +
                    "from cst_asset_detail_accrual a, cst_asset_detail b where a.asset_id = b.id and a.corp_id='" + (corp_id ?? "").Replace("'", "''") + "' and a.import_year=" + iYear + " and ifnull(a.dr,0)=0 and ifnull(b.dr,0)=0", null);
                foreach (DataRow dr in dtgdzc.Rows)
                {
                    // Each amount is parsed from its string form. A null column becomes an empty
                    // string and makes decimal.Parse throw, and a repeated asset_number makes Add
                    // throw. Either case leaves the year uncached, so the next call queries again.
                    List<decimal> liall = new List<decimal>();
                    liall.Add(decimal.Parse(dr["ori_value"].ToString()));
                    liall.Add(decimal.Parse(dr["deprociation_expense"].ToString()));
                    liall.Add(decimal.Parse(dr["total_expense"].ToString()));
                    dicgdzc.Add(dr["asset_number"] as string, liall);
                }
                dicAll.Add(key, dicgdzc);
            }
            else
            {
                dicgdzc = dicAll[key];
            }
            if (dicgdzc.ContainsKey(zclbbh))
            {
                List<decimal> li = (List<decimal>)dicgdzc[zclbbh];
                return li[itype];
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 项目名称，余额类型 “年初余额” “期末余额”
        /// ,iyear 年度, corp_id 公司唯一标识
        /// </summary>
        /// <returns></returns>
        public static decimal zcfzb(string xmmc, string yelx, int iYear, string corp_id)
        {
            // On first use for the year, reads the balance-sheet workbook recorded for corp_id
            // into a map from item name to amounts. yelx "期末余额" returns the end balance and "年初余额"
            // the opening balance; any other yelx, or an unknown name, returns 0. xmmc is only
            // trimmed while stored names lose every space, so a name with inner spaces never
            // matches.
            xmmc = xmmc.Trim();
            string key = "zcfzb_" + iYear;
            Dictionary<string, object> dictmp = null;
            if (!dicAll.ContainsKey(key))
            {
                // A plain dictionary, so unlike in xmfs and gdzc the names match case-sensitively.
                dictmp = new Dictionary<string, object>();
                string balancesheetsfile = null;
                FpSpread fpspread = new FpSpread();
                DataTable dtmetadata = DbHelper.LoadDataBySql(
                    "select balancesheetsfile from cst_financetab where corp_id='" + (corp_id ?? "").Replace("'", "''") + "' and import_year=" + iYear + " and ifnull(dr,0)=0", null);
                // With no cst_financetab row or an empty file name, an empty map is still cached
                // below. Every call for this year then returns 0 until the key is reset.
                if (dtmetadata != null && dtmetadata.Rows.Count > 0)
                {
                    balancesheetsfile = dtmetadata.Rows[0]["balancesheetsfile"] as string;
                    if (!string.IsNullOrEmpty(balancesheetsfile))
                    {
                        // The stored file name is resolved against the application directory, and
                        // Path.Combine returns it unchanged when it is already rooted.
                        fpspread.OpenExcel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, balancesheetsfile));
                        foreach (SheetView sheetview in fpspread.Sheets)
                        {
                            // The sheet is found by the title in cell A1 with spaces removed, not
                            // by sheet name. An empty A1 reads as "".
                            string sheetname = Convert.ToString(sheetview.Cells[0,0].Value);
                            sheetname = sheetname.Replace(" ", "");
                            if (sheetname.Equals("资产负债表"))
                            {
                                // Zero-based rows 6 to 39, which are sheet rows 7 to 40, hold the
                                // items. Each row carries two items side by side: a left one in
                                // columns A, C and D, and a right one in E, G and H.
                                for (int irow=6; irow<40; irow++)
                                {
                                    string xmmc1 = sheetview.Cells[irow, 0].Text;
                                    xmmc1 = xmmc1.Trim().Replace(" ", "");
                                    if (false == string.IsNullOrEmpty(xmmc1))
                                    {
                                        // Column C is stored first as the end balance and column D
                                        // second as the opening balance, matching the indexes read
                                        // at the end.
                                        string mexpectedendvalue = sheetview.Cells[irow, 2].Text;
                                        decimal expectedendvalue = 0;
                                        // Thousands separators and spaces are stripped before
                                        // parsing, so "1,234.50" becomes 1234.50. Text that still
                                        // fails to parse is swallowed and leaves the value at 0.
                                        mexpectedendvalue = mexpectedendvalue.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mexpectedendvalue))
                                            {
                                                expectedendvalue = 0;
                                            }
                                            else
                                            {
                                                expectedendvalue = decimal.Parse(mexpectedendvalue);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        string mbeginningbanlance = sheetview.Cells[irow, 3].Text;
                                        decimal beginningbanlance = 0;
                                        mbeginningbanlance = mbeginningbanlance.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mbeginningbanlance))
                                            {
                                                beginningbanlance = 0;
                                            }
                                            else
                                            {
                                                beginningbanlance = decimal.Parse(mbeginningbanlance);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        List<decimal> liall = new List<decimal>();
                                        liall.Add(expectedendvalue);
                                        liall.Add(beginningbanlance);
                                        // An item name seen twice in the sheet makes Add throw,
                                        // which leaves this year uncached, so the next call reads
                                        // the file again.
                                        dictmp.Add(xmmc1, liall);
                                    }
                                    // The second item of the same row comes from columns E, G and
                                    // H with the same parsing rules.
                                    xmmc1 = sheetview.Cells[irow, 4].Text;
                                    xmmc1 = xmmc1.Trim().Replace(" ", "");
                                    if (false == string.IsNullOrEmpty(xmmc1))
                                    {
                                        string mexpectedendvalue = sheetview.Cells[irow, 6].Text;
                                        decimal expectedendvalue = 0;
                                        mexpectedendvalue = mexpectedendvalue.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mexpectedendvalue))
                                            {
                                                expectedendvalue = 0;
                                            }
                                            else
                                            {
                                                expectedendvalue = decimal.Parse(mexpectedendvalue);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        string mbeginningbanlance = sheetview.Cells[irow, 7].Text;
                                        decimal beginningbanlance = 0;
                                        mbeginningbanlance = mbeginningbanlance.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mbeginningbanlance))
                                            {
                                                beginningbanlance = 0;
                                            }
                                            else
                                            {
                                                beginningbanlance = decimal.Parse(mbeginningbanlance);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        List<decimal> liall = new List<decimal>();
                                        liall.Add(expectedendvalue);
                                        liall.Add(beginningbanlance);
                                        dictmp.Add(xmmc1, liall);
                                    }
                                }
                                // Only the first sheet whose A1 title matches is read.
                                break;
                            }
                        }
                    }
                }
                // The workbook is needed only while the map is built, so it is disposed before the
                // map is cached.
                fpspread.Dispose();
                dicAll.Add(key, dictmp);
            }
            else
            {
                dictmp = dicAll[key];
            }
            if(dictmp.ContainsKey(xmmc))
            {
                List<decimal> li = (List<decimal>)dictmp[xmmc];
                if ("期末余额".Equals(yelx))
                {
                    return li[0];
                }
                else if ("年初余额".Equals(yelx))
                {
                    return li[1];
                }
            }
            return 0;
        }

        /// <summary>
        /// Loads the income statement the same way as zcfzb. It uses the sheet titled "利润表" in A1
        /// and zero-based rows 5 to 36, which are sheet rows 6 to 37. Each row holds one item, with
        /// its name in column A and its amounts in C and D.
        /// </summary>
        public static decimal lrb(string xmmc, string yelx, int iYear, string corp_id)
        {
            xmmc = xmmc.Trim();
            string key = "lrb_" + iYear;
            Dictionary<string, object> dictmp = null;
            if (!dicAll.ContainsKey(key))
            {
                dictmp = new Dictionary<string, object>();
                string incomestatementfile = null;
                FpSpread fpspread = new FpSpread();
                DataTable dtmetadata = DbHelper.LoadDataBySql(
                    "select incomestatementfile from cst_financetab where corp_id='" + (corp_id ?? "").Replace("'", "''") + "' and import_year=" + iYear + " and ifnull(dr,0)=0", null);
                if (dtmetadata != null && dtmetadata.Rows.Count > 0)
                {
                    incomestatementfile = dtmetadata.Rows[0]["incomestatementfile"] as string;
                    if (!string.IsNullOrEmpty(incomestatementfile))
                    {
                        fpspread.OpenExcel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, incomestatementfile));
                        foreach (SheetView sheetview in fpspread.Sheets)
                        {
                            string sheetname = Convert.ToString(sheetview.Cells[0, 0].Value);
                            sheetname = sheetname.Replace(" ", "");
                            if (sheetname.Equals("利润表"))
                            {
                                for (int irow = 5; irow < 37; irow++)
                                {
                                    string xmmc1 = sheetview.Cells[irow, 0].Text;
                                    xmmc1 = xmmc1.Trim().Replace(" ", "");
                                    if (false == string.IsNullOrEmpty(xmmc1))
                                    {
                                        // Column C becomes li[0] and column D li[1]. Empty cells
                                        // and unparsable text give 0, as in zcfzb.
                                        string mexpectedendvalue = sheetview.Cells[irow, 2].Text;
                                        decimal expectedendvalue = 0;
                                        mexpectedendvalue = mexpectedendvalue.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mexpectedendvalue))
                                            {
                                                expectedendvalue = 0;
                                            }
                                            else
                                            {
                                                expectedendvalue = decimal.Parse(mexpectedendvalue);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        string mbeginningbanlance = sheetview.Cells[irow, 3].Text;
                                        decimal beginningbanlance = 0;
                                        mbeginningbanlance = mbeginningbanlance.Replace(",", "").Replace(" ", "");
                                        try
                                        {
                                            if (string.IsNullOrEmpty(mbeginningbanlance))
                                            {
                                                beginningbanlance = 0;
                                            }
                                            else
                                            {
                                                beginningbanlance = decimal.Parse(mbeginningbanlance);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        List<decimal> liall = new List<decimal>();
                                        liall.Add(expectedendvalue);
                                        liall.Add(beginningbanlance);
                                        dictmp.Add(xmmc1, liall);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                fpspread.Dispose();
                dicAll.Add(key, dictmp);
            }
            else
            {
                dictmp = dicAll[key];
            }
            if (dictmp.ContainsKey(xmmc))
            {
                List<decimal> li = (List<decimal>)dictmp[xmmc];
                // Column C answers "本年累计金额" and "本期金额", and column D answers "本季金额" and "上期金额";
                // any other yelx returns 0.
                if ("本年累计金额".Equals(yelx) || "本期金额".Equals(yelx))
                {
                    return li[0];
                }
                else if ("本季金额".Equals(yelx) || "上期金额".Equals(yelx))
                {
                    return li[1];
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the number at cell address pos, such as "C12", in the first tax report sheet
        /// whose name starts with reportcode. Unlike the other sources, the opened workbook itself
        /// is cached and reused by every later call for the year. When no file is recorded, an
        /// empty map is cached instead.
        /// </summary>
        public static decimal swbb(string reportcode, string pos, int iYear, string corp_id)
        {
            string key = "swbb_" + iYear;
            Dictionary<string, object> dictmp = null;
            if (!dicAll.ContainsKey(key))
            {
                dictmp = new Dictionary<string, object>();
                DataTable dtmetadata = DbHelper.LoadDataBySql(
                    "select taxtabfile from cst_taxtab where corp_id='" + (corp_id ?? "").Replace("'", "''") + "' and import_year=" + iYear + " and ifnull(dr,0)=0", null);
                if (dtmetadata != null && dtmetadata.Rows.Count > 0)
                {
                    string taxtabfile = dtmetadata.Rows[0]["taxtabfile"] as string;
                    if (!string.IsNullOrEmpty(taxtabfile))
                    {
                        FpSpread fpspread = new FpSpread();
                        fpspread.OpenExcel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, taxtabfile));
                        // The workbook stays open in the cache rather than being disposed, so
                        // later calls read cells without reopening the file.
                        dictmp.Add("swbb", fpspread);
                    }
                }
                dicAll.Add(key, dictmp);
            }
            else
            {
                dictmp = dicAll[key];
            }
            // No "swbb" entry means no file was recorded for this year, which gives 0.
            if(dictmp.ContainsKey("swbb"))
            {
                FpSpread fpswbb = (FpSpread)dictmp["swbb"];
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                int iindex = 0;
                // Scans pos from the end for the last character whose ASCII code is 65 or above, a
                // letter, and everything after it is the 1-based row number. Example "C12": '2'
                // and '1' are below 65, while 'C' is 67 at index 0, so iindex is 1, iRow is 12 - 1
                // = 11 and iCol is 67 - 65 = 2.
                for (int i=pos.Length-1;i>=0;i--)
                {
                    string st1 = pos.Substring(i, 1);
                    int inum = asciiEncoding.GetBytes(st1)[0];
                    if (inum >= 65)
                    {
                        iindex = i + 1;
                        break;
                    }
                }
                int iRow = int.Parse(pos.Substring(iindex).Trim()) - 1;
                // The column comes from the first character only, so the reachable columns are A
                // to Z, 0 to 25. ToUpper lets a lowercase letter such as "c12" work too.
                int iCol = asciiEncoding.GetBytes(pos.ToUpper().Substring(0,1))[0] - 65;
                foreach (SheetView sheetview in fpswbb.Sheets)
                {
                    // A null reportcode becomes "", which every sheet name starts with, so the
                    // first sheet is used.
                    if (sheetview.SheetName.StartsWith(reportcode ?? ""))
                    {
                        // Commas and surrounding spaces are removed before parsing. An empty or
                        // unparsable cell stops the search and returns 0 without trying later
                        // matching sheets.
                        string sttext = sheetview.Cells[iRow, iCol].Text.Replace(",", "").Trim();
                        if (string.IsNullOrEmpty(sttext))
                        {
                            break;
                        }
                        try
                        {
                            return decimal.Parse(sttext);
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            return 0;
        }
    }
}
