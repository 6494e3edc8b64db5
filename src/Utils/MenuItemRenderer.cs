/*
 * Paints menu items on top of the professional renderer, which is built with the navy color table.
 * Every item's text uses a bold 12-point font. Drop-down items get white text when selected and
 * black otherwise, and a selected, enabled drop-down item gets a navy rectangle as its background.
 * Top-level items keep the base background painting. Two helpers build and fill a
 * rounded-rectangle path.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MELTATIX.shuitongapp.Utils
{
    class MenuItemRenderer : ToolStripProfessionalRenderer
    {
        Font textFont = new Font("宋体", 12, FontStyle.Bold);

        Color menuItemSelectedColor = Color.FromArgb(0, 40, 81);
        Color menuItemBorderColor = Color.FromArgb(0, 40, 81);

        /// <summary>
        /// Passing MenuBarColor to the base makes the inherited painting read its navy gradients
        /// and borders.
        /// </summary>
        public MenuItemRenderer()
            : base(new MenuBarColor()) {
            menuItemSelectedColor = Color.FromArgb(0, 40, 81);
            menuItemBorderColor = Color.FromArgb(0, 40, 81);
          }
     
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            //设置字体样式
            e.TextFont = textFont;
            // Only drop-down items get a color here; top-level items keep the color the event
            // arguments carry.
            if (e.Item.IsOnDropDown)
            {
                if (e.Item.Selected)
                {
                    e.TextColor = Color.White;
                }
                else
                {
                    e.TextColor = Color.Black;
                }
            }

            //菜单文本渲染   
            base.OnRenderItemText(e);
        }

        //菜单背景绘制
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            //绘制菜单条目背景选中样式
            if (e.Item.IsOnDropDown)
            {
                // The base is not called for drop-down items, so unselected or disabled ones get
                // no background from this method.
                if (e.Item.Selected && e.Item.Enabled)
                {
                    //绘制按钮选中的样式  
                    DrawMenuDropDownItemHighlight(e);
                }
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        private void DrawMenuDropDownItemHighlight(ToolStripItemRenderEventArgs e)
        {
            Rectangle rec = new Rectangle();
            // Example: a 200 x 24 clip gives a 196 x 23 rectangle at (2, 0). The outline from
            // DrawRectangle reaches x = 198 and y = 23, so it stays inside the item.
            rec.Size = new Size((int)e.Graphics.VisibleClipBounds.Width - 4, (int)e.Graphics.VisibleClipBounds.Height - 1);
            //焦点位置
            rec.Location = new Point(2, 0);
            using (SolidBrush brush = new SolidBrush(menuItemSelectedColor))
            {
                e.Graphics.FillRectangle(brush, rec);
            }
            // Fill and border share one color, so the highlight looks like a solid block.
            using (Pen pen = new Pen(menuItemBorderColor))
            {
                //设置边框
                e.Graphics.DrawRectangle(pen, rec);
            }
        }


        private void FillRoundRectangle(Graphics g, Brush brush, Rectangle rect, int cornerRadius)
        {
            using (GraphicsPath path = CreateRoundedRectanglePath(rect, cornerRadius))
            {
                g.FillPath(brush, path);
            }
        }


        private GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            GraphicsPath roundedRect = new GraphicsPath();
            // Each corner is a quarter arc in a square of side 2 * cornerRadius, added clockwise
            // from the top-left at 180°. GraphicsPath joins every new segment to the end of the
            // last, and CloseFigure joins the last segment back to the first.
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            roundedRect.CloseFigure();
            return roundedRect;
        }
    }


}
