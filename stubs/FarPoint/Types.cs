// Stand-in for FarPoint Spread for WinForms: enums, cell types and the designer-only settings the program uses.
using System.Drawing;
using System.Globalization;

namespace FarPoint.Excel
{
    [System.Flags]
    public enum ExcelOpenFlags { NoFlagsSet = 0, DefaultValues = 1, ConvertFormulaAndStyle = 2, TruncateEmptyRowsAndColumns = 8192 }
    [System.Flags]
    public enum ExcelSaveFlags { UseOOXMLFormat = 16 }
}

namespace FarPoint.Win.Spread.Model
{
    public enum ReferenceStyle { A1, R1C1 }
}

namespace FarPoint.Win.Spread.CellType
{
    public interface ICellType { }

    public class GeneralCellType : ICellType
    {
        public NumberFormatInfo NumberFormat { get; } = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
    }
}

namespace FarPoint.Win.Spread
{
    public enum SaveXMLOptions { None }
    public enum NoteStyle { PopupNote, StickyNote }
    public enum VerticalPosition { Nearest }
    public enum HorizontalPosition { Nearest }
    public enum ScaleMode { Normal }
    public enum CellHorizontalAlignment { General }
    public enum CellVerticalAlignment { General }

    /// <summary>
    /// These properties only store what is set, whereas in Spread they change how cells are drawn.
    /// </summary>
    public class StyleInfo
    {
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public Color NoteIndicatorColor { get; set; }
        public string Parent { get; set; }
    }

    public class TitleInfo
    {
        public Color ForeColor { get; set; }
        public string Value { get; set; }
    }

    public class RowHeader
    {
        public HeaderColumns Columns { get; } = new HeaderColumns();
    }

    public class HeaderColumns
    {
        public HeaderColumn Default { get; } = new HeaderColumn();
    }

    public class HeaderColumn
    {
        public bool Resizable { get; set; } = true;
    }

    public class TabStrip
    {
        readonly FpSpread spread;
        internal TabStrip(FpSpread s) { spread = s; }
        public SheetTab this[int i] => new SheetTab(spread, spread.Sheets[i]);
    }

    public class SheetTab
    {
        readonly FpSpread spread;
        readonly SheetView sheet;
        internal SheetTab(FpSpread f, SheetView s) { spread = f; sheet = s; }
        public Color BackColor { set { sheet.TabColor = value; spread.ShowTabs(); } }
    }
}
