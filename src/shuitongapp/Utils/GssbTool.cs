/*
 * Fills the annual enterprise income tax return in an external filing client, using a locally
 * stored, password-protected workbook as the source. startFillReport checks the credentials and
 * runs autoLoginBjgs on a background delegate. That run logs in through Invoker2, finds a period
 * whose report tree has nodes, loads the workbook with initFpSpread, then fills the cover page,
 * the form-selection page and each listed report in taxorder. Cell mappings come from a server
 * query cached in fieldData; values pass through setSpecialCells or setMulCells before
 * FillGsRptCell writes them. The shared fields threadstatus and isnodeopen link the worker,
 * UI-thread pause and stop calls, and short-lived watchers that close client prompts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.Utils;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.ValueObject;
using MELTATIX.shuitongapp.InvokeCPP;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace shuitongapp.Utils
{
    /// <summary>
    /// Holds the state of one filling run for a single UserControlFastTax, whose Corp_ID, IYear and
    /// User_ID feed the database and server queries and whose Invoke is used to reach the UI
    /// thread.
    /// </summary>
    class GssbTool
    {
        public UserControlFastTax control { get; set; }
        /// <summary>
        /// Run state shared across threads: 0 means run, 1 means paused and 2 means stop.
        /// ProcessPauseAndStopMSG spins while it is 1. It starts at 1, but autoLoginBjgs sets it to
        /// 0 before any work. stop, goon and quit set it to 1, 0 and 2.
        /// </summary>
        public int threadstatus = 1; 

        private string corpName;
        private string account;
        private string passWord;
         
        /// <summary>
        /// Client cells of the form-selection page, kept parallel to reportcodes; both arrays hold
        /// 54 entries. FaxSBBreport marks sbbb[i] as filed when reportcodes[i] is one of the
        /// company's tables. For example, index 0 pairs r40c1 with A000000 and index 2 pairs r1c1
        /// with A101010.
        /// </summary>
        private String[] sbbb = { "r40c1", "r41c1", "r1c1", "r2c1", "r3c1", "r4c1", "r5c1", "r6c1", "r7c1", "r8c1", "r9c1", "r10c1", "r11c1", "r12c1", "r13c1", "r14c1", "r15c1", "r16c1", "r17c1", "r18c1", "r19c1", "r20c1", "r21c1", "r22c1", "r23c1", "r24c1", "r25c1", "r26c1", "r27c1", "r28c1", "r29c1", "r30c1", "r31c1", "r32c1", "r33c1", "r34c1", "r35c1", "r36c1", "r37c1", "r38c1", "r39c1", "r42c1", "r43c1", "r44c1", "r45c1", "r45c01", "r45c02", "r45c03", "r45c04", "r45c05", "r45c06", "r46c1", "r47c1", "r48c1" };
        /// <summary>
        /// Numbered table codes first, then plain table names. FaxSBBreport keys rows whose
        /// tab_code contains "A2" by tab_name so they can match these name entries.
        /// </summary>
        private string[] reportcodes = { "A000000", "A100000", "A101010", "A101020", "A102010", "A102020", "A103000", "A104000", "A105000", "A105010", "A105020", "A105030", "A105040", "A105050", "A105060", "A105070", "A105080", "A105081", "A105090", "A105091", "A105100", "A105110", "A105120", "A106000", "A107010", "A107011", "A107012", "A107013", "A107014", "A107020", "A107030", "A107040", "A107041", "A107042", "A107050", "A108000", "A108010", "A108020", "A108030", "A109000", "A109010", "受控外国企业信息报告表", "非货币性资产投资递延纳税调整明细表", "居民企业资产（股权）划转特殊性税务处理申报表", "企业重组所得税特殊性税务处理报告表", "企业重组所得税特殊性税务处理报告表(法律改变形式)", "企业重组所得税特殊性税务处理报告表(债务重组)", "企业重组所得税特殊性税务处理报告表(股权收购)", "企业重组所得税特殊性税务处理报告表(资产收购)", "企业重组所得税特殊性税务处理报告表(企业合并)", "企业重组所得税特殊性税务处理报告表(企业分立)", "汇总纳税企业分支机构已备案优惠事项清单", "研发支出辅助账汇总表", "研发项目可加计扣除研究开发费用情况归集表" };
      
        /// <summary>
        /// Filing period as the year followed by a two-digit month. init resets it to month 04 of
        /// the current year, and QuickDeclareTax overwrites it while searching months. Every tree,
        /// status and open call passes it to the client.
        /// </summary>
        private string Period = "201703";
        /// <summary>
        /// Four-digit year text set by init. It is sent to the server by getFieldMapping and
        /// embedded in the new-period prompt text in AutoLoginBjgs.
        /// </summary>
        private string year = "2017";
        /// <summary>
        /// When true, reports whose client status is already 填写完毕 are skipped; when false they are
        /// opened and written again.
        /// </summary>
        public bool isbulu = true;


        /// <summary>
        /// Name and code of the report being filled. Each fill method sets them before it writes,
        /// and logHistory reads them, so a history row records whichever report was set last.
        /// </summary>
        public string hreportname = "";
        public string hreportcode = "";
        /// <summary>
        /// Built by init from ywindows; closeAlert only acts for window names present here.
        /// </summary>
        private Dictionary<string, string> ywindowDic = new Dictionary<string, string>();
        private string[] ywindows = {
		"企业所得税年度纳税申报表填报表单",
	    "企业基础信息表",
	    "捐赠支出纳税调整明细表",
	    "符合条件的居民企业之间的股息、红利等权益性投资收益优惠明细表",
	    "固定资产加速折旧、扣除明细表",
	    "综合利用资源生产产品取得的收入优惠明细表",
	    "高新技术企业优惠情况及明细表",
	    "研发支出辅助账汇总表"
    };

        /// <summary>
        /// init runs here, so each instance adds the ywindows names to ywindowDic exactly once; a
        /// second init on the same instance would hit Dictionary.Add with keys already present.
        /// </summary>
        public GssbTool(UserControlFastTax controler)
        {
            this.control = controler;
            init();
        }
        public void init()
        {
            for (int i = 0; i < ywindows.Length; i++)
            {
                ywindowDic.Add(ywindows[i], ywindows[i]);
            }
            // Invoker2.initDll runs from the constructor, before any other Invoker2 call made by
            // this class.
            Invoker2.initDll();
            string year = DateTime.Now.ToString("yyyy");
            this.year = year;
            // Period starts at month 04 of the current year; QuickDeclareTax replaces it before
            // the first tree read.
            this.Period = year + "04";
        }
        /// <summary>
        /// Entry point. It stores the credentials and the tbts text recorded in history rows, then
        /// runs the whole fill asynchronously so the caller returns at once. mtbts is saved before
        /// validation, so it is set even when the run is refused.
        /// </summary>
        public void startFillReport(bool isbl, string corpname, string accout1, string password, string mtbts)
        {
            tbts = mtbts;
            corpName = corpname;
            account = accout1;
            passWord = password;
            // A null, empty or whitespace-only name, account or password refuses the run;
            // stopThread is called so the control shows the stopped state.
            if (corpName == null || corpName.Trim().Equals("") ||
             account == null || account.Trim().Equals("") ||
              password == null || password.Trim().Equals(""))
            {
                ShowMessageBox("公司名称,纳税人识别号,密码不能为空!");
                stopThread();
                return;
            }
            isbulu = isbl;


            // BeginInvoke on this delegate runs autoLoginBjgs on a thread-pool thread, with no
            // completion callback.
            MethodInvoker autoLoginRun = new MethodInvoker(() =>
            {

                autoLoginBjgs();
            });
            autoLoginRun.BeginInvoke(null, null);
        }

        public delegate bool MyAutoLoginBjgsDelegate(SuperVO supervo, bool isBatchDeclare);

        #region 属性
 

        /// <summary>
        /// Field-mapping rows from the server, fetched once per run by getFieldMapping and cleared
        /// by autoLoginBjgs so each new run queries again.
        /// </summary>
        private Newtonsoft.Json.Linq.JArray fieldData;

        public bool IsBsGoPause = false;
        public bool IsBsGoStop = false;
        /// <summary>
        /// Set to RUNNING at run start and to PAUSED when ProcessPauseAndStopMSG sees a pause.
        /// </summary>
        public AutoBsRunStatusEnum BsRunStatus = AutoBsRunStatusEnum.RUNNING;

        #endregion

        /// <summary>
        /// 自动报税
        /// </summary>
        public void autoLoginBjgs()
        {
            // Resets per-run state before QuickDeclareTax: the mapping cache, threadstatus 0
            // (running) and the pause and stop flags.
            fieldData = null;
            threadstatus = 0;
            IsBsGoPause = false;
            IsBsGoStop = false;
            BsRunStatus = AutoBsRunStatusEnum.RUNNING;
            QuickDeclareTax(false);
        }
        /// <summary>
        /// Set true by InvokeOpenReport and cleared by the prompt watchers once a save,
        /// temporary-save or upload prompt is closed. The fill methods return early when it is
        /// false after opening a report, and FillGsRptCell writes nothing while it is false.
        /// </summary>
        private bool isnodeopen = false;//是否有报表打开
        /// <summary>
        /// 一键申报
        /// </summary>
        /// <param name="isZeroDeclare"></param>
        private void QuickDeclareTax(bool isZeroDeclare)
        {
            // AutoLoginBjgs shows its own message and stops the run on failure, so a false result
            // just ends the run here.
            bool loginflag = AutoLoginBjgs();
            isnodeopen = false;
            if (loginflag == false)
            {
                return;
            }

            List<string> treenode = null;
            // Month search. Starting from the current month and counting down to 1, Period is
            // built with a zero-padded month: month 4 gives year + "04" and month 11 gives year +
            // "11". The tree is then read, and the first period whose tree has more than two nodes
            // is kept. Each getTreeNode call itself polls the client until it reports status 0.
            string month = DateTime.Now.ToString("MM");
            int currentmonth = int.Parse(month);
            for (int m = currentmonth; m > 0; m--)
            {
                if (m < 10)
                {
                    Period = year + "0" + m;
                }
                else
                {
                    Period = year + m;
                }
                treenode = getTreeNode();
                if (treenode != null && treenode.Count > 2)
                {
                    break;
                }
            }

            // A tree with fewer than two nodes after the search is treated as a failed login or
            // network problem, and the run stops.
            if (treenode == null || treenode.Count < 2)
            {
                ShowMessageBox("登录失败或网络异常,请重新登录!");
                stopThread();
                return;
            }
            // Pause and stop checkpoint. A stop here ends the run before any workbook is loaded.
            if (ProcessPauseAndStopMSG() == 1)
            {
                return;
            }
            string fminfo = "";
            string sbbinfo = "";
            // Picks the cover node and the form-selection node. The scan stops at the form node,
            // so only a cover node listed before it is found. A missing node leaves its string
            // empty; the fill method that receives it then fails to parse and returns false from
            // its catch.
            for (int i = 0; i < treenode.Count; i++)
            {
                if (treenode[i].Contains("企业所得税年度纳税申报表填报表单"))
                {
                    sbbinfo = treenode[i];
                    break;
                }
                else if (treenode[i].Contains("封面"))
                {
                    fminfo = treenode[i];
                }
            }
            // The workbook must be loaded before any filling. initFpSpread has already shown a
            // message or stopped the run when it returns null.
            FarPoint.Win.Spread.FpSpread spread = initFpSpread();
            if (spread == null)
            {
                return;
            }
            // Order matters: cover, then form selection, then a fresh tree read, then every other
            // report. The tree is read again so FaxtTaxReorpt works from the nodes as they stand
            // after the first two pages were submitted.
            faxFengMianReport(fminfo, spread);
            FaxSBBreport(sbbinfo);
            treenode = getTreeNode();
            if (ProcessPauseAndStopMSG() == 1)
            {
                return;
            }
            FaxtTaxReorpt(treenode, spread);
        }
        /// <summary>
        /// Fills the cover page. Six workbook cells in cellkeys are read and written by position to
        /// the client cells in fromcellstr. The last key, r33c5, is split across three client
        /// cells, which is why fromcellstr has eight entries for six keys. Returns false if the
        /// node or sheet is missing or anything throws, and true otherwise, including when the page
        /// is skipped.
        /// </summary>
        public bool faxFengMianReport(string node, FarPoint.Win.Spread.FpSpread spread)
        {
            string[] fromcellstr = { "r0c9", "r0c10", "r0c12", "r0c13", "r0c14", "r0c19", "r0c20", "r0c21" };
            string[] cellkeys = { "r26c0", "r26c3", "r30c1", "r30c4", "r32c3", "r33c5" };
            MethodInvoker hanldeFmTipDelgate = null;
            try
            {
                // Node strings collapse "||" to "|" before splitting. Field 1 is the report name
                // and field 2 the numeric tree index passed to the client.
                string nodestr = node.Replace("||", "|");
                string[] valuelist = nodestr.Split('|');
                // QueryReportStatus clicks the node and returns its status text. A finished report
                // is skipped when isbulu is set, and any status other than 未填写, 填写中 or 填写完毕 is
                // skipped too; both cases return true.
                string status = QueryReportStatus(Period, int.Parse(valuelist[2]));
                if (status == "填写完毕" && isbulu)
                {
                    return true;
                }
                if (!status.Equals("未填写") && !status.Equals("填写中") && !status.Equals("填写完毕"))
                {
                    return true;
                }

                string reportName = valuelist[1];
                // Fixed code recorded in history rows for the cover page.
                string ReportCode = "AAAAAAA";
                hreportname = reportName;
                hreportcode = ReportCode;

                int currentyear = int.Parse(year);


                string corpId = control.Corp_ID;

                FarPoint.Win.Spread.SheetView sheet = GetSheetBySheetName(spread, reportName);
                if (sheet == null)
                {
                    return false;
                }

                // InvokeOpenReport sets isnodeopen to true and starts a watcher that clears it if
                // the client refuses out-of-order filling. A false value here means the report did
                // not open.
                this.InvokeOpenReport(Period, int.Parse(valuelist[2]));
                if (isnodeopen == false)
                {
                    return true;
                }
                string content = "";
                for (int i = 0; i < cellkeys.Length; i++)
                {
                    string item = cellkeys[i].ToString();
                    // Splitting "r26c3" on R, r, C and c gives ["", "26", "3"]. Exactly three
                    // parts with an empty first part mark a valid row/column key; any other key is
                    // skipped.
                    string[] subspics = item.Split('R', 'r', 'C', 'c');
                    if (subspics.Length == 3 && subspics[0] == "")
                    {
                        // If GetText throws, the exception is ignored and content keeps the value
                        // it had before this key.
                        try
                        {
                            content = sheet.GetText(int.Parse(subspics[1]), int.Parse(subspics[2]));
                        }
                        catch (Exception ex)
                        {

                        }
                        // Keys other than r33c5 map one-to-one by index: r26c0 goes to r0c9, r26c3
                        // to r0c10, r30c1 to r0c12, and so on.
                        if (item != "r33c5")
                        {
                            FillGsRptCell(fromcellstr[i].ToString(), content);
                        }
                        else
                        {
                            string V1 = "";
                            string V2 = "";
                            string V3 = "";
                            // The r33c5 text is cut to eight characters and split 4-2-2:
                            // "12345678" becomes "1234", "56" and "78" for r0c19, r0c20 and r0c21.
                            // Shorter or empty text writes three empty strings.
                            if (content != null && content != "" && content.Length >= 8)
                            {
                                content = content.Substring(0, 8);
                                V1 = content.Substring(0, 4);
                                V2 = content.Substring(4, 2);
                                V3 = content.Substring(6, 2);
                            }

                            FillGsRptCell(fromcellstr[i], V1);
                            FillGsRptCell(fromcellstr[i + 1], V2);
                            FillGsRptCell(fromcellstr[i + 2], V3);
                        }
                    }
                }
 
                // The watcher polls 20 times at 100 ms on a thread-pool thread. It closes save,
                // save-confirmation, failed-check and upload prompts. A save logs status 0 and a
                // temporary save status 1. The upload prompt logs completion, sets threadstatus to
                // 2 and shows the final message and stops the run on the UI thread. Any of the
                // save, temporary-save or upload prompts marks the report closed.
                if (hanldeFmTipDelgate == null)
                { 
                    hanldeFmTipDelgate = new MethodInvoker(() =>
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            Thread.Sleep(100);

                            bool found = Invoker2.closeIfWindowExists("提示", "保存成功!", 1); 
                            Invoker2.closeIfWindowExistsBySearch("系统提示", " 您当前的报表是否需要保存？", 1); 
                            bool found3 = Invoker2.closeIfWindowExists("系统提示", "您当前的报表未通过校验，是否需要暂存？", 1);
                            bool found4 = Invoker2.closeIfWindowExistsBySearch("系统提示", "该税种已经填写完毕，是否需要上传？", 2);
                            if (found || found3 || found4)
                            {
                                isnodeopen = false;
                            }
                            if (found)
                            {
                                logHistory("", 0);
                            }
                            else if (found3)
                            {
                                logHistory("", 1);
                            }
                            if (found4)
                            { 
                                logHistory("报表已填写完成,请检查核对!", 0);
                                isnodeopen = false;
                                threadstatus = 2;
                                this.control.Invoke(new MethodInvoker(() =>
                                {
                                    ShowMessageBox("填报完毕，请您登陆到税务系统核对所有申报表数据无误后再手动上报。 "); 
                                    stopThread();
                                }));
                                break;
                            }
                        }
                    });
                }
                // The watcher starts after btnOpt(2, false) and activeWin and before btnOpt(1,
                // false), so its polling runs while that last call is in progress.
                Invoker2.btnOpt(2, false);
                Invoker2.activeWin();
                hanldeFmTipDelgate.BeginInvoke(null, null);
                Invoker2.btnOpt(1, false);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills the form-selection page. Each cell in sbbb gets "(1:Y)填报" when the matching
        /// reportcodes entry is one of the company's imported tables, and "(0:N)不填报" otherwise.
        /// Returns false when no tables are found or on any exception, and true otherwise,
        /// including skipped cases.
        /// </summary>
        public bool FaxSBBreport(string tbbd)
        { 
            MethodInvoker hanldeFmTipDelgate = null;
            try
            {
                string nodestr = tbbd.Replace("||", "|");
                string[] valuelist = nodestr.Split('|');
                string status = QueryReportStatus(Period, int.Parse(valuelist[2]));
                if (status == "填写完毕" && isbulu)
                {
                    return true;
                }
                if (!status.Equals("未填写") && !status.Equals("填写中") && !status.Equals("填写完毕"))
                {
                    return true;
                }

                string reportName = valuelist[1];
                string ReportCode = "A000000";
                hreportname = reportName;
                hreportcode = ReportCode;

                // Tables are looked up for the calendar year before the current one, while
                // initFpSpread and FaxtTaxReorpt use control.IYear.
                int currentyear = int.Parse(year) - 1;

                string corpId = control.Corp_ID;

                // Only rows whose dr is null or 0 are read, sorted by taxorder.
                System.Data.DataTable dt = DbHelper.LoadDataBySql("select tab_code , taxorder , tab_name From cst_taxtab where  ifnull(dr,0)=0  and import_year =@import_year and corp_id=@corp_id order by taxorder asc", new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@import_year", currentyear.ToString()), new System.Data.SQLite.SQLiteParameter("@corp_id", corpId) });
                int count = dt.Rows.Count;
                if (count == 0)
                {
                    return false;
                }
                this.InvokeOpenReport(Period, int.Parse(valuelist[2]));
                if (isnodeopen == false)
                {
                    return true;
                }
                // For a page not yet filled, closeAlert closes this window's alert after a
                // one-second wait on the UI thread, provided the report is still open.
                if (status.Equals("未填写"))
                {
                    closeAlert("企业所得税年度纳税申报表填报表单");
                }
                // Keys are tab_code, or tab_name when the code contains "A2". Dictionary.Add
                // throws on a repeated key; the catch then ends the method with false.
                Dictionary<string, string> reportdic = new Dictionary<string, string>();
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    string tabCode = row["tab_code"].ToString();
                    if (tabCode.Contains("A2"))
                    {
                        tabCode = row["tab_name"].ToString();
                        reportdic.Add(tabCode, tabCode);
                    }
                    else
                    {
                        reportdic.Add(tabCode, tabCode);
                    }
                }
                string value = "";
                // Example: if the company's tables include A105070 (index 15), then sbbb[15],
                // which is r14c1, receives "(1:Y)填报".
                for (int i = 0; i < sbbb.Length; i++)
                {
                    value = "(0:N)不填报";
                    if (i < reportcodes.Length && reportdic.ContainsKey(reportcodes[i]))
                    {
                        value = "(1:Y)填报";
                    }
                    FillGsRptCell(sbbb[i], value);
                }

                // Same prompt watcher as the cover page, minus the save-confirmation prompt. Here
                // the upload prompt is only acted on when neither a save nor a temporary-save
                // prompt was found in the same pass.
                if (hanldeFmTipDelgate == null)
                {
                    hanldeFmTipDelgate = new MethodInvoker(() =>
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            Thread.Sleep(100);

                            bool found = Invoker2.closeIfWindowExists("提示", "保存成功!", 1); 
                            bool found3 = Invoker2.closeIfWindowExists("系统提示", "您当前的报表未通过校验，是否需要暂存？", 1);
                            bool found4 = Invoker2.closeIfWindowExistsBySearch("系统提示", "该税种已经填写完毕，是否需要上传？", 2);
                            if (found || found3 || found4)
                            {
                                isnodeopen = false;
                            }
                            if (found)
                            {
                                logHistory("", 0);
                            }
                            else if (found3)
                            {
                                logHistory("", 1);
                            }
                            else if (found4)
                            {
                                logHistory("报表已填写完成,请检查核对!", 0);
                                isnodeopen = false;
                                threadstatus = 2;
                                this.control.Invoke(new MethodInvoker(() =>
                                {
                                    ShowMessageBox("填报完毕，请您登陆到税务系统核对所有申报表数据无误后再手动上报。 "); 
                                    stopThread();
                                }));
                                break;
                            }
                        }
                    });
                }

                Invoker2.btnOpt(2, false);
                Invoker2.activeWin();
                hanldeFmTipDelgate.BeginInvoke(null, null);
                Invoker2.btnOpt(1, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills every remaining report. It maps table names to codes from the database, then walks
        /// the tree nodes after the annual-return heading for control.IYear, keyed by name or by
        /// the code before a "-". This also builds fieldnodes, the JSON array of codes sent for
        /// mappings. Reports are filled in taxorder by fillReort, with pause and stop checks around
        /// each. Any exception stops the run and logs status 99.
        /// </summary>
        public void FaxtTaxReorpt(List<string> treenode, FarPoint.Win.Spread.FpSpread spread)
        {
            try
            { 
            string corpId = control.Corp_ID;
            System.Data.DataTable dt = DbHelper.LoadDataBySql("select taxtabfile,tab_code ,tab_name from cst_taxtab where corp_id =@corp_id and import_year =@import_year    and ifnull(dr,0)=0 order by taxorder asc", new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@corp_id", corpId), new System.Data.SQLite.SQLiteParameter("@import_year", control.IYear.ToString()) });
            foreach (System.Data.DataRow row in dt.Rows)
            {
                string tabCode = row["tab_code"].ToString();
                string tabName = row["tab_name"].ToString();
                // tablecodetb persists across calls; a name already present keeps its first code.
                if (tablecodetb.Contains(tabName) == false)
                {
                    tablecodetb.Add(tabName, tabCode);
                }
            }
            // Fewer than three tree nodes means nothing to fill beyond the first pages, so the
            // method returns without the completion message.
            if (treenode.Count < 3)
            {
                return;
            }
            Hashtable hashtreenode = new Hashtable();
            fieldnodes = "[";
            bool found = false;
            for (int i = 0; i < treenode.Count; i++)
            {
                // The first node containing both the IYear text and the annual-return heading
                // marks the start. Later nodes are collected until one whose first field is not
                // "0".
                if (treenode[i].Contains(control.IYear.ToString()) && found == false && treenode[i].Contains("企业所得税年度纳税申报"))
                {
                    found = true;
                    continue;
                }
                else if (found == true)
                {
                    string nodestr = treenode[i].Replace("||", "|");
                    String[] valuelist = nodestr.Split('|');
                    if (valuelist[0] != "0")
                    {
                        break;
                    }
                    // A node is kept when its name contains "-" or is a known table name. The
                    // Hashtable indexer returns null for a missing key, so unknown names are
                    // dropped without throwing.
                    if (valuelist[1].Contains("-") || tablecodetb[valuelist[1]] != null)
                    {
                        if (!valuelist[1].Contains("-"))
                        {
                            hashtreenode.Add(valuelist[1], treenode[i]);
                            string tablecode = tablecodetb[valuelist[1]].ToString();
                            // Builds the array text by hand from "[": the first code is appended
                            // bare and later ones with a leading comma, giving for example
                            // ["A105000","A105070"].
                            fieldnodes += (fieldnodes.Length > 1 ? "," : "") + "\"" + tablecode + "\"";
                        }
                        else
                        {
                            // For a name like "A105000-x", only the part before "-" is recorded,
                            // once; later nodes with the same prefix are ignored.
                            string[] v1 = valuelist[1].Split('-');
                            if (hashtreenode.Contains(v1[0]) == false)
                            {
                                fieldnodes += (fieldnodes.Length > 1 ? "," : "") + "\"" + v1[0] + "\"";
                                hashtreenode.Add(v1[0], treenode[i]);
                            }
                        }
                    }
                }
            }
            fieldnodes += "]";
            foreach (System.Data.DataRow row in dt.Rows)
            {
                string tabCode = row["tab_code"].ToString();
                string tabName = row["tab_name"].ToString();

                if (tabName == "封面")
                {
                    continue;
                }

                // A database row is filled when the collected nodes include its code (dash-style
                // nodes) or its name. The code key is tried first.
                if (hashtreenode[tabCode] != null || hashtreenode[tabName] != null)
                {
                    if (ProcessPauseAndStopMSG() == 1)
                    {
                        return;
                    }
                    if (hashtreenode[tabCode] != null)
                    {
                        fillReort(spread, hashtreenode[tabCode].ToString(), tabName);
                    }
                    else
                    {
                        fillReort(spread, hashtreenode[tabName].ToString(), tabName);
                    }
                    if (ProcessPauseAndStopMSG() == 1)
                    {
                        return;
                    }
                }
            }
            // The completion message runs on the UI thread through control.Invoke; stopThread then
            // sets threadstatus to 2.
            this.control.Invoke(new MethodInvoker(() =>
            {
                this.logHistory("报表已填写完成,请检查核对!", 0);
                ShowMessageBox("填报完毕，请您登陆到税务系统核对所有申报表数据无误后再手动上报。 ");
            }));
            stopThread();
            }
            catch (Exception ex)
            { 
                stopThread();
                logHistory(ex.Message, 99);
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Checkpoint used throughout the fill. Returns 1 when the run is stopped (threadstatus 2)
        /// and 0 when it may continue. On pause (threadstatus 1) it records PAUSED and loops on
        /// Application.DoEvents until goon sets 0 or quit sets 2. Callers return as soon as it
        /// gives 1.
        /// </summary>
        private int ProcessPauseAndStopMSG()
        {
            if (threadstatus == 2)
            {
                return 1;
            }
            if (threadstatus == 1)
            {
                BsRunStatus = AutoBsRunStatusEnum.PAUSED;
                do
                {
                    Application.DoEvents();//线程休眠时需要停止
                    if (threadstatus == 2)
                    {
                        return 1;
                    }
                }
                while (threadstatus != 0);

                if (threadstatus == 2)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Logs in with the given credentials, reads the tree for the current Period, and clicks
        /// each node from index 2 onward through QueryReportStatus. A failed login stops the run; a
        /// null or empty tree just returns.
        /// </summary>
        public void queryAllReportStatus(string CustomerName, string TaxNo, string YztPass)
        {
            string corpId = control.Corp_ID;
            bool flag = login(CustomerName, TaxNo, YztPass);
            if (flag == false)
            {
                stopThread();
                return;
            }

            List<string> treenode = getTreeNode();
            if (treenode == null)
            { 
                return;
            }
            if (treenode.Count < 1)
            {
                return;
            }

            List<string[]> reportlist = new List<string[]>();
            for (int i = 2; i < treenode.Count; i++)
            {
                string secnodestr = treenode[i].Replace("||", "|");
                String[] subs = secnodestr.Split('|');
                QueryReportStatus(Period, int.Parse(subs[2]));
            }
        }

        /// <summary>
        /// Marks the run stopped and asks the control, on its UI thread, to show status 3.
        /// control.Invoke waits for the UI thread, so a worker calling this blocks until the UI has
        /// handled it.
        /// </summary>
        private void stopThread()
        {
            threadstatus = 2;
            control.Invoke(new MethodInvoker(() =>
            {
                control.setstatus(3);
            }));
        }
        /// <summary>
        /// 查询报表状态
        /// </summary>
        /// <param name="bsPeriod"></param>
        /// <param name="gsRptNo"></param>
        public string QueryReportStatus(string bsPeriod, int gsRptNo)
        {
            // The node is clicked first, so the view text read next belongs to that report. The
            // text is read into a 256-byte unmanaged buffer as ANSI, and the buffer is freed.
            // reportViewStatus is filled by the call but not returned.
            InvokeClickRptTree(bsPeriod, gsRptNo);
            int len = 256; //缓冲区大小
            int reportViewStatus = -1;
            IntPtr pnt = Marshal.AllocHGlobal(len);
            Invoker2.getVeiwInfo(pnt, len, ref reportViewStatus);
            string view_name = Marshal.PtrToStringAnsi(pnt);
            Marshal.FreeHGlobal(pnt);
            return view_name;
        }
        /// <summary>
        /// 单击报表树
        /// </summary>
        /// <param name="curZQ"></param>
        /// <param name="selectIndex"></param>
        public void InvokeClickRptTree(string curZQ, int selectIndex)//单点击报表菜单
        {
            // The click goes through control.Invoke, so it runs on the UI thread and this call
            // waits for it. It passes false as the third argument, where InvokeOpenReport passes
            // true.
            control.Invoke(new MethodInvoker(() =>
            {
                Invoker2.treeCtrl(curZQ, selectIndex, false);
            }));
        }
 
        /// <summary>
        /// Acts only for window names in ywindowDic. The one-second wait happens inside the
        /// UI-thread call; Invoker2.closeAlert then runs only if the report is still marked open.
        /// </summary>
        private void closeAlert(string window)
        {
            if (ywindowDic.ContainsKey(window))
            {

                control.Invoke(new MethodInvoker(() =>
                   {
                       Thread.Sleep(1000);
                       if (isnodeopen)
                       {
                           bool blg1 = Invoker2.closeAlert();
                       }
                   }));

            }
        }


        /// <summary>
        /// Prints every non-empty cell text in rows 0–29 and columns 0–54 with its rNcM key,
        /// between two lines naming the sheet. Cells that fail to read count as empty.
        /// </summary>
        private void ceshiSpread(SheetView sheet)
        {
            Console.WriteLine("----------------r" + sheet.SheetName);
            for (int i = 0; i < 30; i++)
            {
                for (int j = 0; j < 55; j++)
                {
                    string val = "";
                    try
                    {
                        val = sheet.GetText(i, j);
                    }
                    catch (Exception ex)
                    {

                    }
                    if (val == "")
                    {
                        continue;
                    }
                    Console.WriteLine(val + "----------------r" + i + "c" + j);
                }
            }
            Console.WriteLine("----------------r" + sheet.SheetName);
        }
        /// <summary>
        /// Fills one report from its tree node string. After the status check and opening the
        /// report, it fetches the mappings for the report's code and writes them through fillvalue.
        /// Six tables with repeating rows are written in several passes with row offsets; all
        /// others are written once. It returns without writing when the node is malformed or the
        /// cover, the status says skip, the sheet or mappings are missing, the report does not
        /// open, or the run stops.
        /// </summary>
        public void fillReort(FarPoint.Win.Spread.FpSpread spread, string nodestr, string tabname)
        {
            string trenode = nodestr.Replace("||", "|");
            String[] value = trenode.Split('|');
            if (value == null || value.Length < 3)
            {
                return;
            }
            string reportIndex = value[2];
            if (value[1].Equals("封面"))
            {
                return;
            }

            string status = QueryReportStatus(Period, int.Parse(reportIndex));

            if (status == "填写完毕" && isbulu)
            {
                return;
            }
            if (!status.Equals("未填写") && !status.Equals("填写中") && !status.Equals("填写完毕"))
            {
                return;
            }
            string reportName = "";
            string reportCode = "";
            string subTabCode = "";
            // A name containing "-" gives the code and sub-table name from either side. Otherwise
            // the code is looked up by tabname in tablecodetb (empty if absent), and tabname
            // serves as the sub-table name that the later name checks compare against.
            if (value[1].Contains("-"))
            {
                string[] tablepslit = value[1].Split('-');
                reportName = tabname;
                reportCode = tablepslit[0];
                subTabCode = tablepslit[1];
            }
            else
            {
                reportName = tabname;
                reportCode = tablecodetb[tabname] == null ? "" : tablecodetb[tabname].ToString();
                subTabCode = tabname;
            }
            hreportname = reportName;
            hreportcode = reportCode;
            FarPoint.Win.Spread.SheetView sheet;
            // This report's workbook sheet has a shorter name than its table name, so the sheet is
            // looked up by that shorter name.
            if (reportName.Equals("A107011符合条件的居民企业之间的股息、红利等权益性投资收益优惠明细表"))
            {
                sheet = GetSheetBySheetName(spread, "A107011股息红利优惠明细表");
            }
            else
            {
                sheet = GetSheetBySheetName(spread, reportName);
            }
            if (sheet == null)
            {
                return;
            }

            // The arguments reach the server as nscode and gsmc in this order. Because of the
            // mapping cache, only the first call in a run contacts the server.
            List<SuperVO> svos = getFieldMapping(corpName, account, reportCode);
            if (svos == null || svos.Count == 0)
            {
                return;
            }
            if (ProcessPauseAndStopMSG() == 1)
            {
                return;
            }
            // For this table, a separate watcher closes a notice containing 纳税人在填报, polling 25
            // times at 100 ms. It is started before InvokeOpenReport.
            if (subTabCode.Equals("职工薪酬纳税调整明细表"))
            { 
                MethodInvoker handleNoticeDlg = new MethodInvoker(() =>
                {
                    for (int j = 0; j < 25; j++)
                    {
                        Thread.Sleep(100);
                        bool serr = Invoker2.closeIfWindowExistsBySearch("提示", "纳税人在填报", 1);
                        if (serr)
                        {
                            break;
                        }
                    }
                });
                handleNoticeDlg.BeginInvoke(null, null);

            }

            this.InvokeOpenReport(Period, int.Parse(value[2]));

            if (isnodeopen == false)
            {
                return;
            }

            // Unfilled reports get closeAlert for their name. Reports in progress get it only for
            // the five names listed, all of which are in ywindowDic.
            if (status.Equals("未填写"))
            {
                closeAlert(subTabCode);
            }
            else if (status.Equals("填写中"))
            {
                if (subTabCode.Equals("捐赠支出纳税调整明细表") || subTabCode.Equals("符合条件的居民企业之间的股息、红利等权益性投资收益优惠明细表") || subTabCode.Equals("综合利用资源生产产品取得的收入优惠明细表") || subTabCode.Equals("高新技术企业优惠情况及明细表") || subTabCode.Equals("研发支出辅助账汇总表"))
                {
                    closeAlert(subTabCode);
                }
            }

            // Repeating-row tables. GetRptValidDataRowRange gives the sheet's data rows, and the
            // client gets that many addBTN1 clicks, capped at 13; 境外所得税收抵免明细表 gets none. The
            // referencing mappings are then written count + 1 times.
            if (subTabCode.Equals("捐赠支出纳税调整明细表") || subTabCode.Equals("境外所得纳税调整后所得明细表") || subTabCode.Equals("境外分支机构弥补亏损明细表") || subTabCode.Equals("跨年度结转抵免境外所得税明细表") || subTabCode.Equals("境外所得税收抵免明细表") || subTabCode.Equals("研发支出辅助账汇总表"))
            {
                int count1, count2;
                GetRptValidDataRowRange(sheet, out count1, out count2);
                // Example: a range from 6 to 8 gives count 3 and clicktime 4. Sheets not handled
                // by GetRptValidDataRowRange return 0 and 0, which gives count 1 and clicktime 2.
                int count = count2 - count1 + 1;
                if (count >= 13)
                {
                    count = 13;
                }
                if (!subTabCode.Equals("境外所得税收抵免明细表"))
                {
                    Invoker2.clickBtn("addBTN1", count);
                }
                int clicktime = count + 1;
                List<SuperVO> svos1 = new List<SuperVO>();
                List<SuperVO> svos2 = new List<SuperVO>();
                for (int i = 0; i < svos.Count; i++)
                {
                    SuperVO vo = svos[i];
                    object isrefer = vo.getValue("isreference");
                    // Mappings with a non-empty isreference are shifted on each pass. The rest
                    // (svos2) are written once, after all passes.
                    if (isrefer != DBNull.Value && !isrefer.Equals(""))
                    {
                        svos1.Add(vo);
                    }
                    else
                    {
                        svos2.Add(vo);
                    }
                }
                for (int k = 0; k < clicktime; k++)
                {
                    for (int i = 0; i < svos1.Count; i++)
                    {
                        string fromcelldesc = svos1[i].getValue("fromcell").ToString();
                        string tocelldesc= svos1[i].getValue("tocell").ToString();

                        string[] subfrom = fromcelldesc.Split('R', 'r', 'C', 'c');
                        string[] subto = tocelldesc.Split('R', 'r', 'C', 'c');
                        if (subfrom.Length == 3 && subfrom[0] == "")
                        {
                            // Each pass after the first moves both cells down one row, and
                            // setValue stores the moved key back into the same mapping, so offsets
                            // add up. A fromcell of r7c2 reads r7c2 on pass 0, r8c2 on pass 1 and
                            // r9c2 on pass 2, with tocell moving in step.
                            int jump = (k == 0) ? 0 : 1;
                            int v1 = int.Parse(subfrom[1]) + jump;
                            fromcelldesc = "r" + v1 + "c" + subfrom[2];

                            int v2 = int.Parse(subto[1]) + jump;
                            tocelldesc = "r" + v2 + "c" + subto[2];
                            svos1[i].setValue("fromcell", fromcelldesc);
                            svos1[i].setValue("tocell", tocelldesc);
                        }
                    }
                    if (ProcessPauseAndStopMSG() == 1)
                    {
                        return;
                    }
                    fillvalue(svos1, reportName, sheet);
                }
                fillvalue(svos2, reportName, sheet);
            }
            else
            {
                if (ProcessPauseAndStopMSG() == 1)
                {
                    return;
                } 
                fillvalue(svos, reportName, sheet);
            }
            // Final prompt watcher for this report, 20 polls at 100 ms. Besides save and
            // temporary-save prompts, it closes a filing-record notice (logged as 99) and an
            // out-of-order notice (sets threadstatus to 2, shows a message, logged as 99). It also
            // closes any 提示 window containing 提示, and the upload prompt, which ends the run as on
            // the cover page. Any of these marks the report closed.
            MethodInvoker method = new MethodInvoker(() =>
            {
                for (int j = 0; j < 20; j++)
                {
                    Thread.Sleep(100);
                    bool found = Invoker2.closeIfWindowExists("提示", "保存成功!", 1);
                    bool found3 = Invoker2.closeIfWindowExists("系统提示", "您当前的报表未通过校验，是否需要暂存？", 1);
                    bool hasno = Invoker2.closeIfWindowExistsBySearch("提示", "该表需要进行备案", 2);
                    bool noorder = Invoker2.closeIfWindowExistsBySearch("提示", "请将填写顺序靠前的报表填写完毕", 1);
                    bool nodlg = Invoker2.closeIfWindowExistsBySearch("提示", "提示", 1);
                    bool found4 = Invoker2.closeIfWindowExistsBySearch("系统提示", "该税种已经填写完毕，是否需要上传？", 2);
                    if (noorder) {
                        threadstatus = 2;
                    }
                    if (found || found3 || hasno || noorder || nodlg || found4)
                    {
                        isnodeopen = false;
                    }
                    if (noorder)
                    {
                        ShowMessageBox("有报表没填完请按顺序填写完成!");
                    }
                    if (found)
                    {
                        logHistory("", 0);
                    }
                    if (found3)
                    {
                        logHistory("", 1);
                    }
                    if (hasno)
                    {
                        logHistory("该表需要进行备案", 99);
                    }
                    if (noorder)
                    {
                        logHistory("请将填写顺序靠前的报表填写完毕", 99);
                    }
                    if (found4)
                    {
                        logHistory("报表已填写完成,请检查核对!", 0);
                        isnodeopen = false;
                        threadstatus = 2;
                        this.control.Invoke(new MethodInvoker(() =>
                        {
                            ShowMessageBox("填报完毕，请您登陆到税务系统核对所有申报表数据无误后再手动上报。 ");
                            stopThread();
                        }));
                        break;
                    }
                }
            });
            Invoker2.btnOpt(2, false);
            Invoker2.activeWin();

            method.BeginInvoke(null, null);
            Invoker2.btnOpt(1, false);
        }

        /// <summary>
        /// svo中存着对应字段
        /// </summary>
        /// <param name="listvo"></param>
        /// <param name="reportName"></param>
        /// <param name="sheet"></param>
        public void fillvalue(List<SuperVO> listvo, string reportName, FarPoint.Win.Spread.SheetView sheet)
        {
            // For each mapping with a valid rNcM fromcell, the sheet text is read and trimmed.
            // Multi-value mappings (ismul Y, y or 是) are gathered per tocell by setMulCells and
            // written after the loop. The rest pass through setSpecialCells and are written unless
            // the result is "—". Read errors give an empty value, and pause or stop is checked
            // around each write.
            Dictionary<string, object> celldic = new Dictionary<string, object>();
            foreach (SuperVO vo in listvo)
            {
                if (ProcessPauseAndStopMSG() == 1)
                {
                    return;
                }
                if (vo.getValue("fromcell") != null)
                {
                    string sheetcell = vo.getValue("fromcell").ToString();
                    string[] rowcol = sheetcell.Split('R', 'r', 'C', 'c');
                    // An empty or malformed fromcell does not split into three parts with an empty
                    // first part, so that mapping is skipped.
                    if (rowcol.Length == 3 && rowcol[0] == "")
                    {
                        string tocell = vo.getValue("tocell").ToString();
                        string sheetvalue = "";
                        try
                        {
                            sheetvalue = sheet.GetText(int.Parse(rowcol[1]), int.Parse(rowcol[2]));
                        }
                        catch (Exception ex)
                        {

                        }
                        string ismul = vo.getValue("ismul").ToString();
                        string defaultvalue = vo.getValue("defaultvalue").ToString();
                        string isnumber = vo.getValue("isnumber").ToString();
                        sheetvalue = sheetvalue.Trim();
                        if (ismul != null && !ismul.Equals(""))
                        {
                            if (ismul.Equals("Y") || ismul.Equals("y") || ismul.Equals("是"))
                            {
                                setMulCells(celldic, sheetcell, sheetvalue, tocell, reportName);
                                continue;
                            }
                        }
                        // An exception from setSpecialCells is not caught here; it reaches
                        // FaxtTaxReorpt, which stops the run.
                        sheetvalue = setSpecialCells(sheetcell, tocell, sheetvalue, reportName, isnumber, defaultvalue);
                        if (ProcessPauseAndStopMSG() == 1)
                        {
                            return;
                        }
                        // "—" is the marker setSpecialCells returns for a cell that must be left
                        // untouched.
                        if (sheetvalue != "—")
                        {
                            FillGsRptCell(tocell, sheetvalue);
                        }

                        if (ProcessPauseAndStopMSG() == 1)
                        {
                            return;
                        }
                    }
                }
            }
            // Multi-value cells are written last, after all single cells. Each key gets its
            // comma-joined codes or an empty string.
            foreach (string cellkey in celldic.Keys)
            {
                FillGsRptCell(cellkey, (string)celldic[cellkey]);
            }
        }
         

        /// <summary>
        /// Inserts one row into cst_reporttbhistory with a new id, today's date, control.IYear, the
        /// company name and account, the report name and code last set by a fill method, and tbts.
        /// A status of 0 records 填写完毕, 1 records 已暂存, 99 records 异常, and any other value records an
        /// empty status.
        /// </summary>
        public void logHistory(string content, int status)
        {
            string status1 = "";
            DateTime oDate = DateTime.Now;
            string date = oDate.ToString("yyyy-MM-dd");
            string ts = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("id", IdTool.GuidTo18String());
            param.Add("dr", 0);
            param.Add("tbrq", date);
            param.Add("hsqjnd", control.IYear);
            param.Add("gsmc", corpName);
            param.Add("nsrsbh", account);
            param.Add("reportname", hreportname);
            param.Add("reportcode", hreportcode);
            param.Add("corp_id", control.Corp_ID);
            param.Add("tbts", tbts);
            param.Add("ts", ts);
            switch (status)
            {
                case 0:
                    status1 = "填写完毕";
                    break;
                case 1:
                    status1 = "已暂存";
                    break;
                case 99:
                    status1 = "异常";
                    break;
                default:
                    status1 = "";
                    break;
            }

            param.Add("reprotstatus", status1);
            param.Add("content", content);
            DbHelper.InsertData("cst_reporttbhistory", param);
        }


        /// <summary>
        /// Finds the data rows of the six repeating-row sheets, matched by sheet name. Each branch
        /// starts from a fixed zero-based start and end, scans column 1, and stops at the first
        /// empty or 合计 text, setting endIndex to one before the stop index. The first four sheets
        /// read row i - 1; the last two read row i, and the last stops only on empty text. Other
        /// sheets get 0 and 0.
        /// </summary>
        private static void GetRptValidDataRowRange(FarPoint.Win.Spread.SheetView sheet,
            out int startIndex, out int endIndex)
        {
            if (sheet.SheetName == "A105070捐赠支出纳税调整明细表")
            {
                // Worked example: start 6, end 24. If column 1 is filled in rows 5 to 7 and row 8
                // is empty, the scan stops at i = 9 (reading row 8), so endIndex becomes 8 and
                // fillReort counts 8 - 6 + 1 = 3 rows. If no stop row is met, endIndex stays 24.
                startIndex = 7 - 1;
                endIndex = 25 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i - 1, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "" || text.Trim() == "合计")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else if (sheet.SheetName == "A108010境外所得纳税调整后所得明细表")
            {
                startIndex = 16 - 1;
                endIndex = 35 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i - 1, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "" || text.Trim() == "合计")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else if (sheet.SheetName == "A108020境外分支机构弥补亏损明细表")
            {
                startIndex = 15 - 1;
                endIndex = 35 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i - 1, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "" || text.Trim() == "合计")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else if (sheet.SheetName == "A108030跨年度结转抵免境外所得税明细表")
            {
                startIndex = 10 - 1;
                endIndex = 35 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i - 1, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "" || text.Trim() == "合计")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else if (sheet.SheetName == "A108000境外所得税收抵免明细表")
            {
                // This sheet reads row i itself. With rows 13 and 14 filled and row 15 empty,
                // endIndex becomes 14 against start 13, a count of 2.
                startIndex = 14 - 1;
                endIndex = 26 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "" || text.Trim() == "合计")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else if (sheet.SheetName == "研发支出辅助账汇总表")
            {
                // Only rows 14 and 15 are scanned, and 合计 does not stop the scan. An empty row 14
                // gives endIndex 13 and a count of 0, so fillReort clicks addBTN1 zero times and
                // makes one pass.
                startIndex = 15 - 1;
                endIndex = 17 - 1;
                for (int i = startIndex; i < endIndex; i++)
                {
                    string text = sheet.GetText(i, 1).Trim();
                    Console.WriteLine(i + ":" + text);
                    if (text.Trim() == "")
                    {
                        endIndex = i - 1;
                        break;
                    }
                }
            }
            else
            {
                startIndex = 0;
                endIndex = 0;
            }
        }
         
        /// <summary>
        /// Returns the first sheet whose name matches exactly, or null when spread is null or no
        /// sheet matches. Callers stop filling that report on null.
        /// </summary>
        public static FarPoint.Win.Spread.SheetView GetSheetBySheetName(FarPoint.Win.Spread.FpSpread spread, string
            SheetName)
        {
            if (spread == null)
            {
                return null;
            }
            foreach (FarPoint.Win.Spread.SheetView sheet in spread.Sheets)
            {
                if (sheet.SheetName == SheetName)
                {
                    return sheet;
                }
            }
            return null;
        } 
        /// <summary>
        /// Writes one value to a client cell key such as "r10c1". A watcher started first closes
        /// any 警告 window whose text contains 错误, 格式, 填入 or 提示; it polls 10 times at 100 ms and ends
        /// at the first hit. Nothing is written when the report is no longer open or the run is
        /// stopped. Exceptions are printed and swallowed, so one failed write does not end the
        /// report.
        /// </summary>
        public void FillGsRptCell(string coord, string value)
        {
            try
            {
                MethodInvoker method = new MethodInvoker(() =>
                {
                    for (int j = 0; j < 10; j++)
                    {
                        Thread.Sleep(100);
                        bool found = Invoker2.closeIfWindowExistsBySearch("警告", "错误", 1);
                        bool found1 = Invoker2.closeIfWindowExistsBySearch("警告", "格式", 1);
                        bool found2 = Invoker2.closeIfWindowExistsBySearch("警告", "填入", 1);
                        bool found3 = Invoker2.closeIfWindowExistsBySearch("警告", "提示", 1);
                        if (found || found1 || found2 || found3)
                        {
                            return;
                        }
                    }
                });
                Thread.Sleep(10);
                method.BeginInvoke(null, null);
                if (isnodeopen == false)
                {
                    return;
                }
                // Invoker2.checkDlgAndClose runs both before and after the value change.
                Invoker2.checkDlgAndClose();
                if (ProcessPauseAndStopMSG() == 1)
                {
                    return;
                }
                Invoker2.changeElmValue(coord, value);
                Thread.Sleep(10);
                Invoker2.checkDlgAndClose();
            }
            catch (AccessViolationException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Marks the report open, starts a watcher, then opens the tree node directly on the
        /// calling thread. For 5 polls at 100 ms the watcher looks for the out-of-order notice; if
        /// found, it marks the report closed, stops the run and shows a message on the UI thread.
        /// Always returns true; callers check isnodeopen instead.
        /// </summary>
        public bool InvokeOpenReport(string curZQ, int selectIndex)
        {
            isnodeopen = true;
            MethodInvoker handleErrorgDlg = new MethodInvoker(() =>
            {
                for (int j = 0; j < 5; j++)
                {
                    Thread.Sleep(100);
                    bool isfoundErrorWarn = Invoker2.closeIfWindowExistsBySearch("提示", "请将填写顺序靠前的报表填写完毕后再填写此报表！", 1);
                    if (isfoundErrorWarn)
                    {
                        isnodeopen = false;
                        threadstatus = 2;
                        this.control.Invoke(new MethodInvoker(() =>
                        {
                            ShowMessageBox("有报表没填完请按顺序填写完成!");
                            stopThread();
                        }));
                        break;
                    }
                }
            });
            // The watcher starts before treeCtrl, so it is already polling when the open call is
            // made.
            handleErrorgDlg.BeginInvoke(null, null);
            Invoker2.treeCtrl(curZQ, selectIndex, true);
            return true;
        }
        /// <summary>
        /// Merges several ticked workbook cells into one client cell as a comma-separated list of
        /// codes. On the basic-info sheet, r24c4–r28c4 give codes 11, 12, 21, 22 and 90 for r10c1,
        /// and r29c4–r36c4 give 1, 2, 3, 5, 6, 7, 8 and 9 for r10c2. A value of N否 or an empty
        /// value adds no code.
        /// </summary>
        private void setMulCells(Dictionary<string, object> dic, string fromcell, string sheetvalue, string tocell, string
            SheetName)
        {
            string cell = tocell;
            string addValue = "";
            if (SheetName.Equals("A000000企业基础信息表"))
            {
                if (tocell.Equals("r10c1"))
                {
                    switch (fromcell)
                    {
                        case "r24c4":
                            addValue = "11";
                            break;
                        case "r25c4":
                            addValue = "12";
                            break;
                        case "r26c4":
                            addValue = "21";
                            break;
                        case "r27c4":
                            addValue = "22";
                            break;
                        case "r28c4":
                            addValue = "90";
                            break;
                    }
                }
                else if (tocell.Equals("r10c2"))
                {
                    switch (fromcell)
                    {
                        case "r29c4":
                            addValue = "1";
                            break;
                        case "r30c4":
                            addValue = "2";
                            break;
                        case "r31c4":
                            addValue = "3";
                            break;
                        case "r32c4":
                            addValue = "5";
                            break;
                        case "r33c4":
                            addValue = "6";
                            break;
                        case "r34c4":
                            addValue = "7";
                            break;
                        case "r35c4":
                            addValue = "8";
                            break;
                        case "r36c4":
                            addValue = "9";
                            break;
                    }
                }
            }
            if (sheetvalue.Equals("N否") || sheetvalue.Equals(""))
            {
                addValue = "";
            }
            // The first mapping for a key always creates the entry, even when empty, so that key
            // is written later; later mappings only append non-empty codes. Example: r24c4 ticked,
            // r25c4 empty, r26c4 ticked gives "11", then unchanged, then "11,21". An empty first
            // entry is replaced by the next code rather than followed by a comma.
            if (!dic.ContainsKey(cell))
            {
                dic.Add(cell, addValue);
                return;
            }
            if (addValue == "")
            {
                return;
            }
            string newValue = (string)dic[cell] == "" ? addValue : (string)dic[cell] + "," + addValue;
            dic.Remove(cell);
            dic.Add(cell, newValue);
        }
        /// <summary>
        /// Turns a trimmed workbook value into what the client cell expects, chosen by report and
        /// target cell; the result is written unless it is "—". After the report-specific rules, a
        /// remaining value with % is divided by 100, one with commas is parsed without them, and an
        /// empty value falls back to defaultvalue.
        /// </summary>
        private string setSpecialCells(string fromcell, string tocell, string sheetvalue, string reportName, string
        isnumber, string defaultvalue)
        {
            if (sheetvalue != null)
            {
                sheetvalue = sheetvalue.Trim();
            }
            string originvalue = sheetvalue;
            try
            {
                if (reportName.Equals("A000000企业基础信息表"))
                {
                    // Code-prefixed answers gain a hyphen after the first character, so "Y是"
                    // becomes "Y-是". "N其他" becomes "N-其他" and is then widened to "N-其他币种".
                    if (tocell.Equals("r2c1") || tocell.Equals("r6c2") || tocell.Equals("r10c3") || tocell.Equals("r9c1"))
                    {
                        if (sheetvalue != null && !sheetvalue.Equals(""))
                        {
                            string s1 = sheetvalue.Substring(0, 1);
                            string s2 = sheetvalue.Substring(1);
                            sheetvalue = s1 + "-" + s2;
                        }
                        if (sheetvalue.Equals("N-其他"))
                        {
                            sheetvalue = "N-其他币种";
                        }
                    }
                    else if (tocell.Equals("r3c2") || tocell.Equals("r4c2") || tocell.Equals("r9c2"))
                    {
                        // Any value containing Y becomes "Y"; everything else, empty included,
                        // becomes "N".
                        if (sheetvalue != null && sheetvalue.Contains("Y"))
                        {
                            return "Y";
                        }
                        else
                        {
                            return "N";
                        }
                    }
                    else if (tocell.Equals("r5c2"))
                    {
                        // Only the exact text Y是 gives "0"; any other value, empty included, gives
                        // "1".
                        if (sheetvalue.Equals("Y是"))
                        {
                            return "0";
                        }
                        else
                        {
                            return "1";
                        }
                    }
                    else if (tocell.Equals("r7c1"))
                    {
                        // Order matters: hyphens become underscores first, then dots become
                        // hyphens. "1.2-3" therefore turns into "1-2_3" without the new hyphens
                        // being replaced.
                        sheetvalue = sheetvalue.Replace('-', '_');
                        sheetvalue = sheetvalue.Replace('.', '-');
                    }
                    else if (tocell.Equals("r10c4"))
                    {
                        sheetvalue = sheetvalue.Replace('.', '-');
                    }
                    else if (tocell.Equals("r12c2") || tocell.Equals("r13c2") || tocell.Equals("r14c2") || tocell.Equals("r15c2") || tocell.Equals("r16c2") || tocell.Equals("r12c4") || tocell.Equals("r13c4") || tocell.Equals("r14c4") || tocell.Equals("r15c4") || tocell.Equals("r16c4") ||
                  tocell.Equals("r12c6") || tocell.Equals("r13c6") || tocell.Equals("r14c6") || tocell.Equals("r15c6") || tocell.Equals("r16c6") || tocell.Equals("r17c3") || tocell.Equals("r18c3") || tocell.Equals("r19c3") || tocell.Equals("r20c3") || tocell.Equals("r21c3") || tocell.Equals("r4c1") || tocell.Equals("r4c01"))
                    {
                        // Empty text becomes the skip marker. Otherwise only the part before the
                        // first hyphen is kept, so "01-直接投资" gives "01", which then goes through
                        // the general rules.
                        if (sheetvalue.Trim().Equals(""))
                        {
                            sheetvalue = "—";
                        }
                        else
                        {
                            String[] s = sheetvalue.Split('-');
                            sheetvalue = s[0];
                        }
                    }
                }
                else if (reportName.Equals("A107040减免所得税优惠明细表"))
                {
                    if (tocell.Equals("r42c1"))
                    {
                        // Keeps only the part before the first dot, so "12.50" gives "12".
                        sheetvalue = sheetvalue.Split('.')[0];
                    }
                    else if (tocell.Equals("r43c1"))
                    {
                        // For r43c1 the value is unchanged, but the worker thread first sleeps ten
                        // seconds.
                        Thread.Sleep(10000);
                    }
                    else if (tocell.Equals("r07c03") || tocell.Equals("r08c03") || tocell.Equals("r09c03"))
                    {
                        //12.1_125
                        if (!sheetvalue.Equals(""))
                        {
                            // With the form 12.1_125, the part after the first dot is "1_125", and
                            // its text before the underscore, "1", goes on to the general rules.
                            // No dot, or nothing before the underscore, gives the skip marker.
                            String[] s = sheetvalue.Split('.');
                            if (s.Length >= 2)
                            {
                                string[] value = s[1].Split('_');
                                sheetvalue = value[0];
                                if (sheetvalue == "")
                                {
                                    return "—";
                                }
                            }
                            else
                            {
                                return "—";
                            }
                        }
                    }
                    else if (tocell.Equals("r29c01") || tocell.Equals("r30c01") || tocell.Equals("r31c01"))
                    {
                        if (!sheetvalue.Equals(""))
                        {
                            // Returns the text after the first underscore, so "1_125" gives "125".
                            // Empty input, no underscore, or nothing after it gives the skip
                            // marker.
                            string[] s = sheetvalue.Split('_');
                            if (s.Length >= 2 && !s[1].Equals(""))
                            {
                                return s[1];
                            }
                            else
                            {
                                return "—";
                            }
                        }
                        else
                        {
                            return "—";
                        }
                    }
                }
                else if (reportName.StartsWith("A107011"))
                {
                    // In this report, columns c1–c4 start a row: an empty value is skipped and a
                    // filled one is remembered in tscell_A107011. An empty cell in any other
                    // column is filled only if its first two characters ("r3" for "r3c5") appear
                    // in the remembered cell. Column c5 then gets today's date as yyyyMMdd and
                    // other columns get "0"; otherwise the cell is skipped.
                    if (tocell.EndsWith("c1") || tocell.EndsWith("c2") || tocell.EndsWith("c3") || tocell.EndsWith("c4"))
                    {
                        if (sheetvalue == null || sheetvalue == "")
                        {
                            return "—";
                        }
                        tscell_A107011 = tocell;
                    }
                    else if (sheetvalue == null || sheetvalue == "")
                    {
                        if (tscell_A107011 == null || tscell_A107011 == "")
                        {
                            return "—";
                        }
                        string rn = tocell.Substring(0, 2);
                        if (!tscell_A107011.Contains(rn))
                        {
                            return "—";
                        }
                        if (tocell.EndsWith("c5"))
                        {
                            return DateTime.Now.ToString("yyyyMMdd");
                        }
                        return "0";
                    }
                    // Investment types in column c2 get their code prefix: 股票投资 becomes "02-股票投资"
                    // and 直接投资 becomes "01-直接投资". Other text goes on to the general rules.
                    if (tocell.Equals("r1c2") || tocell.Equals("r2c2") || tocell.Equals("r3c2") || tocell.Equals("r4c2") || tocell.Equals("r5c2") || tocell.Equals("r6c2") || tocell.Equals("r7c2") || tocell.Equals("r8c2") || tocell.Equals("r9c2"))
                    {
                        if (sheetvalue.Equals(""))
                        {
                            return "—";
                        }
                        if (sheetvalue.Equals("股票投资"))
                        {
                            return "02-股票投资";
                        }
                        if (sheetvalue.Equals("直接投资"))
                        {
                            return "01-直接投资";
                        }
                    }
                }
                else if (reportName.StartsWith("A105060"))
                {
                    // For rate cell r5c1 the percent sign is stripped and the number returned as
                    // written, so "15%" gives "15" rather than the 0.15 the general rule would
                    // give.
                    if (tocell.Equals("r5c1"))
                    {
                        if (sheetvalue == null)
                        {
                            return "0";
                        }
                        sheetvalue = sheetvalue.Replace("%", "");
                        return sheetvalue;
                    }
                }
                else if (!reportName.StartsWith("A107011"))
                {
                    // In A107041, text containing 是 gives "0" and text containing 否 gives "1", for
                    // every cell. In the restructuring report, cells r6c1–r10c1 map 是 to Y, 否 to N
                    // and anything else to an empty value.
                    if (reportName.StartsWith("A107041"))
                    {
                        if (sheetvalue.ToString().Contains("是"))
                        {
                            return "0";
                        }
                        if (sheetvalue.ToString().Contains("否"))
                        {
                            return "1";
                        }
                    }
                    else if (reportName.Equals("企业重组所得税特殊性税务处理报告表"))
                    {
                        if (tocell.Equals("r6c1") || tocell.Equals("r7c1") || tocell.Equals("r8c1") || tocell.Equals("r9c1") || tocell.Equals("r10c1"))
                        {
                            if (sheetvalue.ToString().Contains("是"))
                            {
                                return "Y";
                            }
                            else if (sheetvalue.ToString().Contains("否"))
                            {
                                return "N";
                            }
                            else
                            {
                                return "";
                            }
                        }
                    }
                }
                // General rules: "12.5%" becomes 0.125, and "1,234.50" becomes "1234.5" through
                // double.ToString. Text that does not parse throws into the catch below.
                if (sheetvalue != null && sheetvalue.Contains('%'))
                {
                    sheetvalue = sheetvalue.Replace("%", "");
                    double val = double.Parse(sheetvalue);
                    double val2 = val / 100.0;
                    return val2.ToString();
                }
                if (sheetvalue != null && sheetvalue.Contains(','))
                {
                    sheetvalue = sheetvalue.Replace(",", "");
                    double val = double.Parse(sheetvalue);
                    return val.ToString();
                }
                // Empty text takes the mapping's defaultvalue when one is set; otherwise the empty
                // string is returned and written.
                if (sheetvalue == null || sheetvalue.Trim().Equals(""))
                {
                    if (defaultvalue != null && defaultvalue.Trim() != "")
                    {
                        return defaultvalue;
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged value is the trimmed input before any rule changed it. The rethrow
                // passes through fillvalue and fillReort to FaxtTaxReorpt, which stops the run and
                // logs status 99.
                Console.WriteLine("报表" + reportName + "Excle单元格" + fromcell + "有问题,具体值为" + originvalue);
                throw;
            }
            return sheetvalue;
        }

        /// <summary>
        /// Reads the report tree for Period from the client. It polls every 100 ms, up to 6000
        /// times, allocating a fresh 10 KB unmanaged buffer each time, until the client reports
        /// status 0. The text from the last call is split on "&amp;&amp;&amp;" into node strings,
        /// dropping empty pieces.
        /// </summary>
        public List<string> getTreeNode()
        {
            int strBufSize = 1024 * 10;
            string treeString = null;
            int status = -1;
            for (int i = 0; status != 0 && i < 6000; i++)
            {
                Thread.Sleep(100);
                IntPtr strBufPtr = Marshal.AllocHGlobal(strBufSize);

                Invoker2.getTreeNodes(this.Period, strBufPtr, strBufSize, ref status);
                treeString = Marshal.PtrToStringAnsi(strBufPtr);
                Marshal.FreeHGlobal(strBufPtr);

            }


            String[] treenodes = treeString.Split(new string[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries);//将一次性获取的所有报表树权限添加到树节点中去
            List<string> treenodelist = new List<string>();
            foreach (String treenode in treenodes)
            {
                treenodelist.Add(treenode);
            }
            return treenodelist;
        }
        /// <summary>
        /// Deletes a report only when its status is 填写中. The watcher closes the delete confirmation
        /// within 20 polls at 100 ms and stops once found, because the flag is shared with the
        /// closure. btnOptOnUp(2, false) is called after the watcher has started.
        /// </summary>
        private void DeleteReport(int toDeleteRptNo)
        {
            string gsSbbView = QueryReportStatus(Period, toDeleteRptNo);
            if (gsSbbView == "填写中")
            {
                bool found = false;
                MethodInvoker handleDeleteCldConfirmDlg = new MethodInvoker(() =>
                {

                    for (int j = 0; !found && j < 20; j++)
                    {
                        Thread.Sleep(100);
                        found = Invoker2.closeIfWindowExists("系统提示", "您是否确定删除该报表？", 1);
                    }
                });
                handleDeleteCldConfirmDlg.BeginInvoke(null, null);
                Invoker2.btnOptOnUp(2, false);
            }
        }

        /// <summary>
        /// Loads the cst_corp rows whose id matches, through VOTool.getVO.
        /// </summary>
        public static List<SuperVO> getCorp(string id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("id", id);
            return VOTool.getVO("cst_corp", param);
        }

        /// <summary>
        /// Creates an off-screen spread with one blank sheet, then loads the company's workbook for
        /// control.IYear. The file named in the first cst_taxtab row, relative to the application
        /// folder, is opened with a password from RequestUtil.encodeStr over Corp_ID. An empty file
        /// name shows a message, a failed load stops the run, and both return null. With no rows,
        /// the blank spread is returned and later sheet lookups find nothing.
        /// </summary>
        public FarPoint.Win.Spread.FpSpread initFpSpread()
        {
            FarPoint.Win.Spread.SheetView sheetView2;
            FarPoint.Win.Spread.FpSpread spread = null;
            spread = new FarPoint.Win.Spread.FpSpread();
            sheetView2 = new FarPoint.Win.Spread.SheetView();
            ((System.ComponentModel.ISupportInitialize)(spread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sheetView2)).BeginInit();
            spread.AccessibleDescription = "";
            spread.Location = new System.Drawing.Point(36, 115);
            spread.Name = "fpSpread1";
            spread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            sheetView2});
            spread.Size = new System.Drawing.Size(1423, 410);
            spread.TabIndex = 0;

            //申报报表sheet
            spread.AccessibleDescription = "";
            spread.Location = new System.Drawing.Point(36, 115);
            spread.Name = "fpSpread1";
            spread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            sheetView2});
            spread.Size = new System.Drawing.Size(1423, 410);
            spread.TabIndex = 0;
            sheetView2.Reset();
            sheetView2.SheetName = "Sheet1";

            ((System.ComponentModel.ISupportInitialize)(spread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sheetView2)).EndInit();

            string corpId = control.Corp_ID;
            System.Data.DataTable dt = DbHelper.LoadDataBySql("select taxtabfile,tab_code from cst_taxtab where corp_id =@corp_id and import_year =@import_year    and ifnull(dr,0)=0 order by taxorder asc", new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@corp_id", corpId), new System.Data.SQLite.SQLiteParameter("@import_year", control.IYear.ToString()) });

            int count = 0;
            // Only the first row is used: the loop breaks after processing it.
            foreach (System.Data.DataRow row in dt.Rows)
            {
                if (count != 0)
                {
                    break;
                }
                string taxTabfile = row["taxtabfile"].ToString();

                if (taxTabfile.Equals(""))
                {
                    stopThread();
                    ShowMessageBox("需要进行税表填报!");
                    return null;
                }
                string tabFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, taxTabfile);

                bool flag = SpreadTool.OpenXMLFileWithPassword(spread, tabFile, RequestUtil.encodeStr(corpId, corpId, 2048), "打开报表");

                if (flag == false)
                {
                    stopThread();
                    return null;
                }
                break;
            }
            return spread;
        }

        /// <summary>
        /// Logs in through Invoker2.login. On success it starts two background watchers and returns
        /// true at once, without waiting for either. One closes a certificate-expiry notice within
        /// 30 polls at 100 ms. The other waits up to 45 polls at 100 ms for a prompt offering to
        /// create a filing period and, if it appears, drives that process. On failure it maps
        /// statusout to a message, shows it and stops the run.
        /// </summary>
        private bool AutoLoginBjgs()
        {
            string CustomerName = corpName;
            string TaxNo = account;
            string YztPass = passWord;
            MethodInvoker handleWarnDlg = new MethodInvoker(() =>
            {
                bool serr = false;
                for (int j = 0; !serr && j < 30; j++)
                {
                    Thread.Sleep(100);
                    serr = Invoker2.closeIfWindowExistsBySearch("系统提示", "到期，请在证书到期前", 1);
                }


            });
            bool found4 = false;
            bool found5 = false;
            Thread th = new Thread(new ThreadStart(() =>
            {
                // Either prompt text counts as the period-creation offer; the first one embeds
                // year.
                string strtips = string.Format("发现新征期:{0}，是否新建征期？", year);
                string strtips1 = string.Format("您尚未建立征期，是否新建征期？");
                bool foundFlag = false;
                for (int i = 0; !foundFlag && i < 45; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    foundFlag = Invoker2.closeIfWindowExists("系统提示", strtips, 1) || Invoker2.closeIfWindowExists("系统提示", strtips1, 1);
                }
                if (foundFlag)
                {
                    bool found3 = false;
                    bool found = false;
                    bool found1 = false;
                    bool found2 = false;
                    bool downloaded = false;
                    found4 = false;
                    bool found44 = false;
                    found5 = false;
                    int joincount = 0;
                    // Period-creation loop of up to 500 passes, each at least 100 ms. It ends on a
                    // password error, a no-taxes notice, the completion notice, an update notice,
                    // or more than 25 "preparing data" notices. Each pass also tries to enter the
                    // password and, until that succeeds, to start the download.
                    for (int i = 0; !found && !found3 && !found44 && !found5 && joincount <= 25 && i < 500; i++)
                    {
                        Thread.Sleep(100);
                        found = Invoker2.closeIfWindowExistsBySearch("错误", "密码", 1);
                        found3 = Invoker2.closeIfWindowExists("系统提示", "提示：没有取到您网上应申报税种。如有疑问请联系主管税务局。", 1);
                        found2 = Invoker2.closeIfWindowExists("系统提示", "提示：正在准备数据，请两分钟后重试！", 1);
                        if (found2)
                        {
                            joincount = joincount + 1;
                            if (joincount > 25)
                            {
                                break;
                            }

                            // Wait after each "preparing data" notice: notices 1–5 wait 1.5 s,
                            // 6–10 wait 3 s and 11–25 wait 6 s; the 26th breaks out. After each
                            // wait the prompt, password and download steps are retried.
                            int waitsec = 1500;
                            if (joincount > 5 && joincount <= 10)
                            {
                                waitsec = waitsec * 2;
                            }
                            else if (joincount > 10)
                            {
                                waitsec = waitsec * 4;
                            }
                            Thread.Sleep(waitsec);
                            found4 = false;
                            found1 = false;
                            downloaded = false;
                        }
                        if (!found4)
                        {
                            found4 = Invoker2.closeIfWindowExists("提示消息", "", 1);
                        }
                        found44 = Invoker2.closeIfWindowExists("提示", "新建征期完成！祝您工作愉快！", 1);
                        found5 = Invoker2.closeIfWindowExists("系统提示", "您的软件不是最新版本,请退出申报程序，启动【软件更新】更新软件至最新版本。", 1);
                        if (!found1)
                        {
                            found1 = Invoker2.inputPwd(YztPass);
                        }
                        if (!found1 && !downloaded)
                        {
                            downloaded = Invoker2.downloadZQ(false);
                        }
                    }

                    // Each failure exit calls downloadZQ(true) up to 35 times at 100 ms until it
                    // returns true, and shows the reason only when it does. The completion notice
                    // just returns.
                    if (joincount > 25)
                    {
                        bool found22 = false;
                        for (int i = 0; !found22 && i < 35; i++)
                        {
                            Thread.Sleep(100);
                            found22 = Invoker2.downloadZQ(true);

                        }
                        if (found22)
                        {

                            ShowMessageBox("下载信息时一直提示“正在准备数据，请两分钟后重试”，已超过两分钟！有时国税服务器准备新征期数据可能需要十几分钟，此客户请稍后再试。");

                        }
                        return;
                    }
                    if (found)
                    {
                        bool found22 = false;
                        for (int i = 0; !found22 && i < 35; i++)
                        {
                            Thread.Sleep(100);
                            found22 = Invoker2.downloadZQ(true);

                        }
                        if (found22)
                        {

                            ShowMessageBox("密码错误，无法创建征期！");

                        }
                        return;
                    }
                    else if (found3)
                    {
                        bool found22 = false;
                        for (int i = 0; !found22 && i < 35; i++)
                        {
                            Thread.Sleep(100);
                            found22 = Invoker2.downloadZQ(true);

                        }
                        if (found22)
                        {

                            ShowMessageBox("没有取到网上应申报税种，无法创建征期！");
                        }
                        return;

                    }
                    else if (found44)
                    {
                        return;
                    }
                    else if (found5)
                    {
                        bool found22 = false;
                        for (int i = 0; !found22 && i < 35; i++)
                        {
                            Thread.Sleep(100);
                            found22 = Invoker2.downloadZQ(true);
                        }
                    }
                }
            }));
            int statusout = -1;
            // statusout stays -1 unless the call sets it. -1 is reported as a missing certificate,
            // 2 as a wrong name or password and 3 as a client start error; 1 gets its own message.
            bool flag = Invoker2.login(CustomerName, TaxNo, YztPass, Global.BjgsInstallPath, ref statusout);
            if (flag)
            {
                handleWarnDlg.BeginInvoke(null, null);
                th.Start();
            }
            else
            {
                string messagestr = "登录失败！";
                if (statusout == -1)
                {
                    messagestr = string.Format("纳税人\"{0}\"（识别号:{1}）没有找到对应的证书，请检查插入正确的一证通！", CustomerName, TaxNo);
                }
                else if (statusout == 2)
                {
                    messagestr = "客户的名称或一证通密码错误！";
                }
                else if (statusout == 3)
                {
                    messagestr = "打开北京国税报税客户端时出错！";
                }
                if (statusout == 1)
                {
                    ShowMessageBox(string.Format("登录失败！客户“{0}”没有找到一证通。", CustomerName));
                }
                else
                {
                    ShowMessageBox(string.Format("登录失败！{0}", messagestr));
                }
                stopThread();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same login call and messages as AutoLoginBjgs, but it also rejects blank credentials and
        /// starts no watchers. stopThread runs before the failure message box.
        /// </summary>
        public bool login(string CustomerName, string TaxNo, string YztPass)
        {
            if (CustomerName == null || CustomerName.Trim().Equals("") ||
             TaxNo == null || TaxNo.Trim().Equals("") ||
              YztPass == null || YztPass.Trim().Equals(""))
            {
                ShowMessageBox("公司名称,纳税人识别号,密码不能为空!");
                return false;
            }

            int statusout = -1;
            bool flag = Invoker2.login(CustomerName, TaxNo, YztPass, Global.BjgsInstallPath, ref statusout);
            if (!flag)
            {
                string messagestr = "登录失败！";
                if (statusout == -1)
                {
                    messagestr = string.Format("纳税人\"{0}\"（识别号:{1}）没有找到对应的证书，请检查插入正确的一证通！", CustomerName, TaxNo);
                }
                else if (statusout == 2)
                {
                    messagestr = "客户的名称或一证通密码错误！";
                }
                else if (statusout == 3)
                {
                    messagestr = "打开北京国税报税客户端时出错！";
                }
                stopThread();
                if (statusout == 1)
                {
                    ShowMessageBox(string.Format("登录失败！客户“{0}”没有找到一证通。", CustomerName));
                }
                else
                {
                    ShowMessageBox(string.Format("登录失败！{0}", messagestr));
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// 开始报税过程中的线程完成回调事件
        /// </summary>
        /// <param name="result">线程结果</param>
        public void BsCompletedProcess(IAsyncResult result)
        {
        }
        /// <summary>
        /// Pauses the run at the next ProcessPauseAndStopMSG checkpoint; goon resumes it.
        /// </summary>
        public void stop()
        {
            threadstatus = 1;
        }
        public void goon()
        {
            threadstatus = 0;
        }
        /// <summary>
        /// Stops the run and marks the report closed, so FillGsRptCell writes nothing further.
        /// </summary>
        public void quit()
        {
            threadstatus = 2;
            isnodeopen = false;
        }
        /// <summary>
        /// Table name to tab_code, filled by FaxtTaxReorpt and read by fillReort.
        /// </summary>
        private Hashtable tablecodetb = new Hashtable();
        /// <summary>
        /// Last A107011 target cell in columns c1–c4 that had a value. setSpecialCells uses it to
        /// decide whether empty cells in later columns get defaults. It is kept on the instance
        /// between calls.
        /// </summary>
        private string tscell_A107011;
        /// <summary>
        /// JSON array text of report codes built by FaxtTaxReorpt and sent as reportno by
        /// getFieldMapping; it is "[]" until built.
        /// </summary>
        private string fieldnodes = "[]";
        /// <summary>
        /// Text passed to startFillReport and stored in every history row.
        /// </summary>
        private string tbts = "";

        /// <summary>
        /// Returns the cell mappings for one report code. The first call in a run posts the login
        /// name, token, stored password, year, both given names and fieldnodes, then caches the
        /// returned data array. Rows whose reportno equals mreportno become SuperVOs with six text
        /// fields, missing ones stored as empty. A server failure, an empty mreportno or an
        /// exception returns null.
        /// </summary>
        public List<SuperVO> getFieldMapping(string nscode, string gsmc, string mreportno)
        {
            try
            {
                 
                if (fieldData == null)
                {
                    string action = "fk/fk_bsact!query.action";

                    string _flydyid = fieldnodes;
                    DataTable dt_user = DbHelper.LoadDataBySql("select * from cst_user where id=@id", new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@id", Convert.ToString(control.User_ID)) });
                    // Values are quoted through JsonConvert.ToString, while fieldnodes is inserted
                    // as raw JSON, so it must already be a valid array.
                    string dtoStr = "{\"ucode\":" + JsonConvert.ToString(dt_user.Rows[0]["login_name"] as string) + ",\"u_pwd\":" + JsonConvert.ToString(Global.User_Pwd) + ",\"vtokenid\":" + JsonConvert.ToString(dt_user.Rows[0]["token"] as string) + ",\"year\":" + JsonConvert.ToString(year) + ",\"nscode\":" + JsonConvert.ToString(nscode) + ",\"gsmc\":" + JsonConvert.ToString(gsmc) + ",\"reportno\":" + _flydyid + "}"; ;
                    string rest = RequestUtil.requestPost(control.User_ID, action, dtoStr, 1024 * 1000);
                    Newtonsoft.Json.Linq.JObject joStudent = (Newtonsoft.Json.Linq.JObject)JsonTool<object>.FromJson(rest);
                    string _flysuccess = ((Newtonsoft.Json.Linq.JValue)joStudent[("success")]).Value.ToString();
                    if (!bool.Parse(_flysuccess))
                    {
                        MessageBox.Show("查询服务器失败: " + ((Newtonsoft.Json.Linq.JValue)joStudent[("msg")]).Value.ToString(), "一键报税", MessageBoxButtons.OK);
                        return null;
                    }
                    fieldData = (Newtonsoft.Json.Linq.JArray)joStudent[("data")];
                }
                if (mreportno == null || mreportno.Equals(""))
                {
                    return null;
                }

                string sreportno = "";
                string tocell = "";
                string fromcell = "";
                string ismul = "";
                string isreference = "";
                string isnumber = "";
                string defaultvalue = "";
                List<SuperVO> svos = new List<SuperVO>();
                if (fieldData != null && fieldData.Count > 0)
                {
                    foreach (Newtonsoft.Json.Linq.JToken recesults in fieldData)
                    {
                        sreportno = recesults["reportno"].ToString();
                        if (mreportno.Equals(sreportno))
                        {
                            SuperVO svo = new SuperVO();
                            tocell = recesults["tocell"] == null ? "" : recesults["tocell"].ToString();
                            fromcell = recesults["fromcell"] == null ? "" : recesults["fromcell"].ToString();
                            ismul = recesults["ismul"] == null ? "" : recesults["ismul"].ToString();
                            isreference = recesults["isreference"] == null ? "" : recesults["isreference"].ToString();
                            isnumber = recesults["isnumber"] == null ? "" : recesults["isnumber"].ToString();
                            defaultvalue = recesults["defaultvalue"] == null ? "" : recesults["defaultvalue"].ToString();
                            svo.setValue("tocell", tocell);
                            svo.setValue("fromcell", fromcell);
                            svo.setValue("ismul", ismul);
                            svo.setValue("isreference", isreference);
                            svo.setValue("isnumber", isnumber);
                            svo.setValue("defaultvalue", defaultvalue);
                            svos.Add(svo);
                        }
                    }
                }
                return svos;
            }
            catch (Exception ex)
            {
                ShowMessageBox("连接服务器失败:" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Asks the server for the user's remaining count. Returns true only when the reply's
        /// success is true and gmnumber is above 0. Any failure shows a message box, with the raw
        /// reply when one was received, and returns false.
        /// </summary>
        public static bool isregist(string nscode, string gsmc, UserControlFastTax control)
        {
            string trestr = "";
            try
            {
                string action = "fk/fk_useract!queryNum.action";

                DataTable dt_user = DbHelper.LoadDataBySql("select * from cst_user where id=@id", new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@id", Convert.ToString(control.User_ID)) });
                string dtoStr = "{\"ucode\":" + JsonConvert.ToString(dt_user.Rows[0]["login_name"] as string) + ",\"u_pwd\":" + JsonConvert.ToString(Global.User_Pwd) + ",\"vtokenid\":" + JsonConvert.ToString(dt_user.Rows[0]["token"] as string) + "}"; ;
                trestr = RequestUtil.requestPost(control.User_ID, action, dtoStr, 1024 * 1000);
                Newtonsoft.Json.Linq.JObject joStudent = (Newtonsoft.Json.Linq.JObject)JsonTool<System.Object>.FromJson(trestr);
                string _flysuccess = ((Newtonsoft.Json.Linq.JValue)joStudent[("success")]).Value.ToString();
                if (!bool.Parse(_flysuccess))
                {
                    System.Windows.Forms.MessageBox.Show("错误:" + ((Newtonsoft.Json.Linq.JValue)joStudent[("msg")]).Value.ToString(), "一键报税", System.Windows.Forms.MessageBoxButtons.OK);
                    return false;
                }
                string _fly = ((Newtonsoft.Json.Linq.JValue)joStudent[("gmnumber")]).Value.ToString();
                int canuse = int.Parse(_fly);
                if (canuse <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("错误:" + ((Newtonsoft.Json.Linq.JValue)joStudent[("msg")]).Value.ToString(), "一键报税", System.Windows.Forms.MessageBoxButtons.OK);
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (!trestr.Equals(""))
                {
                    System.Windows.Forms.MessageBox.Show("错误:" + trestr, "一键报税", System.Windows.Forms.MessageBoxButtons.OK);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("错误:" + ex.Message, "一键报税", System.Windows.Forms.MessageBoxButtons.OK);
                }

                return false;
            }
            return true;
        }
         
        public delegate void MyShowMessageBoxDelegate(string message);
        /// <summary>
        /// Shows the message from whichever thread calls it; some callers already route it through
        /// control.Invoke.
        /// </summary>
        private void ShowMessageBox(string message)
        {
            MessageBox.Show(message);
        }

    }
}
