using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using MELTATIX.shuitongapp.Utils;
using FarPoint.Excel;
using FarPoint.Win.Spread;

namespace MELTATIX.shuitongapp.UserControls
{
    public class UserControlAssetDetail : BaseUserControl

    {
        private Dictionary<string, object> DicAsset_Detail;
        #region 组件设计器生成的代码

        /// <summary>
        /// 组件设计器生成的代码
        /// </summary>
        private IContainer components = null;
        private DataGridView dataGridView1;
        private Panel panel2;
        private Panel panel3;
        private Button buttonAssetDetailDownload;
        private Button buttonAssetDetailImport;
        private DataGridViewTextBoxColumn ColumnAsset_Number;
        private DataGridViewTextBoxColumn ColumnAsset_type_name;
        private DataGridViewTextBoxColumn ColumnAsset_property;
        private DataGridViewTextBoxColumn ColumnOri_value;
        private DataGridViewTextBoxColumn ColumnDeprociation_expense;
        private DataGridViewTextBoxColumn ColumnTotal_expense;

        #endregion

        // 构造函数
        public UserControlAssetDetail()
        {
            InitializeComponent();
            initAssetDetail();
        }

        // SQL 字符串转义
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        // 初始化
        private void initAssetDetail()
        {
            DicAsset_Detail = new Dictionary<string, object>();

            DataTable dtAssetDetail = DbHelper.LoadDataBySql("select * from cst_asset_detail where ifnull(dr,0)=0", null);
            foreach (DataRow dr in dtAssetDetail.Rows)
            {
                DicAsset_Detail.Add((dr["asset_number"] as string).Trim(), dr);
            }
        }

        // 重载虚方法:加载数据
        public override void loadData()
        {
            // 清空表格数据
            dataGridView1.Rows.Clear();

            // 显示计算结果
            DataTable resultDt = DbHelper.LoadDataBySql("select b.asset_number, b.asset_type_name, b.asset_property, a.ori_value, a.deprociation_expense, a.total_expense from cst_asset_detail_accrual a, cst_asset_detail b where a.asset_id=b.id and a.corp_id='"
                + EscapeSql(Corp_ID) + "' and a.import_year=" + IYear + " and ifnull(a.dr,0)=0 order by b.asset_number", null);
            if (resultDt != null && resultDt.Rows.Count > 0)
            {
                int count = 0;
                decimal results;
                foreach (DataRow row in resultDt.Rows)
                {
                    dataGridView1.Rows.Add();
                    dataGridView1.Rows[count].Cells[0].Value = row["asset_number"];
                    dataGridView1.Rows[count].Cells[1].Value = row["asset_type_name"];
                    dataGridView1.Rows[count].Cells[2].Value = row["asset_property"];

                    results = decimal.Parse(row["ori_value"].ToString());
                    results = Math.Round(results, 2);
                    dataGridView1.Rows[count].Cells[3].Value = results;
                    results = decimal.Parse(row["deprociation_expense"].ToString());
                    results = Math.Round(results, 2);
                    dataGridView1.Rows[count].Cells[4].Value = results;
                    results = decimal.Parse(row["total_expense"].ToString());
                    results = Math.Round(results, 2);
                    dataGridView1.Rows[count].Cells[5].Value = results;

                    count++;
                }
            }
        }

        // 下载模板
        private void buttonAssetDetailDownload_Click(object sender, System.EventArgs e)
        {
            DownloadTool.downloadTempletFile("zcmxfse.xlsx", "资产折旧（摊销）明细表.xlsx");
        }

        // 导入数据
        private void buttonAssetDetailImport_Click(object sender, System.EventArgs e)
        {
            // 如果未建立目录，提示先建立目录
            if (string.IsNullOrEmpty(this.Corp_ID))
            {
                MessageBox.Show("请先创建公司目录!", "导入数据", MessageBoxButtons.OK);
                return;
            }

            // 如果导入数据已经存在，提示重新导入
            DataTable dt = DbHelper.LoadDataBySql("select * from cst_asset_detail_accrual where corp_id='" + EscapeSql(this.Corp_ID) + "' and import_year=" + IYear + " and ifnull(dr,0)=0", null);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (MessageBox.Show("已经有旧导入数据存在，重新导入数据吗?",
                    "导入数据", MessageBoxButtons.YesNo) != DialogResult.Yes) 
                    return;
            }

            // 初始化
            DataSource.resetDataSource("gdzc", IYear);

            // 找Excel，导入数据
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Excel文件(*.xlsx)|*.xlsx";
            openFileDialog.Title = "打开资产明细发生额Excel文件";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                FpSpread od_spread = SpreadTool.GetSpreadInstane();
                if (SpreadTool.OpenExcelFile(od_spread, openFileDialog.FileName, ExcelOpenFlags.DefaultValues, "资产明细发生额") == false)
                {
                    return;
                }

