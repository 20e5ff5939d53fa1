namespace herdProtectScan.Properties
{
    /// <summary>
    /// Strongly typed access to the program's bitmaps (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("herdProtectScan.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap enginesprites
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("enginesprites", resourceCulture); }
        }

        internal static System.Drawing.Bitmap enginesprites_250
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("enginesprites_250", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formminimize_normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formminimize_normal", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formminimize_hover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formminimize_hover", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formminimize_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formminimize_pressed", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formclose_normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formclose_normal", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formclose_hover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formclose_hover", resourceCulture); }
        }

        internal static System.Drawing.Bitmap formclose_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("formclose_pressed", resourceCulture); }
        }
    }
}
