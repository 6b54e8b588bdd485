// Stand-in for the GMap.NET library: the global map settings (access mode and tile caches).
// This stand-in fetches and stores no tiles, so the caches hold nothing to clean.
namespace GMap.NET
{
    public enum AccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly
    }

    public enum MouseWheelZoomType
    {
        /// <summary>The point under the mouse stays where it is while the zoom changes.</summary>
        MousePositionWithoutCenter
    }

    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        GMaps()
        {
            Mode = AccessMode.ServerAndCache;
            PrimaryCache = new TileDiskCache();
            MemoryCache = new TileMemoryCache();
        }

        public AccessMode Mode { get; set; }
        public TileDiskCache PrimaryCache { get; private set; }
        public TileMemoryCache MemoryCache { get; private set; }
        public bool CacheOnIdleRead { get; set; }
        public bool BoostCacheEngine { get; set; }
    }

    public class TileDiskCache
    {
        /// <summary>Nothing is ever written to the tile cache, so there is nothing to delete.</summary>
        public void CleanCache()
        {
        }
    }

    public class TileMemoryCache
    {
        public void Clear()
        {
        }
    }
}
