using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp
{
    class CirclePictureBox : PictureBox
    {
        protected override void OnCreateControl()
        {
            GraphicsPath gp = new GraphicsPath();
            // The ellipse is sized once at creation, so later resizes keep the old clip.
            gp.AddEllipse(ClientRectangle);
            Region rg = new Region(gp);
            Region = rg;
            // The control keeps the region it is given, so only the path is disposed.
            gp.Dispose();
            base.OnCreateControl();
        }
    }
}
