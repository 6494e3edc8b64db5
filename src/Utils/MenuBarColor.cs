/*
 * Supplies the color table that the custom menu renderer passes to its base class. It makes the
 * pressed, selected and button-highlight gradients one flat navy and gives menus and items a
 * border of that same color.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.Utils
{
    class MenuBarColor : ProfessionalColorTable
    {
        /// <summary>
        /// RGB (0, 40, 81). Returning it as the begin, middle and end of a gradient paints a solid
        /// fill rather than a blend.
        /// </summary>
        Color MenuBarCommonColor = Color.FromArgb(0, 40, 81);      
        // 被选中菜单项的颜色
        Color SelectedHighlightColor = Color.BurlyWood;
        //菜单边框的颜色
        Color MenuBorderColor = Color.FromArgb(0, 40, 81);       
        //菜单条目的边框颜色
        Color MenuItemBorderColor = Color.FromArgb(0, 40, 81);
        //菜单条目被选中时的渐变起始色
        public override Color MenuItemPressedGradientBegin
        {
            get
            {
                return MenuBarCommonColor;
            }
        }
        //菜单条目被选中时的渐变结束色
        public override Color MenuItemPressedGradientEnd
        {
            get
            {
                return MenuBarCommonColor;
            }
        }
        //菜单条目被选中时的渐变中间色
        public override Color MenuItemPressedGradientMiddle
        {
            get
            {
                return MenuBarCommonColor;
            }
        }
        /// <summary>
        /// Overrides the highlight used for selected buttons with the same navy.
        /// </summary>
        public override Color ButtonSelectedHighlight
        {
            get
            {
                return MenuBarCommonColor;
            }
        }

        //菜单条目被选中时的渐变起始色
        public override Color MenuItemSelectedGradientBegin
        {
            get { return MenuBarCommonColor; }
        }

        //菜单条目被选中时的渐变结束色
        public override Color MenuItemSelectedGradientEnd
        {
            get
            {
                return MenuBarCommonColor;
            }
        }

        //菜单边框的颜色
        public override Color MenuBorder
        {
            // Border and item border share the menu bar navy, so the outline blends into the
            // highlight.
            get
            {
                return MenuBorderColor;
            }
        }

        //菜单条目的边框颜色
        public override Color MenuItemBorder
        {
            get
            {
                return MenuItemBorderColor;
            }
        }


    }
}
