namespace MELTATIX.shuitongapp.UserControls
{
    partial class UserControlRiskCheck
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlRiskCheck));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelLeftCount = new System.Windows.Forms.LinkLabel();
            this.checkBoxIsRecordPrompt = new System.Windows.Forms.CheckBox();
            this.labelMsg = new System.Windows.Forms.Label();
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonRiskCheck = new System.Windows.Forms.Button();
            this.comboBoxDealStatus = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxCheckType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxTableName = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.fpSpread1 = new FarPoint.Win.Spread.FpSpread();
            this.fpSpread1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnXH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTabName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRiskItem = new MELTATIX.shuitongapp.DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.ColumnRiskDesc = new MELTATIX.shuitongapp.DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.ColumnDealSuggestion = new MELTATIX.shuitongapp.DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.ColumnDealStatus = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnDealDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCheckType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPolicy = new MELTATIX.shuitongapp.DataGridViewRichTextBox.DataGridViewRichTextBoxColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 79F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1305, 482);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelLeftCount);
            this.panel1.Controls.Add(this.checkBoxIsRecordPrompt);
            this.panel1.Controls.Add(this.labelMsg);
            this.panel1.Controls.Add(this.comboBoxVersion);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.buttonRefresh);
            this.panel1.Controls.Add(this.buttonRiskCheck);
            this.panel1.Controls.Add(this.comboBoxDealStatus);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.comboBoxCheckType);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboBoxTableName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buttonExport);
            this.panel1.Controls.Add(this.buttonPrint);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1299, 73);
            this.panel1.TabIndex = 0;
            // 
            // labelLeftCount
            // 
            this.labelLeftCount.AutoSize = true;
            this.labelLeftCount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelLeftCount.Location = new System.Drawing.Point(884, 13);
            this.labelLeftCount.Name = "labelLeftCount";
            this.labelLeftCount.Size = new System.Drawing.Size(112, 16);
            this.labelLeftCount.TabIndex = 16;
            this.labelLeftCount.TabStop = true;
            this.labelLeftCount.Text = "剩余次数 ? 次";
            this.toolTip1.SetToolTip(this.labelLeftCount, "点击此链接可以账号充值");
            this.labelLeftCount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelLeftCount_LinkClicked);
            // 
            // checkBoxIsRecordPrompt
            // 
            this.checkBoxIsRecordPrompt.AutoSize = true;
            this.checkBoxIsRecordPrompt.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.checkBoxIsRecordPrompt.Location = new System.Drawing.Point(720, 11);
            this.checkBoxIsRecordPrompt.Name = "checkBoxIsRecordPrompt";
            this.checkBoxIsRecordPrompt.Size = new System.Drawing.Size(139, 20);
            this.checkBoxIsRecordPrompt.TabIndex = 13;
            this.checkBoxIsRecordPrompt.Text = "仅显示备案提示";
            this.checkBoxIsRecordPrompt.UseVisualStyleBackColor = true;
            this.checkBoxIsRecordPrompt.MouseUp += new System.Windows.Forms.MouseEventHandler(this.checkBoxIsRecordPrompt_MouseUp);
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMsg.ForeColor = System.Drawing.Color.Red;
            this.labelMsg.Location = new System.Drawing.Point(717, 46);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(62, 16);
            this.labelMsg.TabIndex = 12;
            this.labelMsg.Text = "label5";
            // 
            // comboBoxVersion
            // 
            this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVersion.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Items.AddRange(new object[] {
            "全部",
            "已处理",
            "未处理"});
            this.comboBoxVersion.Location = new System.Drawing.Point(234, 42);
            this.comboBoxVersion.Name = "comboBoxVersion";
            this.comboBoxVersion.Size = new System.Drawing.Size(141, 24);
            this.comboBoxVersion.TabIndex = 10;
            this.comboBoxVersion.SelectedIndexChanged += new System.EventHandler(this.comboBoxVersion_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(188, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 16);
            this.label4.TabIndex = 11;
            this.label4.Text = "版本";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.AutoSize = true;
            this.buttonRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.BackgroundImage")));
            this.buttonRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRefresh.FlatAppearance.BorderSize = 0;
            this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRefresh.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonRefresh.ForeColor = System.Drawing.Color.White;
            this.buttonRefresh.Location = new System.Drawing.Point(9, 42);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(79, 25);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "刷新";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonRiskCheck
            // 
            this.buttonRiskCheck.AutoSize = true;
            this.buttonRiskCheck.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRiskCheck.BackgroundImage")));
            this.buttonRiskCheck.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRiskCheck.FlatAppearance.BorderSize = 0;
            this.buttonRiskCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRiskCheck.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonRiskCheck.ForeColor = System.Drawing.Color.White;
            this.buttonRiskCheck.Location = new System.Drawing.Point(9, 9);
            this.buttonRiskCheck.Name = "buttonRiskCheck";
            this.buttonRiskCheck.Size = new System.Drawing.Size(79, 25);
            this.buttonRiskCheck.TabIndex = 0;
            this.buttonRiskCheck.Text = "风控检查";
            this.buttonRiskCheck.UseVisualStyleBackColor = true;
            this.buttonRiskCheck.Click += new System.EventHandler(this.buttonRiskCheck_Click);
            // 
            // comboBoxDealStatus
            // 
            this.comboBoxDealStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDealStatus.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxDealStatus.FormattingEnabled = true;
            this.comboBoxDealStatus.Items.AddRange(new object[] {
            "全部",
            "已处理",
            "未处理"});
            this.comboBoxDealStatus.Location = new System.Drawing.Point(627, 42);
            this.comboBoxDealStatus.Name = "comboBoxDealStatus";
            this.comboBoxDealStatus.Size = new System.Drawing.Size(81, 24);
            this.comboBoxDealStatus.TabIndex = 6;
            this.comboBoxDealStatus.SelectedIndexChanged += new System.EventHandler(this.comboBoxDealStatus_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(547, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "处理状况";
            // 
            // comboBoxCheckType
            // 
            this.comboBoxCheckType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCheckType.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxCheckType.FormattingEnabled = true;
            this.comboBoxCheckType.Items.AddRange(new object[] {
            "全部",
            "提示类",
            "必改类"});
            this.comboBoxCheckType.Location = new System.Drawing.Point(463, 42);
            this.comboBoxCheckType.Name = "comboBoxCheckType";
            this.comboBoxCheckType.Size = new System.Drawing.Size(77, 24);
            this.comboBoxCheckType.TabIndex = 5;
            this.comboBoxCheckType.SelectedIndexChanged += new System.EventHandler(this.comboBoxCheckType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(383, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "风险类型";
            // 
            // comboBoxTableName
            // 
            this.comboBoxTableName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTableName.FormattingEnabled = true;
            this.comboBoxTableName.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxTableName.Location = new System.Drawing.Point(234, 9);
            this.comboBoxTableName.Name = "comboBoxTableName";
            this.comboBoxTableName.Size = new System.Drawing.Size(474, 24);
            this.comboBoxTableName.TabIndex = 4;
            this.comboBoxTableName.SelectedIndexChanged += new System.EventHandler(this.comboBoxTableName_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(188, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 5;
            this.label1.Text = "报表";
            // 
            // buttonExport
            // 
            this.buttonExport.AutoSize = true;
            this.buttonExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonExport.BackgroundImage")));
            this.buttonExport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonExport.FlatAppearance.BorderSize = 0;
            this.buttonExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonExport.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonExport.ForeColor = System.Drawing.Color.White;
            this.buttonExport.Location = new System.Drawing.Point(96, 42);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(79, 25);
            this.buttonExport.TabIndex = 3;
            this.buttonExport.Text = "导出";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.AutoSize = true;
            this.buttonPrint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonPrint.BackgroundImage")));
            this.buttonPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonPrint.FlatAppearance.BorderSize = 0;
            this.buttonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPrint.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonPrint.ForeColor = System.Drawing.Color.White;
            this.buttonPrint.Location = new System.Drawing.Point(96, 9);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(79, 25);
            this.buttonPrint.TabIndex = 2;
            this.buttonPrint.Text = "打印";
            this.buttonPrint.UseVisualStyleBackColor = true;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.fpSpread1);
            this.panel2.Controls.Add(this.dataGridView1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 82);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(5);
            this.panel2.Size = new System.Drawing.Size(1299, 397);
            this.panel2.TabIndex = 1;
            // 
            // fpSpread1
            // 
            this.fpSpread1.AccessibleDescription = "fpSpread1, Sheet1, Row 0, Column 0, ";
            this.fpSpread1.Location = new System.Drawing.Point(3, 3);
            this.fpSpread1.Name = "fpSpread1";
            this.fpSpread1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.fpSpread1_Sheet1});
            this.fpSpread1.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.Normal;
            this.fpSpread1.Size = new System.Drawing.Size(10, 10);
            this.fpSpread1.TabIndex = 0;
            // 
            // fpSpread1_Sheet1
            // 
            this.fpSpread1_Sheet1.Reset();
            this.fpSpread1_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.fpSpread1_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.fpSpread1_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.fpSpread1_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.fpSpread1_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.fpSpread1_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.fpSpread1_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.fpSpread1_Sheet1.TitleInfo.ForeColor = System.Drawing.Color.Red;
            this.fpSpread1_Sheet1.TitleInfo.Value = "";
            // Spreadsheet commands and cell references in formulas and custom names use A1 reference style
            this.fpSpread1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.ColumnHeadersHeight = 35;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnID,
            this.ColumnXH,
            this.ColumnTabName,
            this.ColumnRiskItem,
            this.ColumnRiskDesc,
            this.ColumnDealSuggestion,
            this.ColumnDealStatus,
            this.ColumnDealDesc,
            this.ColumnCheckType,
            this.ColumnPolicy});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(5, 5);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.SpringGreen;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 20;
            this.dataGridView1.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowTemplate.Height = 130;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView1.Size = new System.Drawing.Size(1289, 387);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDoubleClick);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.Sorted += new System.EventHandler(this.dataGridView1_Sorted);
            // 
            // ColumnID
            // 
            this.ColumnID.HeaderText = "ID";
            this.ColumnID.Name = "ColumnID";
            this.ColumnID.ReadOnly = true;
            this.ColumnID.Visible = false;
            // 
            // ColumnXH
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnXH.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnXH.HeaderText = "序号";
            this.ColumnXH.Name = "ColumnXH";
            this.ColumnXH.ReadOnly = true;
            this.ColumnXH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnXH.Width = 40;
            // 
            // ColumnTabName
            // 
            this.ColumnTabName.HeaderText = "表单名称";
            this.ColumnTabName.Name = "ColumnTabName";
            this.ColumnTabName.ReadOnly = true;
            this.ColumnTabName.Width = 125;
            // 
            // ColumnRiskItem
            // 
            this.ColumnRiskItem.HeaderText = "检查项目";
            this.ColumnRiskItem.Name = "ColumnRiskItem";
            this.ColumnRiskItem.ReadOnly = true;
            this.ColumnRiskItem.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnRiskItem.Width = 150;
            // 
            // ColumnRiskDesc
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.ColumnRiskDesc.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnRiskDesc.HeaderText = "风险说明";
            this.ColumnRiskDesc.Name = "ColumnRiskDesc";
            this.ColumnRiskDesc.ReadOnly = true;
            this.ColumnRiskDesc.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnRiskDesc.Width = 200;
            // 
            // ColumnDealSuggestion
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.ColumnDealSuggestion.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColumnDealSuggestion.HeaderText = "处理建议";
            this.ColumnDealSuggestion.Name = "ColumnDealSuggestion";
            this.ColumnDealSuggestion.ReadOnly = true;
            this.ColumnDealSuggestion.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnDealSuggestion.Width = 150;
            // 
            // ColumnDealStatus
            // 
            this.ColumnDealStatus.HeaderText = "处理状态";
            this.ColumnDealStatus.Name = "ColumnDealStatus";
            this.ColumnDealStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnDealStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ColumnDealStatus.Width = 40;
            // 
            // ColumnDealDesc
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.ColumnDealDesc.DefaultCellStyle = dataGridViewCellStyle8;
            this.ColumnDealDesc.HeaderText = "备注";
            this.ColumnDealDesc.Name = "ColumnDealDesc";
            this.ColumnDealDesc.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnCheckType
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnCheckType.DefaultCellStyle = dataGridViewCellStyle9;
            this.ColumnCheckType.HeaderText = "风险类型";
            this.ColumnCheckType.Name = "ColumnCheckType";
            this.ColumnCheckType.ReadOnly = true;
            this.ColumnCheckType.Width = 55;
            // 
            // ColumnPolicy
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.ColumnPolicy.DefaultCellStyle = dataGridViewCellStyle10;
            this.ColumnPolicy.HeaderText = "政策依据";
            this.ColumnPolicy.Name = "ColumnPolicy";
            this.ColumnPolicy.ReadOnly = true;
            this.ColumnPolicy.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnPolicy.Width = 115;
            // 
            // UserControlRiskCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControlRiskCheck";
            this.Size = new System.Drawing.Size(1305, 482);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpSpread1_Sheet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox comboBoxTableName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonPrint;
        private System.Windows.Forms.ComboBox comboBoxDealStatus;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxCheckType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button buttonRiskCheck;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.Label label4;
        private FarPoint.Win.Spread.FpSpread fpSpread1;
        private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.CheckBox checkBoxIsRecordPrompt;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnXH;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTabName;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn ColumnRiskItem;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn ColumnRiskDesc;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn ColumnDealSuggestion;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnDealStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDealDesc;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCheckType;
        private DataGridViewRichTextBox.DataGridViewRichTextBoxColumn ColumnPolicy;
        private System.Windows.Forms.LinkLabel labelLeftCount;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
