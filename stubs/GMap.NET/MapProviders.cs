// Stand-in for the GMap.NET library: map providers. They only name a map source and share the
// Mercator projection; no tiles are fetched.
namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        static readonly MercatorProjection projection = new MercatorProjection();

        public MercatorProjection Projection { get { return projection; } }
    }

    public class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();
        GoogleHybridMapProvider() { }
    }

    public class GoogleTerrainMapProvider : GMapProvider
    {
        public static readonly GoogleTerrainMapProvider Instance = new GoogleTerrainMapProvider();
        GoogleTerrainMapProvider() { }
    }

    public class OpenStreetMapProvider : GMapProvider
    {
        public static readonly OpenStreetMapProvider Instance = new OpenStreetMapProvider();
        OpenStreetMapProvider() { }
    }

    public class EmptyProvider : GMapProvider
    {
        public static readonly EmptyProvider Instance = new EmptyProvider();
        EmptyProvider() { }
    }

    public class FileSystemMapProvider : GMapProvider
    {
    }
}
