// Stand-in for FarPoint Spread for WinForms: the FpSpread control (sheet tabs over a grid of the active sheet)
// and its workbook I/O; the workbook model, xlsx files and formulas are ClosedXML's.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClosedXML.Excel;
using FarPoint.Excel;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread : Control, ISupportInitialize
    {
        internal XLWorkbook Book = new XLWorkbook();
        readonly DataGridView grid = new DataGridView();
        readonly ToolStrip tabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
        SheetView active;
        int leftTab;

        public event EventHandler Change;
        public SheetViewCollection Sheets { get; }
        public TabStrip TabStrip { get; }
        public ScaleMode SpreadScaleMode { get; set; }

        public FpSpread()
        {
            Sheets = new SheetViewCollection(this);
            TabStrip = new TabStrip(this);
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToOrderColumns = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowHeadersWidth = 50;
            grid.CellValueNeeded += (s, e) => e.Value = active.GetText(e.RowIndex, e.ColumnIndex);
            grid.CellBeginEdit += (s, e) => e.Cancel = active.Protect && active.Cells[e.RowIndex, e.ColumnIndex].Locked;
            grid.CellValuePushed += (s, e) =>
            {
                var t = (e.Value as string ?? "").Trim();
                active.Cells[e.RowIndex, e.ColumnIndex].Value = t == "" ? null
                    : double.TryParse(t, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) ? d : (object)t;
                grid.Invalidate();
                Change?.Invoke(this, EventArgs.Empty);
            };
            grid.CellFormatting += (s, e) =>
            {
                var c = active.Cells[e.RowIndex, e.ColumnIndex];
                var b = c.BackColor;
                if (!b.IsEmpty) e.CellStyle.BackColor = b;
                if (c.Value is double) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            };
            grid.Paint += (s, e) => PaintNotes(e.Graphics);
            grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), grid.Font,
                new Rectangle(e.RowBounds.Left, e.RowBounds.Top, grid.RowHeadersWidth, e.RowBounds.Height), grid.ForeColor);
            grid.HandleCreated += (s, e) => grid.BeginInvoke(new Action(() => Select(active, true)));
            Controls.Add(grid);
            Controls.Add(tabs);
        }

        // A note's indicator in its cell's top-right corner; a sticky note's text in a box beside its cell.
        void PaintNotes(Graphics g)
        {
            foreach (var x in active?.Ws.CellsUsed(XLCellsUsedOptions.Comments).Where(x => x.HasComment) ?? Enumerable.Empty<IXLCell>())
            {
                int r = x.Address.RowNumber - 1, c = x.Address.ColumnNumber - 1;
                var b = r < grid.RowCount && c < grid.ColumnCount ? grid.GetCellDisplayRectangle(c, r, false) : Rectangle.Empty;
                if (b.IsEmpty) continue;
                var cell = active.Cells[r, c];
                var z = cell.NoteIndicatorSize.IsEmpty ? new Size(5, 5) : cell.NoteIndicatorSize;
                g.FillRectangle(Brushes.Red, b.Right - z.Width - 1, b.Top + 1, z.Width, z.Height);
                if (cell.NoteStyle != NoteStyle.StickyNote) continue;
                var size = g.MeasureString(cell.Note, grid.Font, 200);
                var box = new RectangleF(b.Right + 4, b.Top, size.Width + 4, size.Height + 4);
                g.FillRectangle(Brushes.LightYellow, box);
                g.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
                g.DrawString(cell.Note, grid.Font, Brushes.Black, new RectangleF(box.X + 2, box.Y + 2, size.Width, size.Height));
            }
        }

        public SheetView ActiveSheet
        {
            get => active;
            set { active = value; ShowGrid(); }
        }

        public int LeftTab { get => leftTab; set { leftTab = value; ShowTabs(); } }

        internal void ShowTabs()
        {
            tabs.Items.Clear();
            for (int i = 0; i < Sheets.List.Count; i++)
            {
                var s = Sheets[i];
                if (!s.Visible) continue;
                var b = new ToolStripButton(s.SheetName) { Checked = s == active, BackColor = s.TabColor, Visible = i >= leftTab };
                if (s == active) b.Font = new Font(b.Font, FontStyle.Bold);
                b.Click += (o, e) => ActiveSheet = s;
                tabs.Items.Add(b);
            }
        }

        void ShowGrid()
        {
            grid.RowCount = 0;
            grid.ColumnCount = active?.ColumnCount ?? 0;
            for (int c = 0; c < grid.ColumnCount; c++)
            {
                var col = grid.Columns[c];
                var x = active.Ws.Column(c + 1);
                col.HeaderText = x.ColumnLetter();
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.Width = (int)(x.Width * 7 + 5);
                col.Visible = !x.IsHidden;
            }
            if (grid.ColumnCount > 0) grid.RowCount = active.RowCount;
            ShowTabs();
            Select(active, true);
        }

        internal void Resized(SheetView s)
        {
            if (s == active) ShowGrid();
        }

        internal void Select(SheetView s, bool show)
        {
            if (s != active) return;
            grid.ClearSelection();
            if (show && grid.IsHandleCreated && s.ActiveRow < grid.RowCount && s.ActiveColumn < grid.ColumnCount && grid.Columns[s.ActiveColumn].Visible)
                grid.CurrentCell = grid[s.ActiveColumn, s.ActiveRow];
        }

        static readonly IXLWorksheet Scratch = new XLWorkbook().AddWorksheet();

        // A reference to a sheet the workbook lacks becomes #REF!, and a formula that does not parse throws here
        // (evaluated on an empty sheet, so cheaply): ClosedXML's calculation chain breaks on either once in a cell.
        internal string Fix(string f)
        {
            f = Regex.Replace(f.TrimStart('='), @"('(?:[^']|'')+'|[^\s!'(),+\-*/&=<>:^;""{}]+)!\$?[A-Za-z]{1,3}\$?\d+(:\$?[A-Za-z]{1,3}\$?\d+)?",
                m => Book.Worksheets.Contains(m.Groups[1].Value.Trim('\'').Replace("''", "'")) ? m.Value : "#REF!");
            Scratch.Evaluate(f);
            return f;
        }

        /// <summary>
        /// Both positions are ignored in this stub, unlike FarPoint, which scrolls the active cell
        /// to the given vertical and horizontal position.
        /// </summary>
        public void ShowActiveCell(VerticalPosition v, HorizontalPosition h) => Select(active, true);

        public void BeginInit() { }
        public void EndInit() { }

        void Load(XLWorkbook book, bool contentsOnly)
        {
            Book = book;
            Sheets.List.Clear();
            foreach (var ws in book.Worksheets)
            {
                var s = new SheetView();
                s.Attach(this, ws);
                var last = Last(ws, contentsOnly ? XLCellsUsedOptions.AllContents : XLCellsUsedOptions.All);
                s.RowCount = last?.RowNumber ?? 0;
                s.ColumnCount = last?.ColumnNumber ?? 0;
                Sheets.List.Add(s);
            }
            ActiveSheet = Sheets.List.FirstOrDefault(s => s.Visible) ?? Sheets.List.FirstOrDefault();
        }

        static IXLAddress Last(IXLWorksheet ws, XLCellsUsedOptions o) => ws.RangeUsed(o)?.RangeAddress.LastAddress;

        public bool OpenExcel(string file, ExcelOpenFlags flags = ExcelOpenFlags.NoFlagsSet, string password = null)
        {
            // The password is ignored in this stub, unlike FarPoint, which uses it to open a
            // protected workbook.
            Load(new XLWorkbook(file), (flags & ExcelOpenFlags.TruncateEmptyRowsAndColumns) != 0);
            return true;
        }

        // A password protects the workbook structure.
        public bool SaveExcel(string file, ExcelSaveFlags flags, string password = null)
        {
            foreach (SheetView s in Sheets)
            {
                var ws = s.Ws;
                ws.Visibility = s.Visible ? XLWorksheetVisibility.Visible : XLWorksheetVisibility.Hidden;
                if (s.Protect != ws.IsProtected) { if (s.Protect) ws.Protect(); else ws.Unprotect(); }
                ws.TabColor = s.TabColor == SystemColors.Control ? XLColor.NoColor : XLColor.FromColor(s.TabColor);
            }
            if (!string.IsNullOrEmpty(password)) Book.Protect(password);
            Book.SaveAs(file);
            return true;
        }
    }
}
