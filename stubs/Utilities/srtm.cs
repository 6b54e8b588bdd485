// Stand-in for the support library's terrain reader: SRTM .hgt tiles (1 or 3 arc-second,
// big-endian int16, named like N46E007.hgt) from the folder in setting "srtmdir" (default
// <user data folder>/srtm). Offline; loaded tiles are cached in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    public static class srtm
    {
        public class altresponce
        {
            /// <summary>No tile, or a void sample, at that place. Its alt is 0.</summary>
            public static readonly altresponce Invalid = new altresponce();
            /// <summary>Marker for sea; this reader has no source for it and never returns it.</summary>
            public static readonly altresponce Ocean = new altresponce();

            /// <summary>Height above mean sea level in metres.</summary>
            public double alt;
        }

        class Tile
        {
            public short[] Data;
            public int Size;
        }

        const short Void = -32768;
        const int MaxTiles = 16;
        static readonly TimeSpan missingRetry = TimeSpan.FromSeconds(30);
        static readonly Dictionary<string, Tile> tiles = new Dictionary<string, Tile>();
        static readonly Dictionary<string, DateTime> missing = new Dictionary<string, DateTime>();
        static readonly LinkedList<string> recent = new LinkedList<string>();

        static string GetDirectory()
        {
            string dir = Settings.Instance["srtmdir"];
            return string.IsNullOrEmpty(dir) ? Path.Combine(Settings.GetUserDataDirectory(), "srtm") : dir;
        }

        /// <summary>Terrain height at lat/lng, bilinear between the four nearest samples. zoom is not used.</summary>
        public static altresponce getAltitude(double lat, double lng, double zoom = 16)
        {
            if (double.IsNaN(lat) || double.IsNaN(lng) || lat < -90 || lat >= 90 || lng < -180 || lng > 180)
                return altresponce.Invalid;
            int latBase = (int)Math.Floor(lat), lngBase = (int)Math.Floor(lng);
            if (lngBase == 180)
                lngBase = 179;
            string name = string.Format("{0}{1:00}{2}{3:000}.hgt",
                latBase >= 0 ? "N" : "S", Math.Abs(latBase), lngBase >= 0 ? "E" : "W", Math.Abs(lngBase));
            Tile tile = GetTile(Path.Combine(GetDirectory(), name));
            if (tile == null)
                return altresponce.Invalid;

            int last = tile.Size - 1;
            double row = (latBase + 1 - lat) * last, col = (lng - lngBase) * last;
            int r0 = Math.Min((int)row, last - 1), c0 = Math.Min((int)col, last - 1);
            double fr = row - r0, fc = col - c0;
            short a = tile.Data[r0 * tile.Size + c0], b = tile.Data[r0 * tile.Size + c0 + 1];
            short c = tile.Data[(r0 + 1) * tile.Size + c0], d = tile.Data[(r0 + 1) * tile.Size + c0 + 1];
            if (a == Void || b == Void || c == Void || d == Void)
                return altresponce.Invalid;
            double top = a + (b - a) * fc, bottom = c + (d - c) * fc;
            return new altresponce { alt = top + (bottom - top) * fr };
        }

        /// <summary>Drops the cached tiles.</summary>
        public static void StopRunner()
        {
            lock (tiles)
            {
                tiles.Clear();
                missing.Clear();
                recent.Clear();
            }
        }

        static Tile GetTile(string path)
        {
            lock (tiles)
            {
                Tile tile;
                if (tiles.TryGetValue(path, out tile))
                {
                    recent.Remove(path);
                    recent.AddFirst(path);
                    return tile;
                }
                DateTime since;
                if (missing.TryGetValue(path, out since) && DateTime.UtcNow - since < missingRetry)
                    return null;

                tile = Read(path);
                if (tile == null)
                {
                    missing[path] = DateTime.UtcNow;
                    return null;
                }
                missing.Remove(path);
                tiles[path] = tile;
                recent.AddFirst(path);
                if (recent.Count > MaxTiles)
                {
                    tiles.Remove(recent.Last.Value);
                    recent.RemoveLast();
                }
                return tile;
            }
        }

        static Tile Read(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                byte[] bytes = File.ReadAllBytes(path);
                int size = (int)Math.Round(Math.Sqrt(bytes.Length / 2));
                if (size < 2 || size * size * 2 != bytes.Length)
                    return null;
                short[] data = new short[size * size];
                for (int i = 0; i < data.Length; i++)
                    data[i] = (short)((bytes[2 * i] << 8) | bytes[2 * i + 1]);
                return new Tile { Data = data, Size = size };
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
