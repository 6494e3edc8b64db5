/*
 * Shows the stored risk-check results for the current company and year in a filterable grid, and
 * runs a new risk check against the server. loadData fills the report, version and sheet-name
 * lists, then loadGridData rebuilds the grid from cst_riskreport using the filter combos and
 * checkbox. The isDataLoading flag stops the filter handlers from reloading while values are being
 * set in code. The risk-check button runs riskCheck on a background thread and shows a modal
 * progress form; CompleteProcess then closes it and reloads on the UI thread. Edits to the status
 * checkbox and memo cells are written back to cst_riskreport through the hidden id column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MELTATIX.shuitongapp.DataGridViewRichTextBox;
using MELTATIX.shuitongapp.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELTATIX.shuitongapp.UserControls
{
    public partial class UserControlRiskCheck : BaseUserControl
    {
        /// <summary>
        /// Signature of the selectCell event; its argument is a cell reference taken from the risk
        /// item text, qualified with a sheet name when it carries none.
        /// </summary>
        public delegate void SelectCellHandler(String cellName);

        /// <summary>
        /// Remaining check count reported by the server; -1 means not yet known and is shown as "?"
        /// by showLeftCount.
        /// </summary>
        private int iLeftCount = -1;

        /// <summary>
        /// Raised by the double-click handler on the risk item column, and only when some handler
        /// is attached.
        /// </summary>
        public event SelectCellHandler selectCell;

        /// <summary>
        /// Progress dialog shown while riskCheck runs; CompleteProcess closes it.
        /// </summary>
        private FormAsynchronizeInfo infoform;
        /// <summary>
        /// Last rows read from cst_riskreport; loadGridData builds the grid from it.
        /// </summary>
        private DataTable dtRiskReport = null;

        /// <summary>
        /// Report editor this control checks against; when set, its cellEdited flag makes the
        /// risk-check button ask before running on unsaved data.
        /// </summary>
        public UserControlTaxTab taxTab { get; set; }
        /// <summary>
        /// True while combos and grid are filled in code, so the SelectedIndexChanged,
        /// CellContentClick and CellValueChanged handlers do nothing during that time.
        /// </summary>
        private bool isDataLoading = false;

        /// <summary>
        /// Sheet names in compute_index order, filled by loadData; riskCheck sends them to the
        /// server, and loadGridData passes them to the rich-text formatting.
        /// </summary>
        private List<String> listSheetName;
        /// <summary>
        /// These indexes follow the grid's column order: 2 is the form name, 3 the rich-text risk
        /// item, 6 the status checkbox and 7 the memo.
        /// </summary>
        private int iColumnTabName = 2;
        private int iColumnRiskItem = 3;
        private int iColumnDealStatus = 6;
        private int iColumnMemo = 7;

        /// <summary>
        /// One dialog is kept and reused for every export.
        /// </summary>
        private SaveFileDialog saveFileDialog1 = new SaveFileDialog();
    
        public UserControlRiskCheck()
        {
            InitializeComponent();
            // initUI runs after InitializeComponent because it sets properties on the controls
            // that InitializeComponent creates.
            initUI();
        }

        /// <summary>
        /// Asks the server how many checks remain, using the user's login name and token from
        /// cst_user and the global password. The count changes only when the request succeeds and
        /// the reply has success true. The label is refreshed either way, so a failed reply leaves
        /// the old value, or "?" when none was known.
        /// </summary>
        private void initLeftCount()
        {
            DataTable dtUser = DbHelper.LoadDataBySql("select login_name,token from cst_user where id='" + User_ID + "'", null);
            // JsonConvert.ToString quotes and escapes each value, so credentials that contain
            // quotes or backslashes still give valid JSON.
            String strJsonParam = "{\"ucode\":" + JsonConvert.ToString(dtUser.Rows[0]["login_name"] as string) + ",\"u_pwd\":" + JsonConvert.ToString(Global.User_Pwd) + ",\"vtokenid\":" + JsonConvert.ToString(dtUser.Rows[0]["token"] as string) + "}";
            try
            {
                String result = RequestUtil.requestPost(User_ID, "fk/fk_useract!queryNum.action", strJsonParam, 1024000);
                if (RequestUtil.isSuccess(result))
                {
                    JObject jo = (JObject)JsonTool<Object>.FromJson(result);
                    JValue jbSuccess = (JValue)jo["success"]; //返回结果
                    if (bool.Parse(jbSuccess.Value.ToString()))
                    {
                        iLeftCount = int.Parse(((JValue)jo["synumber"]).Value.ToString());
                    }
                }
                showLeftCount();
            }
            catch (Exception e)
            {
                // Any error from the request or from parsing the reply is reported here, and the
                // count label keeps its old text.
                MessageBox.Show("查询剩余次数失败:" + e.Message, "查询剩余次数", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Export and print both read the visible grid rows, so they are enabled only when at least
        /// one row is shown.
        /// </summary>
        private void updateButtons()
        {
            bool bDataExist = (dataGridView1.Rows.Count > 0);
            buttonExport.Enabled = bDataExist;
            buttonPrint.Enabled = bDataExist;
        }

        private void initUI()
        {
            // The flag is set while the default filters are chosen, so their SelectedIndexChanged
            // handlers do not build the grid before loadData has filled the lists.
            isDataLoading = true;

            comboBoxCheckType.SelectedIndex = 0;
            comboBoxDealStatus.SelectedIndex = 0;
            // The spreadsheet control is shown only while printing is in progress.
            fpSpread1.Visible = false;

            isDataLoading = false;
        }

        /// <summary>
        /// Rebuilds every list in order: report names, sheet names, versions, then the grid. The
        /// flag stays set until the grid is filled, so filter changes made in code do not reload
        /// the grid more than once. The remaining count is then fetched.
        /// </summary>
        public override void  loadData()
        {
            isDataLoading = true;

            comboBoxTableName.Items.Clear();
            // "全部" is always item 0, so index 0 means no report-name filter.
            comboBoxTableName.Items.Add("全部");

            // Grouping by tab_code and tab_name gives each report once, in tab_code order.
            DataTable dtTabName = DbHelper.LoadDataBySql("select tab_name from cst_riskreport where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0 group by tab_code, tab_name order by tab_code ", null);
            if (dtTabName != null && dtTabName.Rows.Count > 0)
            {
                foreach (DataRow row in dtTabName.Rows)
                {
                    comboBoxTableName.Items.Add(row["tab_name"] as string);
                }
                comboBoxTableName.SelectedIndex = 0;
            }
            comboBoxTableName.SelectedIndex = 0;

            listSheetName = new List<string>();
            // Sheet order follows compute_index. riskCheck sends this same order as the tabnames
            // list.
            DataTable dtTabMap = DbHelper.LoadDataBySql("select tab_name from cst_taxtab where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0 order by compute_index");
            foreach (DataRow row in dtTabMap.Rows)
            {
                listSheetName.Add(row["tab_name"] as string);
            }

            comboBoxVersion.Items.Clear();
            // Versions sorted descending, so index 0, selected below, is the highest version. When
            // there is no version, nothing is selected.
            DataTable dtVersion = DbHelper.LoadDataBySql("select riskversion from cst_riskreport where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0 group by riskversion order by riskversion desc");
            if (dtVersion != null && dtVersion.Rows.Count > 0)
            {
                foreach (DataRow row in dtVersion.Rows)
                {
                    comboBoxVersion.Items.Add(row["riskversion"] as string);
                }
                comboBoxVersion.SelectedIndex = 0;
            }
            loadGridData();

            isDataLoading = false;

            // Runs after the flag is cleared because it is a server call and sets no filter
            // controls.
            initLeftCount();
        }

        //加载gridview的数据
        private void loadGridData()
        {
            String version = comboBoxVersion.Text;
            String tabName = comboBoxTableName.Text;
            String strCheckType = comboBoxCheckType.Text;
            String strDealStatus = comboBoxDealStatus.Text;

            // Combo text maps to the stored codes, with -99 meaning no filter: 提示类 is 0 and 必改类 is
            // 1. Any other text maps to 2, which the grid shows as 风控类.
            int iCheckType = strCheckType.Equals("全部") ? -99 : (strCheckType.Equals("提示类") ? 0 : (strCheckType.Equals("必改类") ? 1 : 2));
            // Every status other than "全部" and "未处理" counts as handled (1). The grid later shows
            // status 0 as unchecked and any other value as checked.
            int iDealStatus = strDealStatus.Equals("全部") ? -99 : (strDealStatus.Equals("未处理") ? 0 : 1);

            dataGridView1.Rows.Clear();
            // A null checktype, dealstatus or isrecordprompt is read as 0.
            dtRiskReport = DbHelper.LoadDataBySql("select id, tab_code,tab_name,riskversion,riskitem,riskformula,dealsuggestion, policy, riskresult,riskdesc,ifnull(checktype,0) as checktype,ifnull(dealstatus,0) as dealstatus,dealdesc, ifnull(isrecordprompt,0) as isrecordprompt from cst_riskreport where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0");

            if (dtRiskReport != null && dtRiskReport.Rows.Count > 0)
            {
                // i counts only the rows added, and the grid was cleared first, so Rows[i] is
                // always the row just added. For example, if the third table row is the first to
                // pass the filters, it becomes grid row 0 with serial 1.
                int i = 0;
                foreach (DataRow row in dtRiskReport.Rows)
                {
                    String sTabName = row["tab_name"] as string;
                    String riskversion = row["riskversion"] as string;
                    if (!riskversion.Equals(version))
                    {
                        continue;
                    }
                    int iCheckTypeGrid = int.Parse(row["checktype"].ToString());
                    int iDealStatusGrid = int.Parse(row["dealstatus"].ToString());
                    int iIsRecordPrompt = int.Parse(row["isrecordprompt"].ToString());
                    if (!(tabName.Equals("全部") || tabName.Equals(sTabName)))
                    {
                        continue;
                    }
                    if (!(iCheckType == -99 || iCheckType == iCheckTypeGrid))
                    {
                        continue;
                    }
                    if (!(iDealStatus == -99 || iDealStatus == iDealStatusGrid))
                    {
                        continue;
                    }
                    if (checkBoxIsRecordPrompt.Checked && iIsRecordPrompt != 1) //仅显示备案提示
                    {
                        continue;
                    }

                    dataGridView1.Rows.Add();
                    // The hidden id column holds the primary key that the status and memo handlers
                    // use to update the row.
                    dataGridView1.Rows[i].Cells[0].Value = row["id"] as string;
                    dataGridView1.Rows[i].Cells[1].Value = (i + 1);
                    dataGridView1.Rows[i].Cells[2].Value = row["tab_name"] as string;
                    // The risk item is turned into rich text by RichTextBoxTool, with the
                    // sheet-name list and two sizes and colours as input. Print and export later
                    // strip it back to plain text.
                    dataGridView1.Rows[i].Cells[3].Value = RichTextBoxTool.dealRichText(row["riskitem"] as string, listSheetName, 9, Color.Black, 9, Color.Red);
                    String sRiskDesc = row["riskdesc"] as string;
                    // ASCII angle brackets are replaced by full-width look-alikes. The same is
                    // done for the suggestion and policy columns below, so none of these texts
                    // contains the < and > characters.
                    sRiskDesc = string.IsNullOrEmpty(sRiskDesc) ? "" : sRiskDesc.Replace(">", "＞").Replace("<", "＜");
                    dataGridView1.Rows[i].Cells[4].Value = sRiskDesc; //风险说明
                    String sDealSuggestion = row["dealsuggestion"] as string;
                    sDealSuggestion = string.IsNullOrEmpty(sDealSuggestion) ? "" : sDealSuggestion.Replace(">", "＞").Replace("<", "＜");
                    dataGridView1.Rows[i].Cells[5].Value = sDealSuggestion;
                    dataGridView1.Rows[i].Cells[6].Value = iDealStatusGrid == 0 ? false : true;       //处理状态
                    dataGridView1.Rows[i].Cells[7].Value = row["dealdesc"] as string;
                    dataGridView1.Rows[i].Cells[8].Value = (iCheckTypeGrid == 1 ? "必改类" : (iCheckTypeGrid == 0 ? "提示类" : "风控类"));
                    String sPolicy = row["policy"] as string;
                    sPolicy = string.IsNullOrEmpty(sPolicy) ? "" : sPolicy.Replace(">", "＞").Replace("<", "＜");
                    dataGridView1.Rows[i].Cells[9].Value = sPolicy;  //政策依据
                    i++;

                }
                dataGridView1.EndEdit();
            }

            // Shows the count of rows after filtering, not the count read from the table.
            labelMsg.Text = "共 " + dataGridView1.Rows.Count + " 条";
            updateButtons();
        }

        /// <summary>
        /// Refresh reloads everything, including the lists and the remaining count, not just the
        /// grid.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            loadData();
        }

        private void comboBoxTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isDataLoading)
            {
                loadGridData();
            }
        }

        private void comboBoxCheckType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isDataLoading)
            {
                loadGridData();
            }
        }

        private void comboBoxDealStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isDataLoading)
            {
                loadGridData();
            }
        }

        /// <summary>
        /// Serial numbers are set in load order, so after the user sorts by a column they are set
        /// again to match the new row positions.
        /// </summary>
        private void dataGridView1_Sorted(object sender, EventArgs e)
        {
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                dataGridView1.Rows[i].Cells[1].Value = (i + 1);
            }
        }

        /// <summary>
        /// Fills the report template with the visible grid rows and prints it. The spreadsheet
        /// control is shown while this runs and hidden again afterwards, whether printing succeeds
        /// or fails. If the template cannot be opened, the method stops and hides the control.
        /// </summary>
        private void buttonPrint_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 0)
            {
                fpSpread1.Visible = true;
                try
                {
                    //打开EXCEL文件
                    if (!SpreadTool.OpenExcelFile(fpSpread1, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"excelfile/fkjcbg.xlsx"), FarPoint.Excel.ExcelOpenFlags.TruncateEmptyRowsAndColumns, "风控报告模板"))
                    {
                        fpSpread1.Visible = false;
                        return;
                    }
                    fpSpread1.ActiveSheet = fpSpread1.Sheets[0];

                    //增加行数
                    int irow = dataGridView1.Rows.Count + 2;
                    // Template rows 0 and 1 are kept, and data starts at sheet row 2. For example,
                    // three grid rows give RowCount 5, and sheet rows 2 to 4 take grid rows 0 to
                    // 2.
                    fpSpread1.Sheets[0].RowCount = irow;

                    DOMParser parse = new DOMParser();
                    for (int i = 2; i < irow; i++)
                    {

                        DataGridViewRow row = dataGridView1.Rows[i - 2];
                        fpSpread1.Sheets[0].Cells[i, 0].Value = row.Cells[1].Value;   //序号
                        fpSpread1.Sheets[0].Cells[i, 1].Value = row.Cells[2].Value;   //表单名称
                        String value = row.Cells[3].Value as string;                  //富文本框中的值
                        String outStr = "";
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Cell 3 holds rich-text markup. Joining the InnerText of its
                            // top-level nodes gives the plain text written to the sheet.
                            DOMNode rvalue = parse.parse_text(value);
                            foreach (DOMNode node in rvalue.Nodes)
                            {
                                outStr += node.InnerText;
                            }
                        }
                        fpSpread1.Sheets[0].Cells[i, 2].Value = outStr;                  //检查项目
                        fpSpread1.Sheets[0].Cells[i, 3].Value = row.Cells[4].Value;      //风险说明
                        fpSpread1.Sheets[0].Cells[i, 4].Value = row.Cells[5].Value;      //处理建议
                        // The checkbox value is cast straight to bool, because loadGridData always
                        // stores true or false in this column.
                        fpSpread1.Sheets[0].Cells[i, 5].Value = ((bool)row.Cells[6].Value ? "已处理" : "未处理");  //处理状态
                        fpSpread1.Sheets[0].Cells[i, 6].Value = row.Cells[7].Value;      //备注
                        fpSpread1.Sheets[0].Cells[i, 7].Value = row.Cells[8].Value;      //风险类型
                        fpSpread1.Sheets[0].Cells[i, 8].Value = row.Cells[9].Value;      //政策依据
                    }


                    SpreadTool.print(fpSpread1, true, true, false);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("打印失败:" + ex.Message);
                }
                fpSpread1.Visible = false;
            }
        }

        /// <summary>
        /// Builds the same sheet as printing, but in a spreadsheet created from the template, and
        /// also fits each row's height to its content. It then asks where to save, naming the file
        /// after the company's unitcode and unitname from cst_corp. Nothing is written if the
        /// dialog is cancelled.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 0)
            {

                //从模板创建新的EXCEL
                FarPoint.Win.Spread.FpSpread tempFpSpread = SpreadTool.GetSpreadInstane(@"excelfile/fkjcbg.xlsx");
                tempFpSpread.ActiveSheet = tempFpSpread.Sheets[0];

                //增加行数
                int irow = dataGridView1.Rows.Count + 2;
                tempFpSpread.Sheets[0].RowCount = irow;

                DOMParser parse = new DOMParser();
                for (int i = 2; i < irow; i++)
                {

                    DataGridViewRow row = dataGridView1.Rows[i - 2];
                    tempFpSpread.Sheets[0].Cells[i, 0].Value = row.Cells[1].Value;   //序号
                    tempFpSpread.Sheets[0].Cells[i, 1].Value = row.Cells[2].Value;   //表单名称
                    String value = row.Cells[3].Value as string;                  //富文本框中的值
                    String outStr = "";
                    if (!string.IsNullOrEmpty(value))
                    {
                        DOMNode rvalue = parse.parse_text(value);
                        foreach (DOMNode node in rvalue.Nodes)
                        {
                            outStr += node.InnerText;
                        }
                    }
                    tempFpSpread.Sheets[0].Cells[i, 2].Value = outStr;                  //检查项目
                    tempFpSpread.Sheets[0].Cells[i, 3].Value = row.Cells[4].Value;      //风险说明
                    tempFpSpread.Sheets[0].Cells[i, 4].Value = row.Cells[5].Value;      //处理建议
                    tempFpSpread.Sheets[0].Cells[i, 5].Value = ((bool)row.Cells[6].Value ? "已处理" : "未处理");  //处理状态
                    tempFpSpread.Sheets[0].Cells[i, 6].Value = row.Cells[7].Value;      //备注
                    tempFpSpread.Sheets[0].Cells[i, 7].Value = row.Cells[8].Value;      //风险类型
                    tempFpSpread.Sheets[0].Cells[i, 8].Value = row.Cells[9].Value;      //政策依据
                    // GetPreferredHeight sizes the row to its wrapped text, so long descriptions
                    // show in full in the exported file.
                    tempFpSpread.Sheets[0].Rows[i].Height = tempFpSpread.Sheets[0].Rows[i].GetPreferredHeight(); //调整行高
                }

                //导出EXCEL
                DataTable corpTable = DbHelper.LoadDataBySql("select * from cst_corp where id='" + Corp_ID + "'");
                saveFileDialog1.Filter = "Excel文件(*.xlsx)|*.xlsx";
                string dirstr = saveFileDialog1.InitialDirectory;
                // A backslash is put before the name only when the dialog has an initial
                // directory.
                saveFileDialog1.FileName = (string.IsNullOrEmpty(dirstr) ? "" : @"\") + corpTable.Rows[0]["unitcode"] + "_" + corpTable.Rows[0]["unitname"] + "风控检查报告.xlsx";
                saveFileDialog1.Title = "导出风险报告";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SpreadTool.SaveExcelFile(tempFpSpread, saveFileDialog1.FileName, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat, true, "风控报告");
                }
            }
        }

        /// <summary>
        /// Double-clicking a risk item raises selectCell with the text under the mouse, but only
        /// when that text contains a cell reference. Header clicks (RowIndex -1) and other columns
        /// are ignored.
        /// </summary>
        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == iColumnRiskItem && e.RowIndex >= 0)
            {
                DataGridViewRichTextBoxCell cell = (DataGridViewRichTextBoxCell)dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
                String dbClickText = cell.getMouseDBClickText();
                if (!string.IsNullOrEmpty(dbClickText))
                {
                    // The text is padded with spaces so that a reference at its start or end still
                    // meets the rule that a terminator must follow. The pattern is an optional $,
                    // one letter, an optional $, one or two digits, then an operator, closing
                    // bracket, comma, colon, comparison sign or whitespace. For example, "B12"
                    // becomes " B12 ", which matches "B12 ".
                    MatchCollection matchCollection = Regex.Matches(" " + dbClickText + " ", @"((\$)?[a-zA-Z]{1}(\$)?[0-9]{1,2}[\+\-\*\/\)\,\:\=\>\<\s])");
                    if (matchCollection.Count > 0)
                    {
                        if (selectCell != null)
                        {
                            // Text shorter than four characters is taken as a bare cell name and
                            // prefixed with this row's form name and "!". For example, "C5"
                            // becomes "<form name>!C5".
                            if (dbClickText.Length < 4) //无表单信息，只包含单元名字，则加入表单信息
                            {
                                dbClickText = dataGridView1.Rows[e.RowIndex].Cells[iColumnTabName].Value + "!" + dbClickText;
                            }
                            selectCell(dbClickText);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when a saved report file exists for this company and year, and asks for
        /// confirmation if the report editor has unsaved edits. The user must sign in again; that
        /// password is stored for riskCheck to use. riskCheck then starts on a background thread
        /// through delegate BeginInvoke, and the modal progress form opens here.
        /// </summary>
        private void buttonRiskCheck_Click(object sender, EventArgs e)
        {
            DataTable dtTaxTab = DbHelper.LoadDataBySql("select * from cst_taxtab where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0");
            if (dtTaxTab == null || dtTaxTab.Rows.Count == 0)
            {
                MessageBox.Show("报表未保存，不能做风控检查!", "风控检查", MessageBoxButtons.OK);
                return;
            }
            String bakfilePath = dtTaxTab.Rows[0]["taxtabfile"] as string;
            if (string.IsNullOrEmpty(bakfilePath))
            {
                MessageBox.Show("报表未保存，不能做风控检查!", "风控检查", MessageBoxButtons.OK);
                return;
            }
            if (taxTab != null && taxTab.cellEdited)
            {
                if (MessageBox.Show("报表界面有编辑过且未保存的数据，未保存数据不能参与风控检查，继续吗？", "是否继续风控检查", MessageBoxButtons.YesNo)
                    != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
            }

            FormSecondLogin form = new FormSecondLogin();
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // riskCheck reads this global rather than the login password, so it must be set before
            // the background call starts.
            Global.RiskCheckUser_Pwd = form.userpwd;
         
            //调用异步方法
            MethodInvoker method = new MethodInvoker(riskCheck);
            // CompleteProcess posts its work back to this control with BeginInvoke. That work runs
            // only once the UI thread handles messages, which first happens inside
            // infoform.ShowDialog below, so infoform is assigned before the callback closes it.
            method.BeginInvoke(new AsyncCallback(CompleteProcess), null);

            //弹出进度条
            infoform = new FormAsynchronizeInfo("风控检查", "正在执行风控检查，请您耐心等待.......", true , 60);
            infoform.ShowDialog();
        }

        //风控检查完成方法
        private void CompleteProcess(IAsyncResult result)
        {
            // The callback runs on a worker thread, so closing the dialog and reloading the
            // controls is marshalled to the UI thread.
            this.BeginInvoke(new MethodInvoker(() =>
            {

                infoform.Close();
                // loadData also fetches the remaining count again. showLeftCount below also shows
                // the value riskCheck took from the calformula reply.
                loadData();
                 updateJD_Base();
                showLeftCount();
            }));

        }

        //更新剩余次数显示
        private void showLeftCount()
        {
            // A negative count shows as "?". For example, -1 shows "剩余次数 ? 次…" and 5 shows "剩余次数 5
            // 次…".
            labelLeftCount.Text = "剩余次数 " + (iLeftCount >= 0 ? iLeftCount.ToString() : "?") + " 次, 您可以点击链接充值。";
        }

        /// <summary>
        /// Runs the check in two server calls. The first sends the credentials and sheet list, and
        /// gets back the cell names the checks need. Their values are read from the saved report
        /// file, or computed by FormulaTool, and sent in a second call as rptmap. Results are then
        /// inserted as a new version in cst_riskreport, keeping earlier handling notes.
        /// </summary>
        private void riskCheck()
        {
            FarPoint.Win.Spread.FpSpread fpSpread = new FarPoint.Win.Spread.FpSpread();
            DataTable dtTaxTab = DbHelper.LoadDataBySql("select * from cst_taxtab where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0");
            if (dtTaxTab == null || dtTaxTab.Rows.Count == 0)
            {
                return;
            }
            String bakfilePath = dtTaxTab.Rows[0]["taxtabfile"] as string;
            // The saved report file is opened with a password that RequestUtil.encodeStr derives
            // from the company id. If opening fails, the method returns without contacting the
            // server.
            if (!SpreadTool.OpenXMLFileWithPassword(fpSpread, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, bakfilePath), RequestUtil.encodeStr(Corp_ID, Corp_ID, 2048), "打开报表文件"))
            {
                return;
            }

            DataTable dtUser = DbHelper.LoadDataBySql("select login_name,token from cst_user where id='" + User_ID + "'");

            String strSheetList = "";
            // Builds a comma-separated list of quoted JSON strings. For example, sheets A and B
            // give "A","B", which goes inside the tabnames brackets.
            foreach (string sheetName in listSheetName)
            {
                strSheetList += (strSheetList.Length > 0 ? "," : "") + JsonConvert.ToString(sheetName);
            }

            // The isrecordprompt field is added only when the checkbox is ticked. The same goes
            // for the second request below.
            String strJsonParam = "{\"ucode\":" + JsonConvert.ToString(dtUser.Rows[0]["login_name"] as string) + ",\"u_pwd\":" + JsonConvert.ToString(Global.RiskCheckUser_Pwd) + ",\"vtokenid\":" + JsonConvert.ToString(dtUser.Rows[0]["token"] as string) + ",\"tabnames\":[" + strSheetList + "]"
                + (checkBoxIsRecordPrompt.Checked ? ",\"isrecordprompt\":1" : "")  //是否仅查询备案提示
                + "}";


            try
            {
                String result = RequestUtil.requestPost(User_ID, "fk/fk_riskrpt!query.action", strJsonParam, 1024000);
                if (RequestUtil.isSuccess(result))
                {
                    JObject jo = (JObject)JsonTool<Object>.FromJson(result);
                    // The data array of the first reply holds plain string cell names, each read
                    // with a cast to JValue.
                    JArray ja = (JArray)jo["data"];

                     strJsonParam = "{\"ucode\":" + JsonConvert.ToString(dtUser.Rows[0]["login_name"] as string) + ",\"u_pwd\":" + JsonConvert.ToString(Global.RiskCheckUser_Pwd) + ",\"vtokenid\":" + JsonConvert.ToString(dtUser.Rows[0]["token"] as string) + ",\"tabnames\":[" + strSheetList + "],"
                         + (checkBoxIsRecordPrompt.Checked ? "\"isrecordprompt\":1," : "")  //是否仅查询备案提示
                         + "\"rptmap\":{"; 
                    Dictionary<String, String> collMELTATIXExp = new Dictionary<String, String>();
                    for (int i = 0; i < ja.Count; i++)
                    {
                        JValue jvObj = (JValue)ja[i];
                        String cellname = (String)jvObj.Value;
                        // Names that FormulaTool recognises as its formulas are computed from the
                        // database for this company and year. They are not read from the
                        // spreadsheet.
                        if (FormulaTool.containsMELTATIXFormula(cellname))
                        {
                            collMELTATIXExp.Add(cellname, "" + FormulaTool.calculateMELTATIXFormula(cellname, Corp_ID, IYear, listSheetName));
                            continue;
                        }
                        FarPoint.Win.Spread.Cell cell = SpreadTool.locateByCellName(fpSpread, cellname);
                        // A missing cell, or a cell with no value, is sent as "0".
                        if (cell == null || cell.Value == null)
                        {
                            collMELTATIXExp.Add(cellname, "0");
                            continue;
                        }
                        String cellValue = null;
                        Object cellObj = cell.Value;
                        if (cellObj is String)
                        {
                            // Both ASCII and full-width spaces are removed from text values.
                            cellValue = ((String)cellObj).Replace(" ", "").Replace("　", "");
                        }
                        else if (cellObj is double)
                        {
                            double d = (double)cellObj;
                            // Doubles are written without digit grouping, with at least one
                            // integer digit and at most eight decimals. For example, 1234.5
                            // becomes "1234.5" and 0.125 becomes "0.125".
                            cellValue = d.ToString("######################################0.########");
                        }
                        else
                        {
                            // Other values also have commas removed, so a grouped number such as
                            // "1,234" is sent as "1234".
                            cellValue = cellObj.ToString().Replace(" ", "").Replace("　", "").Replace(",", "");
                        }
                        // A value that is empty after cleaning is sent as "0", the same as a
                        // missing cell.
                        if (string.IsNullOrEmpty(cellValue))
                        {
                            collMELTATIXExp.Add(cellname, "0");
                        }
                        else
                        {
                            collMELTATIXExp.Add(cellname, cellValue);
                        }
                    }
                    int count = 0;
                    foreach (String key in collMELTATIXExp.Keys)
                    {
                        // Cell names and values are written as JSON strings, escaped where needed.
                        strJsonParam += (count++ == 0 ? "" : ",") + JsonConvert.ToString(key) + ":" + JsonConvert.ToString(collMELTATIXExp[key]);
                    }
                    strJsonParam += "}}";

                    result = RequestUtil.requestPost(User_ID, "fk/fk_riskrpt!calformula.action", strJsonParam, 1024000);

                    jo = (JObject)JsonTool<Object>.FromJson(result);
                    // If the reply has no msg field, the raw reply text is used as the message.
                    String msg = (jo["msg"] == null ? result : ((JValue)jo["msg"]).Value as string);
                    // A reply with no success field, or with success false, ends the check after
                    // showing the message, and nothing is written to the database.
                    if (jo["success"] == null)
                    {
                        MessageBox.Show("风控检查失败 : " + msg, "风控检查", MessageBoxButtons.OK);
                        return;
                    }
                    String success = ((JValue)jo["success"]).Value.ToString();
                    if (!bool.Parse(success))
                    {
                        MessageBox.Show("风控检查失败 : " + msg, "风控检查", MessageBoxButtons.OK);
                        return;
                    }
                    ja = (JArray)jo["data"];
                    String rptversionno = ((JValue)jo["rptversionno"]).Value as string; 

                    //取出数据库里本年本单位最新的版本的处理状态，作为风险检查后的返回数据的的处理状态
                    Dictionary<String, DataRow> collOldDealStatus = new Dictionary<String, DataRow>();
                    // This runs before any insert, so max(riskversion) is the previous latest
                    // version, whose handling notes are carried over to the new one.
                    DataTable dtRiskVersion = DbHelper.LoadDataBySql("select max(riskversion) as riskversion from cst_riskreport where ifnull(dr,0) = 0 and corp_id='" + Corp_ID + "' and import_year=" + IYear);
                    if (dtRiskVersion != null && dtRiskVersion.Rows.Count > 0)
                    {
                        // Only rows already marked handled or carrying a memo are loaded, keyed by
                        // trimmed serverid. Rows with no serverid are skipped.
                        dtRiskVersion = DbHelper.LoadDataBySql("select serverid, dealstatus, dealdesc from cst_riskreport where ifnull(dr,0) = 0 and corp_id='" + Corp_ID + "' and import_year=" + IYear
                            + " and riskversion=(select max(riskversion) from cst_riskreport where ifnull(dr,0) = 0 and corp_id='" + Corp_ID + "' and import_year=" + IYear + ")"
                            + " and (dealstatus=1 or dealdesc is not null)");
                        foreach (DataRow row in dtRiskVersion.Rows)
                        {
                            String serverid = row["serverid"] as string;
                            if (!string.IsNullOrEmpty(serverid))
                            {
                                collOldDealStatus.Add(serverid.Trim(), row);
                            }
                        }
                    }

                    //再将新的风险检查结果保存到数据库里
                    for (int i = 0; i < ja.Count; i++)
                    {
                        // Each result gets a new local id and takes rptversionno as its version.
                        // The riskitem, riskdesc, dealsuggestion and policy fields become "" when
                        // missing.
                        JObject joObj = (JObject)ja[i];
                        String serverid = ((JValue)joObj["id"]).Value as string;
                        serverid = serverid.Trim();
                        Dictionary<String, Object> param = new Dictionary<String, Object>();
                        param.Add("id", IdTool.GuidTo18String());
                        param.Add("serverid", serverid);
                        param.Add("import_year", IYear);
                        param.Add("corp_id", Corp_ID);
                        param.Add("riskversion", rptversionno);
                        param.Add("tab_code", ((JValue)joObj["tab_code"]).Value);
                        param.Add("tab_name", ((JValue)joObj["tab_name"]).Value);
                        param.Add("riskitem", ((JValue)joObj["riskitem"]) == null ? "" : ((JValue)joObj["riskitem"]).Value);
                        param.Add("riskdesc", ((JValue)joObj["riskdesc"]) == null ? "" : ((JValue)joObj["riskdesc"]).Value);
                        param.Add("dealsuggestion", ((JValue)joObj["dealsuggestion"]) == null ? "" : ((JValue)joObj["dealsuggestion"]).Value);
                        param.Add("policy", ((JValue)joObj["policy"]) == null ? "" : ((JValue)joObj["policy"]).Value);
                        param.Add("checktype", ((JValue)joObj["checktype"]).Value);

                        // A result whose serverid matched a previous row gets that row's status
                        // and memo. For others these columns are not written.
                        if (collOldDealStatus.ContainsKey(serverid))
                        {
                            param.Add("dealstatus", collOldDealStatus[serverid]["dealstatus"]);
                            param.Add("dealdesc", collOldDealStatus[serverid]["dealdesc"]);
                        }
                        param.Add("isrecordprompt", ((JValue)joObj["isrecordprompt"]).Value);
                        DbHelper.InsertData("cst_riskreport", param);
                    }

                    // The calformula reply carries the new remaining count. It is stored here and
                    // shown by CompleteProcess.
                    iLeftCount = int.Parse(((JValue)jo["synumber"]).Value.ToString());

                    // Sixty or more returned items add a note asking the user to correct the
                    // filled-in data.
                    MessageBox.Show("风控检查成功, 返回信息" + ja.Count + "条!" + (ja.Count >= 60 ? "您填报的数据不合理，请正确填报" : ""), "风控检查", MessageBoxButtons.OK);




                }
                else
                {
                    // A failed first request whose reply contains this text sets the count to 0,
                    // so the label shows no checks left.
                    if (result.Contains("超过最大的使用数"))
                    {
                        iLeftCount = 0;
                    }
                    MessageBox.Show("风控检查失败:" + RequestUtil.getRetMsg(result));
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show("风控检查失败:" + e1.Message);
            }
        }

        private void comboBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isDataLoading)
            {
                loadGridData();
            }
        }

        /// <summary>
        /// Saves a status checkbox change straight to the database row named by the hidden id.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (!isDataLoading)
            {
                if (e.ColumnIndex == iColumnDealStatus)
                {
                    int i = e.RowIndex;
                    if (i >= 0 && i < dataGridView1.Rows.Count)
                    {
                        Dictionary<String, Object> cndParam = new Dictionary<string, object>();
                        cndParam.Add("id", dataGridView1.Rows[i].Cells[0].Value);
                        Dictionary<String, Object> valParam = new Dictionary<string, object>();
                        // EditedFormattedValue is read because, during a content click, the
                        // checkbox's new state has not yet been committed to Value.
                        int dealstatus = ((bool)dataGridView1.Rows[i].Cells[iColumnDealStatus].EditedFormattedValue) ? 1 : 0;
                        valParam.Add("dealstatus", dealstatus);
                        DbHelper.UpdateTable("cst_riskreport", cndParam, valParam);

                        dtRiskReport = DbHelper.LoadDataBySql("select id, tab_code,tab_name,riskitem,riskresult,riskdesc,checktype,ifnull(checktype,0) as checktype,ifnull(dealstatus,0) as dealstatus,dealdesc, ifnull(isrecordprompt,0) as isrecordprompt  from cst_riskreport where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0");
                        String strDealStatus = comboBoxDealStatus.Text;
                        // Under "全部" the changed row still passes the filter, so the grid is kept.
                        // Under a specific status the row no longer matches, so the grid is
                        // rebuilt.
                        if (!strDealStatus.Equals("全部"))
                        {
                            loadGridData();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Saves an edited memo to the same database row, found through the hidden id. Changes in
        /// other columns are ignored.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!isDataLoading)
            {
                if (e.ColumnIndex == iColumnMemo)
                {
                    int i = e.RowIndex;
                    if (i >= 0 && i < dataGridView1.Rows.Count)
                    {
                        Dictionary<String, Object> cndParam = new Dictionary<string, object>();
                        cndParam.Add("id", dataGridView1.Rows[i].Cells[0].Value);
                        Dictionary<String, Object> valParam = new Dictionary<string, object>();
                        String dealdesc = dataGridView1.Rows[i].Cells[iColumnMemo].Value as string;
                        valParam.Add("dealdesc", dealdesc);
                        DbHelper.UpdateTable("cst_riskreport", cndParam, valParam);

                        dtRiskReport = DbHelper.LoadDataBySql("select id, tab_code,tab_name,riskitem,riskresult,riskdesc,checktype,ifnull(checktype,0) as checktype,ifnull(dealstatus,0) as dealstatus,dealdesc,ifnull(isrecordprompt,0) as isrecordprompt  from cst_riskreport where corp_id='" + Corp_ID + "' and import_year=" + IYear + " and ifnull(dr,0)=0");
                    }

                }
            }
        }

        /// <summary>
        /// Reloads the grid after a mouse click on the checkbox, by which time the checkbox shows
        /// its new state.
        /// </summary>
        private void checkBoxIsRecordPrompt_MouseUp(object sender, MouseEventArgs e)
        {
            if (!isDataLoading)
            {
                loadGridData();
            }
        }

        /// <summary>
        /// Opens the recharge page through the shell's default handler.
        /// </summary>
        private void labelLeftCount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("www.vendor.example/incrementService/QJ01.html");
        }

    }
}
