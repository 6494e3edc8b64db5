// Stand-in for FarPoint Spread for WinForms: Save/Open in the spread's own XML format, which holds every
// sheet and every cell of each sheet's RowCount x ColumnCount with its value, formula, note and style.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ClosedXML.Excel;

namespace FarPoint.Win.Spread
{
    public partial class FpSpread
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static string Str(object o) => Convert.ToString(o, Inv);

        static T Enum<T>(string s) => (T)System.Enum.Parse(typeof(T), s);

        // Cell properties as text: name, read, write (written only when it differs from a new cell's).
        static readonly (string, Func<Cell, string>, Action<Cell, string>)[] Props =
        {
            ("formula", c => c.X.FormulaA1, (c, v) => c.X.FormulaA1 = v),
            ("note", c => c.Note ?? "", (c, v) => c.Note = v),
            ("noteStyle", c => c.NoteStyle.ToString(), (c, v) => c.NoteStyle = Enum<NoteStyle>(v)),
            ("noteIndicatorSize", c => Str(c.NoteIndicatorSize.Width) + "," + Str(c.NoteIndicatorSize.Height),
                (c, v) => { var p = v.Split(','); c.NoteIndicatorSize = new Size(int.Parse(p[0]), int.Parse(p[1])); }),
            ("numberFormat", c => c.X.Style.NumberFormat.Format, (c, v) => c.X.Style.NumberFormat.Format = v),
            ("numberFormatId", c => Str(c.X.Style.NumberFormat.NumberFormatId), (c, v) => c.X.Style.NumberFormat.NumberFormatId = int.Parse(v)),
            ("locked", c => Str(c.Locked), (c, v) => c.Locked = bool.Parse(v)),
            ("backColor", c => c.BackColor.IsEmpty ? "" : c.BackColor.ToArgb().ToString("X8"),
                (c, v) => c.BackColor = Color.FromArgb(int.Parse(v, NumberStyles.HexNumber))),
            ("fontName", c => c.X.Style.Font.FontName, (c, v) => c.X.Style.Font.FontName = v),
            ("fontSize", c => Str(c.X.Style.Font.FontSize), (c, v) => c.X.Style.Font.FontSize = double.Parse(v, Inv)),
            ("bold", c => Str(c.X.Style.Font.Bold), (c, v) => c.X.Style.Font.Bold = bool.Parse(v)),
            ("hAlign", c => c.X.Style.Alignment.Horizontal.ToString(), (c, v) => c.X.Style.Alignment.Horizontal = Enum<XLAlignmentHorizontalValues>(v)),
            ("vAlign", c => c.X.Style.Alignment.Vertical.ToString(), (c, v) => c.X.Style.Alignment.Vertical = Enum<XLAlignmentVerticalValues>(v)),
            ("wrap", c => Str(c.X.Style.Alignment.WrapText), (c, v) => c.X.Style.Alignment.WrapText = bool.Parse(v)),
            ("border", c => { var b = c.X.Style.Border; return $"{b.LeftBorder},{b.TopBorder},{b.RightBorder},{b.BottomBorder}"; },
                (c, v) =>
                {
                    var p = v.Split(',').Select(Enum<XLBorderStyleValues>).ToArray();
                    var b = c.X.Style.Border;
                    b.LeftBorder = p[0]; b.TopBorder = p[1]; b.RightBorder = p[2]; b.BottomBorder = p[3];
                }),
        };

        public bool Save(string file, SaveXMLOptions options)
        {
            using (var f = File.Create(file)) return Save(f, options);
        }

