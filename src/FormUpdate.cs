using MELTATIX.shuitongapp.Utils;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// 启动时检查 update\shuitong.db 中的报表格式是否较新, 较新则更新本地报表格式表
    /// </summary>
    public class FormUpdate : Form
    {
        private static readonly string[] FormatTables = { "cst_taxtab_structs", "cst_taxtab_structs_cell", "cst_uiformula", "cst_clientversion" };
        private IContainer components;
        private Label labelInfo;

        public FormUpdate()
        {
            this.InitializeComponent();
        }

        private void FormUpdate_Shown(object sender, EventArgs e)
        {
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update", "shuitong.db")))
            {
                // The version is read from the first row of the update database. An empty table or
                // a non-numeric value throws here.
                decimal newVersion = decimal.Parse(DbHelper_Update.LoadDataBySql("select versionno from cst_clientversion").Rows[0]["versionno"].ToString());
                decimal oldVersion = decimal.Parse(Global.getFKVersion());
                if (newVersion > oldVersion)
                {
                    // Lets the label paint before the long copy blocks the UI thread.
                    Application.DoEvents();
                    updateFormat(oldVersion);
                    // The new version is recorded only after every table has been copied. If the
                    // copy throws, the update runs again at the next start.
                    Global.setFKVersion(newVersion);
                }
            }
            this.Close();
        }

        private void updateFormat(decimal oldVersion)
        {
            // 保留旧版本的单元格公式, 供旧版本报表重算时清除旧公式
            string oldCellTable = "cst_taxtab_structs_cell_" + oldVersion.ToString().Replace(".", "v");
            // Dropping first lets a repeated update from the same old version recreate the
            // snapshot.
            DbHelper.Execute("drop table if exists " + oldCellTable, null);
            // This must run before the loop below empties cst_taxtab_structs_cell.
            DbHelper.Execute("create table " + oldCellTable + " as select * from cst_taxtab_structs_cell", null);
            foreach (string table in FormatTables)
            {
                // Each table is replaced whole: local rows are deleted, then every row from the
                // update database is inserted.
                DbHelper.Execute("delete from " + table, null);
                DataTable dt = DbHelper_Update.LoadDataBySql("select * from " + table);
                foreach (DataRow row in dt.Rows)
                {
                    var values = new System.Collections.Generic.Dictionary<string, object>();
                    foreach (DataColumn col in dt.Columns)
                    {
                        values.Add(col.ColumnName, row[col]);
                    }
                    DbHelper.InsertData(table, values);
                }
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

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Dock = DockStyle.Fill;
            this.labelInfo.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Text = "正在检查报表格式更新，请稍候...";
            this.labelInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormUpdate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 100);
            this.Controls.Add(this.labelInfo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.Name = "FormUpdate";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "报表格式更新";
            this.Shown += new EventHandler(this.FormUpdate_Shown);
            this.ResumeLayout(false);
        }
    }
}
