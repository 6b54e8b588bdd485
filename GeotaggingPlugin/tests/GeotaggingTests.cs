using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GeotaggingPlugin.Tests
{
    [TestClass]
    public class GeotaggingTests
    {
        private string dir;

        [TestInitialize]
        public void Initialize()
        {
            dir = Path.Combine(Path.GetTempPath(), "geotag_test_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(dir, true);
        }

        static void WriteMessage(BinaryWriter w, char type, byte[] payload)
        {
            w.Write((ushort)payload.Length);
            w.Write((byte)type);
            w.Write(payload);
        }

        /// <summary>A log with one camera_capture record per result: n-th at 46.5+n/4, 7.25+n/8, 500+n m.</summary>
        string WriteLog(params byte[] results)
        {
            string path = Path.Combine(dir, "flight.ulg");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { (byte)'U', (byte)'L', (byte)'o', (byte)'g', 0x01, 0x12, 0x35, 1 });
                w.Write((ulong)1000);
                WriteMessage(w, 'A', new byte[] { 0, 3, 0 }.Concat(Encoding.ASCII.GetBytes("camera_capture")).ToArray());
                for (int i = 0; i < results.Length; i++)
                {
                    var m = new MemoryStream();
                    var c = new BinaryWriter(m);
                    c.Write((ushort)3); c.Write((ulong)(5000000 + i)); c.Write((ulong)0);
                    c.Write(46.5 + i / 4.0); c.Write(7.25 + i / 8.0); c.Write((uint)i); c.Write(500f + i); c.Write(100f);
                    c.Write(new byte[16]); c.Write(results[i]); c.Write(new byte[3]);
                    WriteMessage(w, 'D', m.ToArray());
                }
            }
            return path;
        }

        void WritePhotos(params string[] names)
        {
            foreach (string name in names)
                using (var b = new Bitmap(16, 12))
                    b.Save(Path.Combine(dir, name), ImageFormat.Jpeg);
        }

        [TestMethod]
        public void WritesEachPhotosPosition()
        {
            string log = WriteLog(1, 0, 1, 1);
            WritePhotos("IMG_3.jpg", "IMG_1.jpg", "img_2.JPG");

            var pairs = GeotaggingUI.Pair(GeotaggingUI.ReadPhotos(dir), GeotaggingUI.ReadCaptures(log));
            GeotaggingUI.WriteTags(pairs);

            // The failed capture (result 0) is skipped; photos go by file name.
            CollectionAssert.AreEqual(new[] { "46.5000000,7.2500000,500.0", "47.0000000,7.5000000,502.0", "47.2500000,7.6250000,503.0" },
                new[] { "IMG_1.jpg", "img_2.JPG", "IMG_3.jpg" }.Select(name =>
                {
                    using (var file = TagLib.File.Create(Path.Combine(dir, name)))
                    {
                        var tag = (TagLib.Image.CombinedImageTag)file.Tag;
                        return string.Format(CultureInfo.InvariantCulture, "{0:F7},{1:F7},{2:F1}", tag.Latitude, tag.Longitude, tag.Altitude);
                    }
                }).ToArray());
        }

        [TestMethod]
        public void PairsOnlyAsManyAsTheShorterList()
        {
            string log = WriteLog(1, 1, 1);
            WritePhotos("a.jpg", "b.jpg", "c.jpg", "d.jpg");
            var pairs = GeotaggingUI.Pair(GeotaggingUI.ReadPhotos(dir), GeotaggingUI.ReadCaptures(log));
            CollectionAssert.AreEqual(new[] { "a.jpg", "b.jpg", "c.jpg" }, pairs.Select(p => Path.GetFileName(p.Key)).ToArray());

            File.Delete(Path.Combine(dir, "c.jpg"));
            File.Delete(Path.Combine(dir, "d.jpg"));
            pairs = GeotaggingUI.Pair(GeotaggingUI.ReadPhotos(dir), GeotaggingUI.ReadCaptures(log));
            CollectionAssert.AreEqual(new[] { 0u, 1u }, pairs.Select(p => p.Value.seq).ToArray());
        }
    }
}