        public bool Save(Stream stream, SaveXMLOptions options)
        {
            using (var w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                w.WriteStartElement("Spread");
                w.WriteAttributeString("activeSheet", Str(Sheets.List.IndexOf(active)));
                foreach (SheetView s in Sheets)
                {
                    w.WriteStartElement("Sheet");
                    Attrs(w, "name", s.SheetName, "visible", s.Visible, "protect", s.Protect, "rowCount", s.RowCount, "columnCount", s.ColumnCount,
                        "tabColor", s.TabColor.ToArgb().ToString("X8"), "activeRow", s.ActiveRow, "activeColumn", s.ActiveColumn);
                    for (int c = 0; c < s.ColumnCount; c++)
                        Element(w, "Column", "index", c, "width", s.Ws.Column(c + 1).Width, "hidden", s.Ws.Column(c + 1).IsHidden);
                    for (int r = 0; r < s.RowCount; r++)
                        Element(w, "Row", "index", r, "height", s.Ws.Row(r + 1).Height);
                    foreach (var m in s.Ws.MergedRanges) Element(w, "Merge", "range", m.RangeAddress.ToString());
                    for (int r = 0; r < s.RowCount; r++)
                        for (int c = 0; c < s.ColumnCount; c++)
                        {
                            var cell = s.Cells[r, c];
                            var v = cell.X.Value;
                            w.WriteStartElement("Cell");
                            Attrs(w, "row", r, "column", c, "type", v.Type);
                            foreach (var p in Props) w.WriteAttributeString(p.Item1, p.Item2(cell));
                            w.WriteString(v.IsBlank ? "" : v.IsText ? v.GetText() : v.IsBoolean ? Str(v.GetBoolean()) : v.IsError ? v.ToString() : v.GetUnifiedNumber().ToString("R", Inv));
                            w.WriteEndElement();
                        }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            return true;
        }

        static void Attrs(XmlWriter w, params object[] a)
        {
            for (int i = 0; i < a.Length; i += 2) w.WriteAttributeString((string)a[i], Str(a[i + 1]));
        }

        static void Element(XmlWriter w, string name, params object[] a)
        {
            w.WriteStartElement(name);
            Attrs(w, a);
            w.WriteEndElement();
        }

        public bool Open(string file)
        {
            using (var f = File.OpenRead(file)) return Open(f);
        }

        public bool Open(Stream stream)
        {
            var root = XDocument.Load(stream).Root;
            if (root.Name != "Spread") throw new FormatException(root.Name.ToString());
            var book = new XLWorkbook();
            var list = new List<SheetView>();
            foreach (var e in root.Elements("Sheet"))
            {
                var s = new SheetView();
                list.Add(s);
                s.Attach(this, book.AddWorksheet((string)e.Attribute("name")));
                s.Visible = (bool)e.Attribute("visible");
                s.Protect = (bool)e.Attribute("protect");
                s.RowCount = (int)e.Attribute("rowCount");
                s.ColumnCount = (int)e.Attribute("columnCount");
                s.TabColor = Color.FromArgb(int.Parse((string)e.Attribute("tabColor"), NumberStyles.HexNumber));
                s.ActiveRow = (int)e.Attribute("activeRow");
                s.ActiveColumn = (int)e.Attribute("activeColumn");
                foreach (var c in e.Elements("Column"))
                {
                    var col = s.Ws.Column((int)c.Attribute("index") + 1);
                    col.Width = (double)c.Attribute("width");
                    if ((bool)c.Attribute("hidden")) col.Hide();
                }
                foreach (var r in e.Elements("Row"))
                {
                    var row = s.Ws.Row((int)r.Attribute("index") + 1);
                    double h = (double)r.Attribute("height");
                    if (h != row.Height) row.Height = h;
                }
                foreach (var m in e.Elements("Merge")) s.Ws.Range((string)m.Attribute("range")).Merge();
                foreach (var x in e.Elements("Cell"))
                {
                    var cell = s.Cells[(int)x.Attribute("row"), (int)x.Attribute("column")];
                    var t = x.Value;
                    switch (Enum<XLDataType>((string)x.Attribute("type")))
                    {
                        case XLDataType.Text: cell.X.Value = t; break;
                        case XLDataType.Number: cell.X.Value = double.Parse(t, Inv); break;
                        case XLDataType.Boolean: cell.X.Value = bool.Parse(t); break;
                        case XLDataType.DateTime: cell.X.Value = DateTime.FromOADate(double.Parse(t, Inv)); break;
                        case XLDataType.TimeSpan: cell.X.Value = TimeSpan.FromDays(double.Parse(t, Inv)); break;
                    }
                    foreach (var p in Props)
                    {
                        var v = (string)x.Attribute(p.Item1);
                        if (v != null && v != p.Item2(cell)) p.Item3(cell, v);
                    }
                }
            }
            Book = book;
            Sheets.List.Clear();
            Sheets.List.AddRange(list);
            ActiveSheet = list.ElementAtOrDefault((int)root.Attribute("activeSheet"));
            return true;
        }
    }
}
