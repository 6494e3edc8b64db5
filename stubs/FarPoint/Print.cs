// Stand-in for FarPoint Spread for WinForms: print settings and PrintSheet through System.Drawing.Printing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace FarPoint.Win.Spread
{
    public enum PrintOrientation { Portrait, Landscape }
    public enum PrintHeader { Show, Hide }
    public enum ResetOption { None, All }

    public class PrintMargin
    {
        public int Top, Bottom, Left, Right, Header, Footer;
        public PrintMargin(int top, int bottom, int left, int right, int header, int footer)
        {
            Top = top; Bottom = bottom; Left = left; Right = right; Header = header; Footer = footer;
        }
    }

    public abstract class SmartPrintRule
    {
        public ResetOption ResetOption { get; }
        protected SmartPrintRule(ResetOption r) { ResetOption = r; }
    }

    public class LandscapeRule : SmartPrintRule
    {
        public LandscapeRule(ResetOption r) : base(r) { }
    }

    public class ScaleRule : SmartPrintRule
    {
        public float Start, End, Step;
        public ScaleRule(ResetOption r, float start, float end, float step) : base(r) { Start = start; End = end; Step = step; }
    }

    public class SmartPrintRulesCollection : List<SmartPrintRule> { }

    public class PrintInfo
    {
        public bool ShowPrintDialog { get; set; }
        public PrintOrientation Orientation { get; set; }
        public SmartPrintRulesCollection SmartPrintRules { get; set; } = new SmartPrintRulesCollection();
        public bool UseSmartPrint { get; set; }
        public PrintHeader ShowRowHeader { get; set; }
        public PrintHeader ShowColumnHeader { get; set; }
        public bool ShowBorder { get; set; } = true;
        public bool BestFitRows { get; set; }
        public bool BestFitCols { get; set; }
        public PrintMargin Margin { get; set; } = new PrintMargin(100, 100, 100, 100, 0, 0);
    }

    public partial class FpSpread
    {
        public void PrintSheet(SheetView sheet) => Print(new[] { sheet });

        // -1 prints every visible sheet.
        public void PrintSheet(int index) => Print(index < 0 ? Sheets.List.Where(s => s.Visible).ToArray() : new[] { Sheets[index] });

        // Sizes are in hundredths of an inch; a sheet's rows run on over as many pages as they need. Each page is drawn
        // into a 200 dpi bitmap put on the page (Mono's printer Graphics misplaces text), and landscape is a turned paper
        // size (Mono's landscape jobs come out turned once more from the second page on).
        void Print(SheetView[] sheets)
        {
            var pi = sheets[0].PrintInfo;
            var doc = new PrintDocument { DocumentName = sheets[0].SheetName };
            var ps = doc.DefaultPageSettings;
            ps.Margins = new Margins(pi.Margin.Left, pi.Margin.Right, pi.Margin.Top, pi.Margin.Bottom);
            if (pi.Orientation == PrintOrientation.Landscape && ps.PaperSize != null)
                ps.PaperSize = new PaperSize(ps.PaperSize.PaperName, ps.PaperSize.Height, ps.PaperSize.Width);
            if (pi.ShowPrintDialog)
                using (var d = new PrintDialog { Document = doc, UseEXDialog = true })
                    if (d.ShowDialog() != DialogResult.OK) return;
            int si = 0, row = 0;
            doc.PrintPage += (o, e) =>
            {
                var s = sheets[si];
                var p = s.PrintInfo;
                var area = e.MarginBounds;
                var page = new Bitmap(area.Width * 2, area.Height * 2);
                var g = Graphics.FromImage(page);
                g.Clear(Color.White);
                g.ScaleTransform(2, 2);
                var ws = s.Ws;
                var font = new Font(FontFamily.GenericSansSerif, 9f);
                // As Spread does by default, only the rows and columns up to the last cell holding data are printed.
                var last = Last(ws, XLCellsUsedOptions.Contents);
                int rows = Math.Min(s.RowCount, last?.RowNumber ?? 0);
                float[] w = new float[Math.Min(s.ColumnCount, last?.ColumnNumber ?? 0)];
                for (int c = 0; c < w.Length; c++)
                {
                    w[c] = ws.Column(c + 1).IsHidden ? 0 : (float)ws.Column(c + 1).Width * 7.3f;
                    if (p.BestFitCols && w[c] > 0)
                        for (int r = 0; r < rows; r++) w[c] = Math.Max(w[c], g.MeasureString(s.GetText(r, c), font).Width + 6);
                }
                float scale = 1, total = w.Sum();
                // Only a ScaleRule changes the print; a LandscapeRule is ignored here, while
                // Spread's smart print tries landscape with it.
                if (p.UseSmartPrint)
                    foreach (var rule in p.SmartPrintRules.OfType<ScaleRule>())
                        for (scale = rule.Start; scale > rule.End && total * scale > area.Width; scale -= rule.Step) { }
                g.ScaleTransform(scale, scale);
                float y = 0, height = area.Height / scale;
                // Row and column headers are never drawn, whatever ShowRowHeader and
                // ShowColumnHeader hold, whereas Spread prints them when they are set to Show.
                for (; row < rows; row++)
                {
                    float h = (float)ws.Row(row + 1).Height * 100 / 72;
                    if (p.BestFitRows)
                        for (int c = 0; c < w.Length; c++) if (w[c] > 0) h = Math.Max(h, g.MeasureString(s.GetText(row, c), font, (int)w[c]).Height + 4);
                    if (y + h > height && y > 0) break;
                    float x = 0;
                    for (int c = 0; c < w.Length; x += w[c++])
                    {
                        if (w[c] == 0) continue;
                        var cell = ws.Cell(row + 1, c + 1);
                        var m = cell.MergedRange();
                        var first = m?.RangeAddress.FirstAddress;
                        if (first != null && (first.RowNumber != row + 1 || first.ColumnNumber != c + 1)) continue;
                        float cw = m == null ? w[c] : Enumerable.Range(c, m.ColumnCount()).Where(i => i < w.Length).Sum(i => w[i]);
                        var rect = new RectangleF(x, y, cw, h);
                        var b = s.Cells[row, c].BackColor;
                        if (!b.IsEmpty) using (var br = new SolidBrush(b)) g.FillRectangle(br, rect);
                        var bd = cell.Style.Border;
                        if (p.ShowBorder || new[] { bd.LeftBorder, bd.TopBorder, bd.RightBorder, bd.BottomBorder }.Any(v => v != XLBorderStyleValues.None))
                            g.DrawRectangle(Pens.Black, x, y, cw, h);
                        var align = cell.Value.IsNumber ? StringAlignment.Far : StringAlignment.Near;
                        g.DrawString(cell.GetFormattedString(), font, Brushes.Black, rect, new StringFormat { Alignment = align, LineAlignment = StringAlignment.Center });
                    }
                    y += h;
                }
                font.Dispose();
                g.Dispose();
                e.Graphics.DrawImage(page, area);
                page.Dispose();
                if (row >= rows) { si++; row = 0; }
                e.HasMorePages = si < sheets.Length;
            };
            doc.Print();
        }
    }
}
