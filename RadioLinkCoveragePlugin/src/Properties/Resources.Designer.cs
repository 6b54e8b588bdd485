namespace RadioLinkCoveragePlugin.Properties
{
    /// <summary>
    /// The images in Resources.resx (blank placeholders in src/Resources), looked up by name. The
    /// resx holds each PNG file's bytes, so the default resource reader reads them on any host.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("RadioLinkCoveragePlugin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name) =>
            new global::System.Drawing.Bitmap(new global::System.IO.MemoryStream((byte[])ResourceManager.GetObject(name)));

        internal static global::System.Drawing.Bitmap radioLink => GetBitmap("radioLink");
        internal static global::System.Drawing.Bitmap radioLink_b => GetBitmap("radioLink_b");
    }
}
