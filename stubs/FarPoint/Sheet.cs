// Stand-in for FarPoint Spread for WinForms: SheetView, its cells and rows, each over a ClosedXML worksheet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public class SheetViewCollection : IEnumerable
    {
        readonly FpSpread spread;
        internal readonly List<SheetView> List = new List<SheetView>();
        internal SheetViewCollection(FpSpread s) { spread = s; }
        public SheetView this[int i] => List[i];
        public IEnumerator GetEnumerator() => List.GetEnumerator();

        public void AddRange(SheetView[] sheets)
        {
            foreach (var s in sheets)
                if (!List.Contains(s))
                {
                    s.Attach(spread, spread.Book.AddWorksheet());
                    List.Add(s);
                }
            if (spread.ActiveSheet == null) spread.ActiveSheet = List[0];
            else spread.ShowTabs();
        }
    }

    public class SheetView : ISupportInitialize
    {
        internal FpSpread Spread;
        internal IXLWorksheet Ws;
        internal Color TabColor = SystemColors.Control;
        internal int ActiveRow, ActiveColumn;
        internal readonly Dictionary<long, Size> NoteSizes = new Dictionary<long, Size>();
        int rows, cols;

        internal void Attach(FpSpread s, IXLWorksheet ws)
        {
            Spread = s;
            Ws = ws;
            Visible = ws.Visibility == XLWorksheetVisibility.Visible;
            Protect = ws.IsProtected;
        }

        public string SheetName { get => Ws.Name; set { Ws.Name = value; Spread.ShowTabs(); } }
        public bool Visible { get; set; }
        public bool Protect { get; set; }
        public int RowCount { get => rows; set { rows = value; Spread.Resized(this); } }
        public int ColumnCount { get => cols; set { cols = value; Spread.Resized(this); } }
        public PrintInfo PrintInfo { get; set; } = new PrintInfo();
        public Cells Cells => new Cells(this);
        public Rows Rows => new Rows(this);
        public ReferenceStyle ReferenceStyle { get; set; }
        public StyleInfo ColumnFooterSheetCornerStyle { get; } = new StyleInfo();
        public StyleInfo FilterBarHeaderStyle { get; } = new StyleInfo();
        public RowHeader RowHeader { get; } = new RowHeader();
        public TitleInfo TitleInfo { get; } = new TitleInfo();

        public string GetText(int row, int col) => Cells[row, col].Text;

        public void ClearSelection() => Spread.Select(this, false);

        /// <summary>
        /// clearSelection is ignored here, whereas in Spread a true value clears the existing
        /// selection.
        /// </summary>
        public void SetActiveCell(int row, int col, bool clearSelection)
        {
            ActiveRow = row;
            ActiveColumn = col;
            Spread.Select(this, true);
        }

        public void Reset()
        {
            Ws.Clear();
            NoteSizes.Clear();
            Visible = true;
            Protect = false;
            RowCount = ColumnCount = 0;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class Cells
    {
        readonly SheetView sheet;
        internal Cells(SheetView s) { sheet = s; }
        public Cell this[int row, int col] => new Cell(sheet, row, col);
    }

    public class Cell
    {
        readonly SheetView sheet;
        readonly int row, col;
        internal Cell(SheetView s, int r, int c) { sheet = s; row = r; col = c; }
        internal IXLCell X => sheet.Ws.Cell(row + 1, col + 1);
        void Set(Action<IXLCell> a)
        {
            a(X);
            sheet.Spread.Invalidate(true);
        }

        long Key => (long)row << 16 | (uint)col;

        public object Value
        {
            get => ToObject(X.Value);
            set => Set(x => x.Value = value == null ? Blank.Value : XLCellValue.FromObject(value));
        }

        internal static object ToObject(XLCellValue v) =>
            v.IsBlank ? null : v.IsNumber ? v.GetNumber() : v.IsText ? v.GetText() : v.IsBoolean ? v.GetBoolean()
            : v.IsDateTime ? v.GetDateTime() : v.IsTimeSpan ? (object)v.GetTimeSpan() : v.ToString();

        public string Text => X.GetFormattedString();

        // Setting null keeps the last computed value as a plain value; setting the same formula changes nothing.
        public string Formula
        {
            get => X.FormulaA1;
            set
            {
                var f = string.IsNullOrEmpty(value) ? "" : sheet.Spread.Fix(value);
                if (f == X.FormulaA1) return;
                if (f == "") Set(x => x.Value = x.Value);
                else Set(x => x.FormulaA1 = f);
            }
        }

        public string Note
        {
            get => X.HasComment ? X.GetComment().Text : null;
            set { ResetNote(); if (!string.IsNullOrEmpty(value)) X.CreateComment().AddText(value); }
        }

        public void ResetNote()
        {
            X.Clear(XLClearOptions.Comments);
            sheet.NoteSizes.Remove(Key);
        }

        public NoteStyle NoteStyle
        {
            get => X.HasComment && X.GetComment().Visible ? NoteStyle.StickyNote : NoteStyle.PopupNote;
            set { if (X.HasComment) X.GetComment().Visible = value == NoteStyle.StickyNote; }
        }

        public Size NoteIndicatorSize
        {
            get => sheet.NoteSizes.TryGetValue(Key, out var s) ? s : Size.Empty;
            set => sheet.NoteSizes[Key] = value;
        }

        public ICellType CellType
        {
            get
            {
                var t = new GeneralCellType();
                var m = Regex.Match(NumberFormat(X.Style.NumberFormat).Split(';')[0], @"\.([0#]+)");
                t.NumberFormat.NumberDecimalDigits = m.Success ? m.Groups[1].Length : 0;
                return t;
            }
        }

        // Built-in format ids of Excel that show two decimals.
        internal static string NumberFormat(IXLNumberFormat f) =>
            f.Format != "" ? f.Format : Array.IndexOf(new[] { 2, 4, 10, 11, 39, 40 }, f.NumberFormatId) >= 0 ? "0.00" : "General";

        public Color BackColor
        {
            get { var c = X.Style.Fill.BackgroundColor; return c.ColorType == XLColorType.Color ? c.Color : Color.Empty; }
            set => Set(x => x.Style.Fill.BackgroundColor = XLColor.FromColor(value));
        }

        public bool Locked { get => X.Style.Protection.Locked; set => X.Style.Protection.Locked = value; }
    }

    public class Rows
    {
        readonly SheetView sheet;
        internal Rows(SheetView s) { sheet = s; }
        public Row this[int i] => new Row(sheet, i);
    }

    public class Row
    {
        readonly SheetView sheet;
        readonly int index;
        internal Row(SheetView s, int i) { sheet = s; index = i; }
        /// <summary>
        /// This is the worksheet's row height in points, whereas Spread's Row.Height is in pixels.
        /// </summary>
        public float Height { get => (float)sheet.Ws.Row(index + 1).Height; set => sheet.Ws.Row(index + 1).Height = value; }

        // Height in points that shows every cell's text wrapped within its column.
        public float GetPreferredHeight()
        {
            float h = (float)sheet.Ws.RowHeight;
            using (var b = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(b))
            {
                g.PageUnit = GraphicsUnit.Point;
                for (int c = 0; c < sheet.ColumnCount; c++)
                {
                    var x = sheet.Ws.Cell(index + 1, c + 1);
                    var t = x.GetFormattedString();
                    if (t == "") continue;
                    var r = x.MergedRange();
                    double w = 0;
                    foreach (var col in (r == null ? x.AsRange() : r).Columns()) w += sheet.Ws.Column(col.ColumnNumber()).Width * 5.25;
                    using (var f = new Font(x.Style.Font.FontName, (float)x.Style.Font.FontSize))
                        h = Math.Max(h, g.MeasureString(t, f, (int)w).Height + 2);
                }
            }
            return h;
        }
    }
}
