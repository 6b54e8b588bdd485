namespace torsaFen.Properties
{
    /// <summary>
    /// The images in Resources.resx (blank placeholders in src/Resources), looked up by name. The
    /// resx holds each PNG file's bytes, so the default resource reader reads them on any host.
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
                    resourceMan = new global::System.Resources.ResourceManager("torsaFen.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name) =>
            new global::System.Drawing.Bitmap(new global::System.IO.MemoryStream((byte[])ResourceManager.GetObject(name, resourceCulture)));

        internal static global::System.Drawing.Bitmap GD_splash => GetBitmap("GD_splash");
        internal static global::System.Drawing.Bitmap broken_clouds => GetBitmap("broken_clouds");
        internal static global::System.Drawing.Bitmap clear_sky => GetBitmap("clear_sky");
        internal static global::System.Drawing.Bitmap corridor => GetBitmap("corridor");
        internal static global::System.Drawing.Bitmap corridor_b => GetBitmap("corridor_b");
        internal static global::System.Drawing.Bitmap droneSize => GetBitmap("droneSize");
        internal static global::System.Drawing.Bitmap droneSize_b => GetBitmap("droneSize_b");
        internal static global::System.Drawing.Bitmap few_clouds => GetBitmap("few_clouds");
        internal static global::System.Drawing.Bitmap folowDisabled => GetBitmap("folowDisabled");
        internal static global::System.Drawing.Bitmap folowDisabled_b => GetBitmap("folowDisabled_b");
        internal static global::System.Drawing.Bitmap folowEnabled => GetBitmap("folowEnabled");
        internal static global::System.Drawing.Bitmap folowEnabled_b => GetBitmap("folowEnabled_b");
        internal static global::System.Drawing.Bitmap gcs_position => GetBitmap("gcs_position");
        internal static global::System.Drawing.Bitmap geoCircle => GetBitmap("geoCircle");
        internal static global::System.Drawing.Bitmap geoCircle_b => GetBitmap("geoCircle_b");
        internal static global::System.Drawing.Bitmap geoPoly => GetBitmap("geoPoly");
        internal static global::System.Drawing.Bitmap geoPoly_b => GetBitmap("geoPoly_b");
        internal static global::System.Drawing.Bitmap gps_off => GetBitmap("gps_off");
        internal static global::System.Drawing.Bitmap gps_on => GetBitmap("gps_on");
        internal static global::System.Drawing.Bitmap idle_circle => GetBitmap("idle_circle");
        internal static global::System.Drawing.Bitmap land => GetBitmap("land");
        internal static global::System.Drawing.Bitmap land_b => GetBitmap("land_b");
        internal static global::System.Drawing.Bitmap loiter => GetBitmap("loiter");
        internal static global::System.Drawing.Bitmap loiter_b => GetBitmap("loiter_b");
        internal static global::System.Drawing.Bitmap lte_telemetry => GetBitmap("lte_telemetry");
        internal static global::System.Drawing.Bitmap minus => GetBitmap("minus");
        internal static global::System.Drawing.Bitmap minus_b => GetBitmap("minus_b");
        internal static global::System.Drawing.Bitmap mist => GetBitmap("mist");
        internal static global::System.Drawing.Bitmap more => GetBitmap("more");
        internal static global::System.Drawing.Bitmap more_b => GetBitmap("more_b");
        internal static global::System.Drawing.Bitmap offline => GetBitmap("offline");
        internal static global::System.Drawing.Bitmap online => GetBitmap("online");
        internal static global::System.Drawing.Bitmap planetracker => GetBitmap("planetracker");
        internal static global::System.Drawing.Bitmap planetrackerArrow => GetBitmap("planetrackerArrow");
        internal static global::System.Drawing.Bitmap plus => GetBitmap("plus");
        internal static global::System.Drawing.Bitmap plus_b => GetBitmap("plus_b");
        internal static global::System.Drawing.Bitmap poi => GetBitmap("poi");
        internal static global::System.Drawing.Bitmap poi_b => GetBitmap("poi_b");
        internal static global::System.Drawing.Bitmap questionMark => GetBitmap("questionMark");
        internal static global::System.Drawing.Bitmap radioTelemetry => GetBitmap("radioTelemetry");
        internal static global::System.Drawing.Bitmap rain => GetBitmap("rain");
        internal static global::System.Drawing.Bitmap rally => GetBitmap("rally");
        internal static global::System.Drawing.Bitmap rally_b => GetBitmap("rally_b");
        internal static global::System.Drawing.Bitmap reset => GetBitmap("reset");
        internal static global::System.Drawing.Bitmap reset_b => GetBitmap("reset_b");
        internal static global::System.Drawing.Bitmap ruler => GetBitmap("ruler");
        internal static global::System.Drawing.Bitmap ruler_b => GetBitmap("ruler_b");
        internal static global::System.Drawing.Bitmap scattered_clouds => GetBitmap("scattered_clouds");
        internal static global::System.Drawing.Bitmap shower_rain => GetBitmap("shower_rain");
        internal static global::System.Drawing.Bitmap snow => GetBitmap("snow");
        internal static global::System.Drawing.Bitmap survey => GetBitmap("survey");
        internal static global::System.Drawing.Bitmap survey_b => GetBitmap("survey_b");
        internal static global::System.Drawing.Bitmap sync => GetBitmap("sync");
        internal static global::System.Drawing.Bitmap sync_b => GetBitmap("sync_b");
        internal static global::System.Drawing.Bitmap takeoff => GetBitmap("takeoff");
        internal static global::System.Drawing.Bitmap takeoff_b => GetBitmap("takeoff_b");
        internal static global::System.Drawing.Bitmap thunderstorm => GetBitmap("thunderstorm");
        internal static global::System.Drawing.Bitmap waypoint => GetBitmap("waypoint");
        internal static global::System.Drawing.Bitmap waypoint_b => GetBitmap("waypoint_b");
        internal static global::System.Drawing.Bitmap zoom_in => GetBitmap("zoom_in");
        internal static global::System.Drawing.Bitmap zoom_in_b => GetBitmap("zoom_in_b");
        internal static global::System.Drawing.Bitmap zoom_out => GetBitmap("zoom_out");
        internal static global::System.Drawing.Bitmap zoom_out_b => GetBitmap("zoom_out_b");
        internal static global::System.Drawing.Bitmap zoom_reset => GetBitmap("zoom_reset");
        internal static global::System.Drawing.Bitmap zoom_reset_b => GetBitmap("zoom_reset_b");
    }
}
