namespace shuitongapp.Properties
{
    using System.Drawing;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("shuitongapp.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap 组_20 { get { return (Bitmap)ResourceManager.GetObject("组_20"); } }
        internal static Bitmap 组_11 { get { return (Bitmap)ResourceManager.GetObject("组_11"); } }
        internal static Bitmap sx { get { return (Bitmap)ResourceManager.GetObject("sx"); } }
        internal static Bitmap 背景图 { get { return (Bitmap)ResourceManager.GetObject("背景图"); } }
    }
}
