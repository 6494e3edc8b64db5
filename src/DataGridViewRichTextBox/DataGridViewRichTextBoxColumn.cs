using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.DataGridViewRichTextBox
{
    public class DataGridViewRichTextBoxColumn : DataGridViewColumn
    {
        public DataGridViewRichTextBoxColumn() : base(new DataGridViewRichTextBoxCell())
        {
        }
    }

    /// <summary>
    /// 按 DOMParser 解析出的各段文字自己的颜色、字体和字号从左上角起绘制, 超出列宽时换行
    /// </summary>
    public class DataGridViewRichTextBoxCell : DataGridViewTextBoxCell
    {
        // 上次绘制的各段文字所占的矩形 (相对单元格左上角) 和上次鼠标位置, 供双击时取鼠标下的那段文字
        private List<KeyValuePair<Rectangle, string>> runs = new List<KeyValuePair<Rectangle, string>>();
        private Point mouseLocation;

        /// <summary>
        /// Returns the whole text of the segment under the last mouse position as of the last
        /// paint, even when that segment wrapped. It is null when no segment is hit.
        /// </summary>
        public string getMouseDBClickText()
        {
            return runs.Find(r => r.Key.Contains(mouseLocation)).Value;
        }

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            mouseLocation = e.Location;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            mouseLocation = e.Location;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base class draws only the background and borders. Passing null and dropping
            // ContentForeground stops it from drawing the raw markup.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, null, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // The list is rebuilt on every paint so hit tests match what is on screen. It stays
            // empty when the text is empty or the foreground is not painted.
            runs.Clear();
            string text = formattedValue as string;
            if (string.IsNullOrEmpty(text) || (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
            {
                return;
            }
            Region clip = graphics.Clip;
            graphics.SetClip(Rectangle.Intersect(clipBounds, cellBounds));
            // The 2-pixel inset is matched by the right margin in the wrap test below.
            int x = 2, y = 2, lineHeight = 0;
            foreach (DOMNode node in new DOMParser().parse_text(text).Nodes)
            {
                string name, size, color, run = node.InnerText;
                node.Attributes.TryGetValue("name", out name);
                node.Attributes.TryGetValue("size", out size);
                Color foreColor = node.Attributes.TryGetValue("color", out color) ? Color.FromName(color) : (cellState & DataGridViewElementStates.Selected) != 0 ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
                using (Font font = new Font(name ?? cellStyle.Font.Name, size == null ? cellStyle.Font.Size : float.Parse(size)))
                {
                    int start = 0, width = 0;
                    // The extra pass at i == run.Length flushes the last piece of the run.
                    for (int i = 0; i <= run.Length; i++)
                    {
                        bool newLine = i < run.Length && run[i] == '\n';
                        int charWidth = i < run.Length && !newLine ? TextRenderer.MeasureText(graphics, run[i].ToString(), font, Size.Empty, TextFormatFlags.NoPadding).Width : 0;
                        // Wrap when the next character would pass the right margin, but never on
                        // an empty line, so a character wider than the cell is still drawn. With a
                        // width of 100, x=2, width=90 and a character 10 wide: 102 > 98, so it
                        // wraps.
                        newLine |= x + width + charWidth > cellBounds.Width - 2 && x + width > 2;
                        if (newLine || i == run.Length)
                        {
                            if (i > start)
                            {
                                TextRenderer.DrawText(graphics, run.Substring(start, i - start), font, new Point(cellBounds.X + x, cellBounds.Y + y), foreColor, TextFormatFlags.NoPadding);
                                // Rectangles are cell-relative, as e.Location is.
                                runs.Add(new KeyValuePair<Rectangle, string>(new Rectangle(x, y, width, font.Height), run));
                            }
                            // Updated before the line break so the tallest font on the line sets
                            // the step down.
                            lineHeight = Math.Max(lineHeight, font.Height);
                            x += width;
                            width = 0;
                            start = i;
                            if (newLine)
                            {
                                x = 2;
                                y += lineHeight;
                                lineHeight = 0;
                                // A '\n' is skipped, while a width wrap keeps its character for
                                // the next line.
                                if (run[i] == '\n')
                                {
                                    start++;
                                }
                            }
                        }
                        width += charWidth;
                    }
                }
            }
            // Restores the clip the grid passed in so later cells are not clipped to this one.
            graphics.Clip = clip;
        }
    }
}
