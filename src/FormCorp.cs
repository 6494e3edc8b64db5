using MELTATIX.shuitongapp.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// 公司目录: 新建或修改一家公司(cst_corp)
    /// </summary>
    public class FormCorp : Form
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox textBoxUnitCode;
        private TextBox textBoxUnitName;
        private TextBox textBoxIndustry;
        private CheckBox checkBoxSmall;
        private CheckBox checkBoxHighTech;
        private CheckBox checkBoxSoftware;
        private TextBox textBoxCertificationTime;
        private TextBox textBoxFirstProfitYear;
        private Button buttonOK;
        private Button buttonCancel;

        public string corp_id { get; private set; }

        /// <summary>
        /// A null corpId means a new company. Otherwise the row must exist, since Rows[0] is read
        /// unchecked.
        /// </summary>
        public FormCorp(string corpId)
        {
            this.InitializeComponent();
            this.corp_id = corpId;
            if (corpId != null)
            {
                DataRow row = DbHelper.LoadDataBySql("select * from cst_corp where id=@id", new SQLiteParameter("@id", corpId)).Rows[0];
                this.textBoxUnitCode.Text = row["unitcode"] as string;
                this.textBoxUnitName.Text = row["unitname"] as string;
                this.textBoxIndustry.Text = row["industry"] as string;
                // Convert.ToInt32 accepts whatever integer type the column returns.
                this.checkBoxSmall.Checked = Convert.ToInt32(row["is_small_company"]) == 1;
                this.checkBoxHighTech.Checked = Convert.ToInt32(row["is_high_technology"]) == 1;
                this.checkBoxSoftware.Checked = Convert.ToInt32(row["is_software_corp"]) == 1;
                this.textBoxCertificationTime.Text = row["certificationtime"] as string;
                this.textBoxFirstProfitYear.Text = row["firstprofityear"].ToString();
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            int firstProfitYear = 0;
            DateTime certificationTime;
            if (string.IsNullOrEmpty(this.textBoxUnitCode.Text.Trim()) || string.IsNullOrEmpty(this.textBoxUnitName.Text.Trim()))
            {
                MessageBox.Show("纳税人识别号和公司名称不能为空!");
                return;
            }
            // Date and year are parsed only for software companies. Otherwise firstProfitYear
            // stays 0 and is saved as 0 whatever was typed.
            if (this.checkBoxSoftware.Checked && (!DateTime.TryParse(this.textBoxCertificationTime.Text, out certificationTime) || !int.TryParse(this.textBoxFirstProfitYear.Text, out firstProfitYear)))
            {
                MessageBox.Show("软件企业须填写认定日期(如2020-01-01)和获利年度!");
                return;
            }
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { "unitcode", this.textBoxUnitCode.Text.Trim() },
                { "unitname", this.textBoxUnitName.Text.Trim() },
                { "industry", this.textBoxIndustry.Text.Trim() },
                { "is_small_company", (byte)(this.checkBoxSmall.Checked ? 1 : 0) },
                { "is_high_technology", (byte)(this.checkBoxHighTech.Checked ? 1 : 0) },
                { "is_software_corp", (byte)(this.checkBoxSoftware.Checked ? 1 : 0) },
                { "certificationtime", this.textBoxCertificationTime.Text.Trim() },
                { "firstprofityear", firstProfitYear }
            };
            if (this.corp_id == null)
            {
                // Assigned before the insert so Form1 can select the new row after OK.
                this.corp_id = IdTool.GuidTo18String();
                values.Add("id", this.corp_id);
                // A dr of 0 keeps the row visible to the ifnull(dr,0)=0 filters in Form1.
                values.Add("dr", 0);
                DbHelper.InsertData("cst_corp", values);
            }
            else
            {
                DbHelper.UpdateTable("cst_corp", new Dictionary<string, object> { { "id", this.corp_id } }, values);
            }
            // Setting DialogResult closes the modal dialog and returns OK to editCorp.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void addRow(string label, Control control)
        {
            // The post-increment yields the old count as the new row index.
            int row = this.tableLayoutPanel1.RowCount++;
            this.tableLayoutPanel1.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Right }, 0, row);
            control.Width = 240;
            this.tableLayoutPanel1.Controls.Add(control, 1, row);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.textBoxUnitCode = new TextBox();
            this.textBoxUnitName = new TextBox();
            this.textBoxIndustry = new TextBox();
            this.checkBoxSmall = new CheckBox();
            this.checkBoxHighTech = new CheckBox();
            this.checkBoxSoftware = new CheckBox();
            this.textBoxCertificationTime = new TextBox();
            this.textBoxFirstProfitYear = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new Padding(10);
            this.textBoxUnitCode.Name = "textBoxUnitCode";
            this.textBoxUnitName.Name = "textBoxUnitName";
            this.textBoxIndustry.Name = "textBoxIndustry";
            this.checkBoxSmall.Name = "checkBoxSmall";
            this.checkBoxHighTech.Name = "checkBoxHighTech";
            this.checkBoxSoftware.Name = "checkBoxSoftware";
            this.textBoxCertificationTime.Name = "textBoxCertificationTime";
            this.textBoxFirstProfitYear.Name = "textBoxFirstProfitYear";
            this.addRow("纳税人识别号", this.textBoxUnitCode);
            this.addRow("公司名称", this.textBoxUnitName);
            this.addRow("行业代码", this.textBoxIndustry);
            this.checkBoxSmall.Text = "小型微利企业";
            this.addRow("", this.checkBoxSmall);
            this.checkBoxHighTech.Text = "高新技术企业";
            this.addRow("", this.checkBoxHighTech);
            this.checkBoxSoftware.Text = "软件企业";
            this.addRow("", this.checkBoxSoftware);
            this.addRow("认定日期", this.textBoxCertificationTime);
            this.addRow("获利年度", this.textBoxFirstProfitYear);
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(90, 30);
            this.buttonOK.Text = "保存";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.tableLayoutPanel1.Controls.Add(this.buttonOK, 0, this.tableLayoutPanel1.RowCount);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(90, 30);
            this.buttonCancel.Text = "取消";
            this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 1, this.tableLayoutPanel1.RowCount++);
            // 
            // FormCorp
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(400, 360);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCorp";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "公司目录";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
