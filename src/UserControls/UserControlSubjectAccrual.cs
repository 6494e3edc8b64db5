/*
 * Shows one company's profit-and-loss subject amounts for one import year as a tree, and replaces
 * them from an Excel workbook. loadData reads the non-deleted rows in order_number order and
 * rebuilds the tree grid, putting each row under the node whose id matches its p_id. The import
 * handler finds the header columns, derives each subject's level and parent from its code length,
 * and replaces the company-year rows. It also deletes the matching cst_subject_project_constrast
 * rows, inserts the new rows, reloads the tree and calls doDelegate. doDelegate calls
 * updateJD_Base first and then raises subjimportedEH.
 */
using AdvancedDataGridView;
using MELTATIX.shuitongapp.Utils;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.UserControls
{
	public class UserControlSubjectAccrual : BaseUserControl
	{
		public delegate void SubjImportedEventHandler();

		/// <summary>
		/// Passed to OpenExcelFile when the chosen workbook is opened.
		/// </summary>
		private const ExcelOpenFlags SpreadOpenFlags = ExcelOpenFlags.TruncateEmptyRowsAndColumns;

		private IContainer components;

		private Panel panel1;

		private Panel panel2;

		private Button buttonSubjectAccrualImport;

		private Panel panel4;

		private Panel panel3;

		private Button buttonSubjectAccrualDownload;

		private SaveFileDialog saveFileDialog1;

		private TreeGridView treegridview1;

		private TreeGridColumn ColumnHide;

		private DataGridViewTextBoxColumn ColumnXH;

		private TreeGridColumn ColumnSubjectCode;

		private DataGridViewTextBoxColumn ColumnSubjectName;

		private DataGridViewTextBoxColumn ColumnLevel;

		private DataGridViewTextBoxColumn ColumnAmount;

		/// <summary>
		/// Raised by doDelegate only after a successful import has been inserted and the tree
		/// reloaded.
		/// </summary>
		public event SubjImportedEventHandler subjimportedEH;

		public UserControlSubjectAccrual()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal. A null stays null,
		/// and concatenation turns it into an empty string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public override void loadData()
		{
			// Cleared first so that repeated calls do not add nodes twice. When the query returns
			// null or no rows, the tree stays empty.
			this.treegridview1.Nodes.Clear();
			// The order_number ordering puts parents ahead of their children, because the import
			// only links a row to an earlier row. ifnull(dr,0)=0 keeps rows whose dr is null or 0.
			DataTable dtAccrual = DbHelper.LoadDataBySql("select * from cst_subject_accrual where corp_id='" + EscapeSql(this.Corp_ID) + "' and import_year=" + this.IYear + " and ifnull(dr,0)=0 order by order_number", null);
			if (dtAccrual != null && dtAccrual.Rows.Count > 0)
			{
				// Maps row id to its node so that later rows can find their parent node.
				Dictionary<string, TreeGridNode> nodesById = new Dictionary<string, TreeGridNode>();
				TreeGridNode node = null;
				foreach (DataRow row in dtAccrual.Rows)
				{
					string id = row["id"] as string;
					string orderNumber = row["order_number"].ToString();
					string subjectCode = row.IsNull("subject_code") ? "" : (row["subject_code"] as string).Trim();
					string subjectName = row.IsNull("subject_name") ? "" : (row["subject_name"] as string).Trim();
					string level = row.IsNull("subject_leval") ? "" : row["subject_leval"].ToString();
					decimal amount = row.IsNull("subject_amount") ? 0m : decimal.Parse(row["subject_amount"].ToString());
					string parentId = row.IsNull("p_id") ? "" : (row["p_id"] as string).Trim();
					if (subjectCode != null)
					{
						if (string.IsNullOrEmpty(parentId))
						{
							node = this.treegridview1.Nodes.Add(new object[]
							{
								"",
								orderNumber,
								subjectCode,
								subjectName,
								level,
								amount
							});
							// Dictionary.Add throws if two rows share an id.
							nodesById.Add(id, node);
						}
						else if (nodesById.ContainsKey(parentId))
						{
							// The parent is expanded so its children show without a click.
							TreeGridNode parent = nodesById[parentId];
							node = parent.Nodes.Add(new object[]
							{
								"",
								orderNumber,
								subjectCode,
								subjectName,
								level,
								amount
							});
							nodesById.Add(id, node);
							parent.Expand();
						}
						else
						{
							// A row whose p_id names no loaded node is shown at top level rather
							// than dropped.
							node = this.treegridview1.Nodes.Add(new object[]
							{
								"",
								orderNumber,
								subjectCode,
								subjectName,
								level,
								amount
							});
							nodesById.Add(id, node);
						}
					}
				}
				nodesById.Clear();
			}
		}

		private void buttonSubjectAccrualDownload_Click(object sender, EventArgs e)
		{
			DownloadTool.downloadTempletFile("sykmfse.xlsx", "损益科目发生额.xlsx");
		}

		private void buttonSubjectAccrualImport_Click(object sender, EventArgs e)
		{
			// Import needs a company, since every query and inserted row is keyed by Corp_ID.
			if (string.IsNullOrEmpty(this.Corp_ID))
			{
				MessageBox.Show("请先创建公司目录!", "导入数据", MessageBoxButtons.OK);
			}
			else
			{
				DataTable dtExisting = DbHelper.LoadDataBySql("select * from cst_subject_accrual where corp_id='" + EscapeSql(this.Corp_ID) + "' and import_year=" + this.IYear + " and ifnull(dr,0)=0", null);
				// Existing rows are replaced only after the user confirms; any answer other than
				// Yes stops the import.
				if (dtExisting != null && dtExisting.Rows.Count > 0 && MessageBox.Show("已经有旧导入数据存在，重新导入数据吗?", "导入数据", MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "Excel文件(*.xlsx)|*.xlsx";
				openFileDialog.Title = "打开损益科目发生额Excel文件";
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					FpSpread spread = SpreadTool.GetSpreadInstane();
					if (SpreadTool.OpenExcelFile(spread, openFileDialog.FileName, SpreadOpenFlags, "损益科目发生额"))
					{
						SheetView subjectSheet = null;
						int codeColumn = -1;
						int nameColumn = -1;
						int amountColumn = -1;
						// Headers are read from row 0. A cell matches when it contains the header
						// text. The first sheet holding all three headers is used.
						foreach (SheetView sheet in spread.Sheets)
						{
							// The column indexes are reset per sheet so partial matches from an
							// earlier sheet don't carry over.
							codeColumn = nameColumn = amountColumn = -1;
							for (int i = 0; i < sheet.ColumnCount; i++)
							{
								string header = sheet.GetText(0, i);
								if (header.Contains("科目编码"))
								{
									subjectSheet = sheet;
									codeColumn = i;
								}
								else if (header.Contains("科目名称"))
								{
									nameColumn = i;
								}
								else if (header.Contains("发生额"))
								{
									amountColumn = i;
								}
								if (codeColumn >= 0 && nameColumn >= 0 && amountColumn >= 0)
								{
									break;
								}
							}
							if (codeColumn >= 0 && nameColumn >= 0 && amountColumn >= 0)
							{
								break;
							}
						}
						// orderNumber becomes 1 for sheet row 1, so it follows the workbook's row
						// order.
						int orderNumber = 0;
						List<int> codeLengths = new List<int>();
						List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
						List<string> codes = new List<string>();
						if (subjectSheet != null && codeColumn >= 0 && nameColumn >= 0 && amountColumn >= 0)
						{
							try
							{
								// Data starts below the header row and stops at the first row with
								// an empty code.
								for (int j = 1; j < subjectSheet.RowCount; j++)
								{
									orderNumber++;
									string code = subjectSheet.GetText(j, codeColumn).Trim();
									if (string.IsNullOrEmpty(code))
									{
										break;
									}
									int length = code.Length;
									// Levels come from the distinct code lengths in order of first
									// appearance. For example, 6001 then 600101 gives lengths
									// [4,6], so these rows get levels 1 and 2.
									if (!codeLengths.Contains(length))
									{
										codeLengths.Add(length);
									}
									string name = subjectSheet.GetText(j, nameColumn).Trim();
									string amountText = subjectSheet.GetText(j, amountColumn).Trim().Replace(",", "");
									decimal amount = string.IsNullOrEmpty(amountText) ? 0m : decimal.Parse(amountText);
									Dictionary<string, object> row = new Dictionary<string, object>();
									row.Add("id", IdTool.GuidTo18String());
									row.Add("corp_id", this.Corp_ID);
									row.Add("import_year", this.IYear);
									// A duplicate code stops the import before any delete or
									// insert runs.
									if (codes.Contains(code))
									{
										MessageBox.Show("科目编码 " + code + " 重复, 请纠正数据！", "导入数据", MessageBoxButtons.OK);
										return;
									}
									codes.Add(code);
									row.Add("subject_code", code);
									row.Add("subject_name", name);
									row.Add("subject_amount", amount);
									row.Add("subject_leval", codeLengths.IndexOf(length) + 1);
									row.Add("order_number", orderNumber);
									// The loop walks back to the nearest earlier row with a
									// shorter code and makes it the parent. For example, with
									// 6001, 600101 and 600102, the scan for 600102 skips 600101
									// (same length) and picks 6001. The parent's is_child flag is
									// removed before being re-added because Add throws on an
									// existing key.
									for (int k = rows.Count - 1; k >= 0; k--)
									{
										int earlierLength = (rows[k]["subject_code"] as string).Length;
										if (length > earlierLength)
										{
											row.Add("p_id", rows[k]["id"]);
											rows[k].Remove("is_child");
											rows[k].Add("is_child", 0);
											break;
										}
									}
									// Each row starts as a leaf (1) until a later row claims it as
									// parent. A row with no shorter earlier code gets no p_id and
									// becomes top level.
									row.Add("is_child", 1);
									row.Add("dr", 0);
									rows.Add(row);
								}
								if (rows.Count > 0)
								{
									// Deletes run only once at least one row has been parsed.
									DbHelper.Execute("delete from cst_subject_accrual where corp_id='" + EscapeSql(this.Corp_ID) + "' and import_year=" + this.IYear + " and ifnull(dr,0)=0", null);
									DbHelper.Execute("delete from cst_subject_project_constrast where corp_id='" + EscapeSql(this.Corp_ID) + "' and import_year=" + this.IYear + " and ifnull(dr,0)=0", null);
									foreach (Dictionary<string, object> hashRow in rows)
									{
										DbHelper.InsertData("cst_subject_accrual", hashRow);
									}
									// The tree is reloaded before listeners are notified, so they
									// run after the new data is shown.
									this.loadData();
									this.doDelegate();
									MessageBox.Show("损益科目发生额导入成功!");
								}
								else
								{
									MessageBox.Show("未找到科目发生额数据!");
								}
							}
							catch (Exception ex)
							{
								// This also catches parse errors, such as a non-numeric amount
								// cell passed to decimal.Parse.
								MessageBox.Show("损益科目发生额导入失败:" + ex.Message);
							}
						}
						else
						{
							MessageBox.Show("未找到科目发生额数据!");
						}
					}
				}
			}
		}

		private void doDelegate()
		{
			// updateJD_Base runs before subscribers of subjimportedEH are called.
			this.updateJD_Base();
			if (this.subjimportedEH != null)
			{
				this.subjimportedEH();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a top button bar and a read-only tree grid filling the rest of the control. The
		/// column order (a hidden tree column, then order number, code, name, level, amount)
		/// matches the value arrays that loadData adds.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControlSubjectAccrual));
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			this.saveFileDialog1 = new SaveFileDialog();
			this.panel1 = new Panel();
			this.panel4 = new Panel();
			this.treegridview1 = new TreeGridView();
			this.panel2 = new Panel();
			this.panel3 = new Panel();
			this.buttonSubjectAccrualDownload = new Button();
			this.buttonSubjectAccrualImport = new Button();
			this.ColumnHide = new TreeGridColumn();
			this.ColumnXH = new DataGridViewTextBoxColumn();
			this.ColumnSubjectCode = new TreeGridColumn();
			this.ColumnSubjectName = new DataGridViewTextBoxColumn();
			this.ColumnLevel = new DataGridViewTextBoxColumn();
			this.ColumnAmount = new DataGridViewTextBoxColumn();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			((ISupportInitialize)this.treegridview1).BeginInit();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			base.SuspendLayout();
			this.saveFileDialog1.Filter = "Excel文件(*.xlsx)|*.xlsx";
			this.saveFileDialog1.InitialDirectory = "c:";
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(976, 553);
			this.panel1.TabIndex = 0;
			this.panel4.Controls.Add(this.treegridview1);
			this.panel4.Dock = DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 50);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(976, 503);
			this.panel4.TabIndex = 2;
			this.treegridview1.AllowUserToAddRows = false;
			this.treegridview1.AllowUserToDeleteRows = false;
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = SystemColors.Highlight;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
			dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
			this.treegridview1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.treegridview1.ColumnHeadersHeight = 35;
			this.treegridview1.Columns.AddRange(new DataGridViewColumn[]
			{
				this.ColumnHide,
				this.ColumnXH,
				this.ColumnSubjectCode,
				this.ColumnSubjectName,
				this.ColumnLevel,
				this.ColumnAmount
			});
			this.treegridview1.Dock = DockStyle.Fill;
			this.treegridview1.EditMode = DataGridViewEditMode.EditProgrammatically;
			this.treegridview1.ImageList = null;
			this.treegridview1.Location = new System.Drawing.Point(0, 0);
			this.treegridview1.Name = "treegridview1";
			this.treegridview1.ReadOnly = true;
			this.treegridview1.RowHeadersWidth = 30;
			this.treegridview1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.treegridview1.ShowLines = false;
			this.treegridview1.Size = new System.Drawing.Size(976, 503);
			this.treegridview1.TabIndex = 1;
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Dock = DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(976, 50);
			this.panel2.TabIndex = 1;
			this.panel3.Controls.Add(this.buttonSubjectAccrualDownload);
			this.panel3.Controls.Add(this.buttonSubjectAccrualImport);
			this.panel3.Dock = DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(248, 50);
			this.panel3.TabIndex = 1;
			this.buttonSubjectAccrualDownload.AutoSize = true;
			this.buttonSubjectAccrualDownload.BackgroundImage = (Image)resources.GetObject("buttonSubjectAccrualDownload.BackgroundImage");
			this.buttonSubjectAccrualDownload.BackgroundImageLayout = ImageLayout.Stretch;
			this.buttonSubjectAccrualDownload.FlatAppearance.BorderSize = 0;
			this.buttonSubjectAccrualDownload.FlatStyle = FlatStyle.Flat;
			this.buttonSubjectAccrualDownload.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.buttonSubjectAccrualDownload.ForeColor = System.Drawing.Color.White;
			this.buttonSubjectAccrualDownload.Location = new System.Drawing.Point(132, 11);
			this.buttonSubjectAccrualDownload.Name = "buttonSubjectAccrualDownload";
			this.buttonSubjectAccrualDownload.Size = new System.Drawing.Size(84, 26);
			this.buttonSubjectAccrualDownload.TabIndex = 1;
			this.buttonSubjectAccrualDownload.Text = "下载模板";
			this.buttonSubjectAccrualDownload.UseVisualStyleBackColor = true;
			this.buttonSubjectAccrualDownload.Click += new EventHandler(this.buttonSubjectAccrualDownload_Click);
			this.buttonSubjectAccrualImport.AutoSize = true;
			this.buttonSubjectAccrualImport.BackgroundImage = (Image)resources.GetObject("buttonSubjectAccrualImport.BackgroundImage");
			this.buttonSubjectAccrualImport.BackgroundImageLayout = ImageLayout.Stretch;
			this.buttonSubjectAccrualImport.FlatAppearance.BorderSize = 0;
			this.buttonSubjectAccrualImport.FlatStyle = FlatStyle.Flat;
			this.buttonSubjectAccrualImport.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
			this.buttonSubjectAccrualImport.ForeColor = System.Drawing.Color.White;
			this.buttonSubjectAccrualImport.Location = new System.Drawing.Point(27, 11);
			this.buttonSubjectAccrualImport.Name = "buttonSubjectAccrualImport";
			this.buttonSubjectAccrualImport.Size = new System.Drawing.Size(84, 26);
			this.buttonSubjectAccrualImport.TabIndex = 0;
			this.buttonSubjectAccrualImport.Text = "导入数据";
			this.buttonSubjectAccrualImport.UseVisualStyleBackColor = true;
			this.buttonSubjectAccrualImport.Click += new EventHandler(this.buttonSubjectAccrualImport_Click);
			this.ColumnHide.DefaultNodeImage = null;
			this.ColumnHide.HeaderText = "隐藏咧";
			this.ColumnHide.Name = "ColumnHide";
			this.ColumnHide.ReadOnly = true;
			this.ColumnHide.Resizable = DataGridViewTriState.True;
			this.ColumnHide.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnHide.Visible = false;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.ColumnXH.DefaultCellStyle = dataGridViewCellStyle2;
			this.ColumnXH.HeaderText = "序号";
			this.ColumnXH.Name = "ColumnXH";
			this.ColumnXH.ReadOnly = true;
			this.ColumnXH.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnXH.Width = 60;
			this.ColumnSubjectCode.DefaultNodeImage = null;
			this.ColumnSubjectCode.HeaderText = "科目编码";
			this.ColumnSubjectCode.Name = "ColumnSubjectCode";
			this.ColumnSubjectCode.ReadOnly = true;
			this.ColumnSubjectCode.Resizable = DataGridViewTriState.True;
			this.ColumnSubjectCode.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnSubjectCode.Width = 380;
			this.ColumnSubjectName.HeaderText = "科目名称";
			this.ColumnSubjectName.Name = "ColumnSubjectName";
			this.ColumnSubjectName.ReadOnly = true;
			this.ColumnSubjectName.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnSubjectName.Width = 380;
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.ColumnLevel.DefaultCellStyle = dataGridViewCellStyle3;
			this.ColumnLevel.HeaderText = "级次";
			this.ColumnLevel.Name = "ColumnLevel";
			this.ColumnLevel.ReadOnly = true;
			this.ColumnLevel.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnLevel.Width = 70;
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle4.Format = "N2";
			dataGridViewCellStyle4.NullValue = null;
			this.ColumnAmount.DefaultCellStyle = dataGridViewCellStyle4;
			this.ColumnAmount.HeaderText = "本年累计发生额";
			this.ColumnAmount.Name = "ColumnAmount";
			this.ColumnAmount.ReadOnly = true;
			this.ColumnAmount.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ColumnAmount.Width = 120;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.panel1);
			base.Name = "UserControlSubjectAccrual";
			base.Size = new System.Drawing.Size(976, 553);
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			((ISupportInitialize)this.treegridview1).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