                #region 获取资产明细发生额
                // 获取 资产明细 数据来源
                SheetView od_sheetView = null;
                int tb_start_row = -1;
                foreach (SheetView tmp_sheet in od_spread.Sheets)
                {
                    for (int i = 0; i < tmp_sheet.RowCount; i++)
                    {
                        string tmp_str = tmp_sheet.GetText(i, 0);
                        if (tmp_str.Contains("资产类别编码"))
                        {
                            od_sheetView = tmp_sheet;
                            tb_start_row = i + 1;
                            break;
                        }
                    }
                }
                #endregion

                if (od_sheetView == null)
                {
                    MessageBox.Show("未找到资产明细发生额数据!");
                    return;
                }

                List<Dictionary<string,object>> dicResult=new List<Dictionary<string, object>>();
                string notFindCode = "";

                try
                {
                    List<string> ListContainCode = new List<string>();

                    for (int i = tb_start_row; i < od_sheetView.RowCount; i++)
                    {
                        var cell = od_sheetView.GetText(i, 0).Trim(); // 资产类别编码
                        if (string.IsNullOrEmpty(cell))
                        {
                            break;
                        }
                        if (!DicAsset_Detail.ContainsKey(cell))
                        {
                            notFindCode= notFindCode + (notFindCode.Length > 0 ? ",": "")+cell;
                            continue;
                        }
                        if (ListContainCode.Contains(cell))
                        {
                            MessageBox.Show("资产类别编号“"+cell+"”重复！", "资产明细发生额导入", MessageBoxButtons.OK);
                            return;
                        }
                        ListContainCode.Add(cell);

                        DataRow row = (DataRow)DicAsset_Detail[cell];

                        Dictionary<string,object> dicTrf=new Dictionary<string, object>();
                        dicTrf.Add("id",IdTool.GuidTo18String());
                        dicTrf.Add("corp_id",this.Corp_ID);
                        dicTrf.Add("import_year",this.IYear);
                        dicTrf.Add("asset_id",row["id"]);

                        var tmp3 = od_sheetView.GetText(i, 3).Trim().Replace(",", ""); // 原值
                        decimal cell3 = (string.IsNullOrEmpty(tmp3)) ? 0 : decimal.Parse(tmp3);

                        dicTrf.Add("ori_value",cell3);

                        var tmp4 = od_sheetView.GetText(i, 4).Trim().Replace(",", ""); // 本年计提折旧/摊销额
                        decimal cell4 = (string.IsNullOrEmpty(tmp4)) ? 0 : decimal.Parse(tmp4);

                        dicTrf.Add("deprociation_expense",cell4);

                        var tmp5 = od_sheetView.GetText(i, 5).Trim().Replace(",", ""); // 累计折旧/摊销额
                        decimal cell5 = (string.IsNullOrEmpty(tmp5)) ? 0 : decimal.Parse(tmp5);

                        dicTrf.Add("total_expense", cell5);

                        dicTrf.Add("dr",0);

                        dicResult.Add(dicTrf);
                    }

                    if(notFindCode.Length>0)
                    {
                        MessageBox.Show("资产类别编码 '"+notFindCode+"' 不是预制编码，请调整导入数据！");
                    }
                    else if (dicResult.Count > 0)
                    {
                        // 删除目录下已经存在的数据
                        DbHelper.Execute("delete from cst_asset_detail_accrual where corp_id='" + EscapeSql(Corp_ID) + "' and import_year=" + IYear + " and ifnull(dr,0)=0", null);

                        // 导入数据
                        foreach (Dictionary<string,object> dicTrf in dicResult)
                        {
                            DbHelper.InsertData("cst_asset_detail_accrual",dicTrf);
                        }

                        // 刷新当前
                        this.loadData();

                        MessageBox.Show("资产明细发生额导入成功!");

                        updateJD_Base();
                    }
                    else
                    {
                        MessageBox.Show("未找到资产明细发生额数据!");
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("资产明细发生额导入失败:" + ex.Message);
                    return;
                }
            }
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlAssetDetail));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnAsset_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAsset_type_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAsset_property = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnOri_value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDeprociation_expense = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTotal_expense = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.buttonAssetDetailDownload = new System.Windows.Forms.Button();
            this.buttonAssetDetailImport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeight = 35;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnAsset_Number,
            this.ColumnAsset_type_name,
            this.ColumnAsset_property,
            this.ColumnOri_value,
            this.ColumnDeprociation_expense,
            this.ColumnTotal_expense});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 50);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(1057, 459);
            this.dataGridView1.TabIndex = 2;
            // 
            // ColumnAsset_Number
            // 
            this.ColumnAsset_Number.HeaderText = "资产类别编码";
            this.ColumnAsset_Number.Name = "ColumnAsset_Number";
            this.ColumnAsset_Number.ReadOnly = true;
            this.ColumnAsset_Number.Width = 120;
            // 
            // ColumnAsset_type_name
            // 
            this.ColumnAsset_type_name.HeaderText = "资产类别名称";
            this.ColumnAsset_type_name.Name = "ColumnAsset_type_name";
            this.ColumnAsset_type_name.ReadOnly = true;
            this.ColumnAsset_type_name.Width = 250;
            // 
            // ColumnAsset_property
            // 
            this.ColumnAsset_property.HeaderText = "资产属性";
            this.ColumnAsset_property.Name = "ColumnAsset_property";
            this.ColumnAsset_property.ReadOnly = true;
            this.ColumnAsset_property.Width = 150;
            // 
            // ColumnOri_value
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = null;
            this.ColumnOri_value.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColumnOri_value.HeaderText = "原值";
            this.ColumnOri_value.Name = "ColumnOri_value";
            this.ColumnOri_value.ReadOnly = true;
            this.ColumnOri_value.Width = 130;
            // 
            // ColumnDeprociation_expense
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N2";
            dataGridViewCellStyle4.NullValue = null;
            this.ColumnDeprociation_expense.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnDeprociation_expense.HeaderText = "本年计提折旧/摊销额";
            this.ColumnDeprociation_expense.Name = "ColumnDeprociation_expense";
            this.ColumnDeprociation_expense.ReadOnly = true;
            this.ColumnDeprociation_expense.Width = 150;
            // 
            // ColumnTotal_expense
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N2";
            dataGridViewCellStyle5.NullValue = null;
            this.ColumnTotal_expense.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnTotal_expense.HeaderText = "累计折旧/摊销总额";
            this.ColumnTotal_expense.Name = "ColumnTotal_expense";
            this.ColumnTotal_expense.ReadOnly = true;
            this.ColumnTotal_expense.Width = 150;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1057, 50);
            this.panel2.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.buttonAssetDetailDownload);
            this.panel3.Controls.Add(this.buttonAssetDetailImport);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(248, 50);
            this.panel3.TabIndex = 1;
            // 
            // buttonAssetDetailDownload
            // 
            this.buttonAssetDetailDownload.AutoSize = true;
            this.buttonAssetDetailDownload.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAssetDetailDownload.BackgroundImage")));
            this.buttonAssetDetailDownload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAssetDetailDownload.FlatAppearance.BorderSize = 0;
            this.buttonAssetDetailDownload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAssetDetailDownload.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonAssetDetailDownload.ForeColor = System.Drawing.Color.White;
            this.buttonAssetDetailDownload.Location = new System.Drawing.Point(132, 11);
            this.buttonAssetDetailDownload.Name = "buttonAssetDetailDownload";
            this.buttonAssetDetailDownload.Size = new System.Drawing.Size(84, 26);
            this.buttonAssetDetailDownload.TabIndex = 1;
            this.buttonAssetDetailDownload.Text = "下载模板";
            this.buttonAssetDetailDownload.UseVisualStyleBackColor = true;
            this.buttonAssetDetailDownload.Click += new System.EventHandler(this.buttonAssetDetailDownload_Click);
            // 
            // buttonAssetDetailImport
            // 
            this.buttonAssetDetailImport.AutoSize = true;
            this.buttonAssetDetailImport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAssetDetailImport.BackgroundImage")));
            this.buttonAssetDetailImport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAssetDetailImport.FlatAppearance.BorderSize = 0;
            this.buttonAssetDetailImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAssetDetailImport.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonAssetDetailImport.ForeColor = System.Drawing.Color.White;
            this.buttonAssetDetailImport.Location = new System.Drawing.Point(27, 11);
            this.buttonAssetDetailImport.Name = "buttonAssetDetailImport";
            this.buttonAssetDetailImport.Size = new System.Drawing.Size(84, 26);
            this.buttonAssetDetailImport.TabIndex = 0;
            this.buttonAssetDetailImport.Text = "导入数据";
            this.buttonAssetDetailImport.UseVisualStyleBackColor = true;
            this.buttonAssetDetailImport.Click += new System.EventHandler(this.buttonAssetDetailImport_Click);
            // 
            // UserControlAssetDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel2);
            this.Name = "UserControlAssetDetail";
            this.Size = new System.Drawing.Size(1057, 509);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
