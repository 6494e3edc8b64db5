using MELTATIX.shuitongapp.UserControls;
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
    /// 主界面: 选择公司和年度, 以子窗口打开各功能界面
    /// </summary>
    public class Form1 : Form
    {
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuCorp;
        private ToolStripMenuItem menuNewCorp;
        private ToolStripMenuItem menuEditCorp;
        private ToolStripMenuItem menuReport;
        private ToolStripMenuItem menuTaxTab;
        private ToolStripMenuItem menuSubjectAccrual;
        private ToolStripMenuItem menuAssetDetail;
        private ToolStripMenuItem menuRiskCheck;
        private ToolStripMenuItem menuFastTax;
        private ToolStripMenuItem menuSystem;
        private ToolStripMenuItem menuChangePassword;
        private ToolStripMenuItem menuExit;
        private ToolStrip toolStrip1;
        private ToolStripComboBox comboBoxCorp;
        private ToolStripComboBox comboBoxYear;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel labelProgress;

        private Dictionary<Type, BaseUserControl> screens = new Dictionary<Type, BaseUserControl>();
        private DataTable dtCorp;

        public string user_id { get; set; }

        public Form1(string userid)
        {
            this.InitializeComponent();
            this.user_id = userid;
            // Lists six years, from the current year down. Index 1 preselects last year.
            for (int year = DateTime.Now.Year; year > DateTime.Now.Year - 6; year--)
            {
                this.comboBoxYear.Items.Add(year);
            }
            // This fires corpOrYear_Changed while no company is selected. Corp_ID checks the index
            // before reading dtCorp, so the still-null table is not touched.
            this.comboBoxYear.SelectedIndex = 1;
            this.loadCorps(null);
        }

        private string Corp_ID
        {
            // Relies on the combo items being added in the same order as the rows of dtCorp.
            get { return this.comboBoxCorp.SelectedIndex < 0 ? null : this.dtCorp.Rows[this.comboBoxCorp.SelectedIndex]["id"] as string; }
        }

        private int IYear
        {
            // Items are boxed ints, so the unboxing cast holds once a year is selected.
            get { return (int)this.comboBoxYear.SelectedItem; }
        }

        private void loadCorps(string selectId)
        {
            // dtCorp must be assigned before the items change, because each selection change runs
            // corpOrYear_Changed, which reads dtCorp.
            this.dtCorp = DbHelper.LoadDataBySql("select id, unitname from cst_corp where ifnull(dr,0)=0 order by unitname");
            this.comboBoxCorp.Items.Clear();
            foreach (DataRow row in this.dtCorp.Rows)
            {
                this.comboBoxCorp.Items.Add(row["unitname"]);
                // Selects the first row, then moves to the row whose id matches selectId if there
                // is one. Each move reloads every open screen.
                if (row["id"].Equals(selectId) || this.comboBoxCorp.SelectedIndex < 0)
                {
                    this.comboBoxCorp.SelectedIndex = this.comboBoxCorp.Items.Count - 1;
                }
            }
            this.refreshProgress(null, null);
        }

        private void corpOrYear_Changed(object sender, EventArgs e)
        {
            // DataSource 的缓存只按年度区分, 换公司或年度时全部清除
            DataSource.resetDataSource(null, 0);
            foreach (BaseUserControl screen in this.screens.Values)
            {
                this.setScreen(screen);
            }
            this.refreshProgress(null, null);
        }

        private void setScreen(BaseUserControl screen)
        {
            screen.Corp_ID = this.Corp_ID;
            screen.IYear = this.IYear;
            screen.User_ID = this.user_id;
            screen.loadData();
        }

        /// <summary>
        /// Keeps one screen per type. A second call only activates the existing window.
        /// </summary>
        private T openScreen<T>(string title) where T : BaseUserControl, new()
        {
            BaseUserControl screen;
            if (!this.screens.TryGetValue(typeof(T), out screen))
            {
                screen = new T();
                screen.Dock = DockStyle.Fill;
                screen.DataChanged += this.refreshProgress;
                Form child = new Form { Text = title, MdiParent = this, WindowState = FormWindowState.Maximized };
                child.Controls.Add(screen);
                // Closing the window frees the type so the next call builds a fresh screen.
                child.FormClosed += (s, e) => this.screens.Remove(typeof(T));
                this.screens.Add(typeof(T), screen);
                child.Show();
                // Corp, year and user are set after Show and before the join, so the screen loads
                // with the current selection.
                this.setScreen(screen);
                this.joinScreens();
            }
            screen.FindForm().Activate();
            return (T)screen;
        }

        /// <summary>
        /// 风控检查界面使用打开的纳税申报表界面
        /// </summary>
        private void joinScreens()
        {
            BaseUserControl riskCheck, taxTab;
            if (this.screens.TryGetValue(typeof(UserControlRiskCheck), out riskCheck) && this.screens.TryGetValue(typeof(UserControlTaxTab), out taxTab))
            {
                ((UserControlRiskCheck)riskCheck).taxTab = (UserControlTaxTab)taxTab;
            }
        }

        private void riskCheck_selectCell(string cellName)
        {
            // Opens the tax table screen if it is closed, which also links it to the risk check
            // screen, then selects the cell.
            this.openScreen<UserControlTaxTab>(this.menuTaxTab.Text).selectCell(cellName);
        }

        private void refreshProgress(object sender, EventArgs e)
        {
            if (this.Corp_ID == null)
            {
                this.labelProgress.Text = "请先创建公司目录!";
                return;
            }
            // Only rows whose dr is 0 or null are counted, matching the filter in loadCorps. It
            // also serves as the DataChanged handler of every screen.
            DataRow row = DbHelper.LoadDataBySql("select (select count(*) from cst_subject_accrual where corp_id=@c and import_year=@y and ifnull(dr,0)=0) as subject,"
                + " (select count(*) from cst_asset_detail_accrual where corp_id=@c and import_year=@y and ifnull(dr,0)=0) as asset,"
                + " (select count(*) from cst_taxtab where corp_id=@c and import_year=@y and ifnull(dr,0)=0) as taxtab,"
                + " (select count(distinct riskversion) from cst_riskreport where corp_id=@c and import_year=@y and ifnull(dr,0)=0) as risk",
                new SQLiteParameter("@c", this.Corp_ID), new SQLiteParameter("@y", this.IYear)).Rows[0];
            this.labelProgress.Text = "科目发生额:" + ((long)row["subject"] > 0 ? "已导入" : "未导入") + "  资产明细:" + ((long)row["asset"] > 0 ? "已导入" : "未导入")
                + "  纳税申报表:" + ((long)row["taxtab"] > 0 ? "已保存" : "未保存") + "  风控检查:" + row["risk"] + "次";
        }

        private void menuNewCorp_Click(object sender, EventArgs e)
        {
            this.editCorp(null);
        }

        private void menuEditCorp_Click(object sender, EventArgs e)
        {
            if (this.Corp_ID == null)
            {
                MessageBox.Show("请先创建公司目录!");
                return;
            }
            this.editCorp(this.Corp_ID);
        }

        private void editCorp(string corpId)
        {
            FormCorp form = new FormCorp(corpId);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                this.loadCorps(form.corp_id);
            }
        }

        private void menuTaxTab_Click(object sender, EventArgs e)
        {
            this.openScreen<UserControlTaxTab>(this.menuTaxTab.Text);
        }

        private void menuSubjectAccrual_Click(object sender, EventArgs e)
        {
            this.openScreen<UserControlSubjectAccrual>(this.menuSubjectAccrual.Text);
        }

        private void menuAssetDetail_Click(object sender, EventArgs e)
        {
            this.openScreen<UserControlAssetDetail>(this.menuAssetDetail.Text);
        }

        private void menuRiskCheck_Click(object sender, EventArgs e)
        {
            // Checked before opening so the handler is attached once per screen instance.
            // Attaching it on every click would run selectCell several times.
            bool isNew = !this.screens.ContainsKey(typeof(UserControlRiskCheck));
            UserControlRiskCheck riskCheck = this.openScreen<UserControlRiskCheck>(this.menuRiskCheck.Text);
            if (isNew)
            {
                riskCheck.selectCell += this.riskCheck_selectCell;
            }
        }

        private void menuFastTax_Click(object sender, EventArgs e)
        {
            this.openScreen<UserControlFastTax>(this.menuFastTax.Text);
        }

        private void menuChangePassword_Click(object sender, EventArgs e)
        {
            FormChangePassword form = new FormChangePassword();
            form.userid = this.user_id;
            form.ShowDialog(this);
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.menuCorp = new ToolStripMenuItem();
            this.menuNewCorp = new ToolStripMenuItem();
            this.menuEditCorp = new ToolStripMenuItem();
            this.menuReport = new ToolStripMenuItem();
            this.menuTaxTab = new ToolStripMenuItem();
            this.menuSubjectAccrual = new ToolStripMenuItem();
            this.menuAssetDetail = new ToolStripMenuItem();
            this.menuRiskCheck = new ToolStripMenuItem();
            this.menuFastTax = new ToolStripMenuItem();
            this.menuSystem = new ToolStripMenuItem();
            this.menuChangePassword = new ToolStripMenuItem();
            this.menuExit = new ToolStripMenuItem();
            this.toolStrip1 = new ToolStrip();
            this.comboBoxCorp = new ToolStripComboBox();
            this.comboBoxYear = new ToolStripComboBox();
            this.statusStrip1 = new StatusStrip();
            this.labelProgress = new ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = Color.FromArgb(0, 40, 81);
            this.menuStrip1.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuCorp, this.menuReport, this.menuSystem });
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Renderer = new MenuItemRenderer();
            // 
            // menuCorp
            // 
            this.menuCorp.DropDownItems.AddRange(new ToolStripItem[] { this.menuNewCorp, this.menuEditCorp });
            this.menuCorp.ForeColor = Color.White;
            this.menuCorp.Name = "menuCorp";
            this.menuCorp.Text = "公司目录";
            this.menuNewCorp.Name = "menuNewCorp";
            this.menuNewCorp.Text = "新建公司";
            this.menuNewCorp.Click += new EventHandler(this.menuNewCorp_Click);
            this.menuEditCorp.Name = "menuEditCorp";
            this.menuEditCorp.Text = "修改公司信息";
            this.menuEditCorp.Click += new EventHandler(this.menuEditCorp_Click);
            // 
            // menuReport
            // 
            this.menuReport.DropDownItems.AddRange(new ToolStripItem[] { this.menuSubjectAccrual, this.menuAssetDetail, this.menuTaxTab, this.menuRiskCheck, this.menuFastTax });
            this.menuReport.ForeColor = Color.White;
            this.menuReport.Name = "menuReport";
            this.menuReport.Text = "企业所得税年报";
            this.menuSubjectAccrual.Name = "menuSubjectAccrual";
            this.menuSubjectAccrual.Text = "科目发生额";
            this.menuSubjectAccrual.Click += new EventHandler(this.menuSubjectAccrual_Click);
            this.menuAssetDetail.Name = "menuAssetDetail";
            this.menuAssetDetail.Text = "资产明细";
            this.menuAssetDetail.Click += new EventHandler(this.menuAssetDetail_Click);
            this.menuTaxTab.Name = "menuTaxTab";
            this.menuTaxTab.Text = "纳税申报表";
            this.menuTaxTab.Click += new EventHandler(this.menuTaxTab_Click);
            this.menuRiskCheck.Name = "menuRiskCheck";
            this.menuRiskCheck.Text = "风控检查";
            this.menuRiskCheck.Click += new EventHandler(this.menuRiskCheck_Click);
            this.menuFastTax.Name = "menuFastTax";
            this.menuFastTax.Text = "一键报税";
            this.menuFastTax.Click += new EventHandler(this.menuFastTax_Click);
            // 
            // menuSystem
            // 
            this.menuSystem.DropDownItems.AddRange(new ToolStripItem[] { this.menuChangePassword, this.menuExit });
            this.menuSystem.ForeColor = Color.White;
            this.menuSystem.Name = "menuSystem";
            this.menuSystem.Text = "系统";
            this.menuChangePassword.Name = "menuChangePassword";
            this.menuChangePassword.Text = "修改密码";
            this.menuChangePassword.Click += new EventHandler(this.menuChangePassword_Click);
            this.menuExit.Name = "menuExit";
            this.menuExit.Text = "退出";
            this.menuExit.Click += new EventHandler(this.menuExit_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("公司"), this.comboBoxCorp, new ToolStripLabel("年度"), this.comboBoxYear });
            this.toolStrip1.Name = "toolStrip1";
            this.comboBoxCorp.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCorp.Name = "comboBoxCorp";
            this.comboBoxCorp.Size = new Size(260, 25);
            this.comboBoxCorp.SelectedIndexChanged += new EventHandler(this.corpOrYear_Changed);
            this.comboBoxYear.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxYear.Name = "comboBoxYear";
            this.comboBoxYear.Size = new Size(80, 25);
            this.comboBoxYear.SelectedIndexChanged += new EventHandler(this.corpOrYear_Changed);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.labelProgress });
            this.statusStrip1.Name = "statusStrip1";
            this.labelProgress.Name = "labelProgress";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1280, 760);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "企业所得税年度申报";
            this.WindowState = FormWindowState.Maximized;
            this.menuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
