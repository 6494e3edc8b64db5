/*
 * Shows check results in a top-most window that stays out of the taskbar, and lets the user rerun
 * the check on the current page or on all sheets through the checkReport event. Show fills the
 * rich text box through RichTextBoxTool and keeps the returned map from text positions to sheet
 * cells. The double-click handler later passes that map to SpreadTool and raises selectCell with
 * the cell it finds. listSheetName must be set before Show is given a message.
 */
using shuitongapp.Properties;
using MELTATIX.shuitongapp.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    public class MeltatixMessage : Form
    {
        [DllImport("user32", EntryPoint = "SetParent")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);
        public List<string> listSheetName { set; get; }
        private string pattern;
        /// <summary>
        /// The argument is true for the single-page check and false for the whole-table check; the
        /// returned int is ignored here.
        /// </summary>
        public delegate int CheckEventHandler(bool isCurPage);
        public delegate void SelectCellHandler(string cellName);
        public event CheckEventHandler checkReport;
        public event SelectCellHandler selectCell;
        /// <summary>
        /// Filled by Show and read on double-click; it stays null until Show receives a non-null
        /// message.
        /// </summary>
        Dictionary<string, string> dicPosToSheetCell;

        private IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Button buttonReCheck;
        private TableLayoutPanel tableLayoutPanel1;
        private RichTextBox richTextBox1;
        private Button buttonHide;
        private Button buttonReCheckAll;
        private Label labelInfo;

        public MeltatixMessage()
        {
            InitializeComponent();
        }

        private void buttonReCheck_Click(object sender, EventArgs e)
        {
            if (null != checkReport)
            {
                // Raised synchronously, so the completion box appears only after every subscriber
                // returns.
                checkReport(true);
                MessageBox.Show("单页检查完毕!");
            }
        }
        private string getPattern()
        {
            // Built once and cached, so later changes to listSheetName are not picked up; sheets A
            // and B give "(A!|'A'!|B!|'B'!)((\$)?.(\$)?[0-9]{1,})".
            if (null == pattern)
            {
                pattern = "(";
                foreach (string sheetName in listSheetName)
                {
                    pattern += (pattern.Length > 1 ? "|" : "") + sheetName + "!|'" + sheetName + "'!";
                }
                pattern += ")((\\$)?.(\\$)?[0-9]{1,})";
            }
            return pattern;
        }

        public void Show(string msg, int iCount)
        {
            // A null message keeps the previous text, count and map, and only brings the window
            // back.
            if(null!=msg)
            {
                labelInfo.Text = "检查结果:" + iCount + " 条错误。";
                dicPosToSheetCell = RichTextBoxTool.getdicPosToSheetCell(this.richTextBox1, listSheetName, msg, 9, Color.Black, 12, Color.DarkRed);
            }
            if (!this.Visible)
            {
                this.Show();
                // Needs MdiParent to be set; reparenting happens only when the form goes from
                // hidden to visible.
                SetParent((int)this.Handle, (int)this.MdiParent.Handle);
            }
        }
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHide_Click(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {

        }


        private void richTextBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The character under the mouse is the lookup key; an empty result does nothing.
            string cellName = SpreadTool.locateForDoubleClick(richTextBox1, dicPosToSheetCell, richTextBox1.GetCharIndexFromPosition(e.Location));
            if (!string.IsNullOrEmpty(cellName))
            {
                selectCell(cellName);
            }
        }

        private void buttonReCheckAll_Click(object sender, EventArgs e)
        {
            if (null != checkReport)
            {
                checkReport(false);
                MessageBox.Show("全表检查完毕!");
            }
        }
        private void MeltatixMessage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the user's close and hiding instead keeps this instance and its event
            // subscribers alive for the next Show call; the parent window or the application
            // closing it is not cancelled.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        } 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table's first row is fixed at 65 pixels for the buttons and label, and the second
        /// row gives all remaining height to the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.richTextBox1 = new RichTextBox();
            this.panel2 = new Panel();
            this.labelInfo = new Label();
            this.buttonReCheckAll = new Button();
            this.buttonHide = new Button();
            this.buttonReCheck = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.richTextBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 68);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(674, 361);
            this.panel1.TabIndex = 0;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = DockStyle.Fill;
            this.richTextBox1.HideSelection = false;
            this.richTextBox1.Location = new Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new Size(674, 361);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.MouseDoubleClick += new MouseEventHandler(this.richTextBox1_MouseDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelInfo);
            this.panel2.Controls.Add(this.buttonReCheckAll);
            this.panel2.Controls.Add(this.buttonHide);
            this.panel2.Controls.Add(this.buttonReCheck);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(674, 59);
            this.panel2.TabIndex = 1;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new Point(369, 25);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(65, 12);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Text = "检查结果: ";
            // 
            // buttonReCheckAll
            // 
            this.buttonReCheckAll.AutoSize = true;
            this.buttonReCheckAll.BackgroundImage = Resources.组_20;
            this.buttonReCheckAll.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonReCheckAll.FlatAppearance.BorderSize = 0;
            this.buttonReCheckAll.FlatStyle = FlatStyle.Flat;
            this.buttonReCheckAll.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonReCheckAll.ForeColor = Color.White;
            this.buttonReCheckAll.Location = new Point(135, 14);
            this.buttonReCheckAll.Name = "buttonReCheckAll";
            this.buttonReCheckAll.Size = new Size(101, 31);
            this.buttonReCheckAll.TabIndex = 1;
            this.buttonReCheckAll.Text = "全表检查";
            this.buttonReCheckAll.UseVisualStyleBackColor = true;
            this.buttonReCheckAll.Click += new EventHandler(this.buttonReCheckAll_Click);
            // 
            // buttonHide
            // 
            this.buttonHide.AutoSize = true;
            this.buttonHide.BackgroundImage = Resources.组_20;
            this.buttonHide.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonHide.DialogResult = DialogResult.Cancel;
            this.buttonHide.FlatAppearance.BorderSize = 0;
            this.buttonHide.FlatStyle = FlatStyle.Flat;
            this.buttonHide.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonHide.ForeColor = Color.White;
            this.buttonHide.Location = new Point(254, 14);
            this.buttonHide.Name = "buttonHide";
            this.buttonHide.Size = new Size(77, 31);
            this.buttonHide.TabIndex = 2;
            this.buttonHide.Text = "隐藏";
            this.buttonHide.UseVisualStyleBackColor = true;
            this.buttonHide.Click += new EventHandler(this.buttonHide_Click);
            // 
            // buttonReCheck
            // 
            this.buttonReCheck.AutoSize = true;
            this.buttonReCheck.BackgroundImage = Resources.组_20;
            this.buttonReCheck.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonReCheck.FlatAppearance.BorderSize = 0;
            this.buttonReCheck.FlatStyle = FlatStyle.Flat;
            this.buttonReCheck.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.buttonReCheck.ForeColor = Color.White;
            this.buttonReCheck.Location = new Point(16, 14);
            this.buttonReCheck.Name = "buttonReCheck";
            this.buttonReCheck.Size = new Size(101, 31);
            this.buttonReCheck.TabIndex = 0;
            this.buttonReCheck.Text = "单页检查";
            this.buttonReCheck.UseVisualStyleBackColor = true;
            this.buttonReCheck.Click += new EventHandler(this.buttonReCheck_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 65F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(680, 432);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // MeltatixMessage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(680, 432);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeltatixMessage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "检查窗口";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.MeltatixMessage_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
