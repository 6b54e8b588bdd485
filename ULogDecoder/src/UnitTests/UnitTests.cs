/*
 * Tests the decoder by writing small ULog files to the temp folder byte by byte, running FileOpen
 * on them and checking the structures it passes to StoreData. DummyTestClass overrides StoreData
 * to collect each decoded object in a list, so assertions read results in file order. Each test
 * file starts with a 16-byte header (seven magic bytes, a version byte and an 8-byte timestamp),
 * followed by messages built with WriteMessage and Subscription.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ULogDecoder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnitTests
{
    public class DummyTestClass : ULog
    {
        public List<object> Stored = new List<object>();

        public DummyTestClass()
        {

        }
        /// <summary>
        /// Called once per data message. The object is null when the message id matches no
        /// subscribed topic, and it is stored anyway.
        /// </summary>
        public override void StoreData(object data)
        {
            Stored.Add(data);
        }
    }


    [TestClass]
    public class ULogDecoderTests
    {
        private DummyTestClass dt;
        const string _fileName = "testLog.ulg";

        [TestInitialize]
        public void Initialize()
        {
            // Runs before each test, so Stored starts empty every time.
            dt = new DummyTestClass();
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void OpenLog_Fail1()
        {
            dt.FileOpen("");
        }

        [TestMethod]
        [ExpectedException(typeof(FileLoadException))]
        public void OpenLog_Fail2()
        {
            dt.FileOpen("<File not exists>");
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void OpenLog_Fail3()
        {
            dt.FileOpen(null);
        }

        /// <summary>
        /// The size field counts only the payload, not the 3-byte header, which matches FileOpen
        /// reading msg_size bytes after the header.
        /// </summary>
        static void WriteMessage(BinaryWriter w, char type, byte[] payload)
        {
            w.Write((ushort)payload.Length);
            w.Write((byte)type);
            w.Write(payload);
        }

        /// <summary>
        /// The topic name has no terminator. FileOpen takes msg_size - 3 chars as the name, so the
        /// name must equal the decoder's topic string exactly.
        /// </summary>
        static byte[] Subscription(ushort msgId, string topic)
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            w.Write((byte)0); w.Write(msgId); w.Write(Encoding.ASCII.GetBytes(topic));
            return m.ToArray();
        }

        [TestMethod]
        public void OpenLog_DecodesTopics()
        {
            string path = Path.Combine(Path.GetTempPath(), "decoder_test.ulg");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { (byte)'U', (byte)'L', (byte)'o', (byte)'g', 0x01, 0x12, 0x35, 1 });
                w.Write((ulong)1000);
                WriteMessage(w, 'F', Encoding.ASCII.GetBytes("camera_capture:uint64_t timestamp;double lat;double lon;"));
                WriteMessage(w, 'A', Subscription(3, "camera_capture"));
                WriteMessage(w, 'A', Subscription(5, "vehicle_global_position"));
                // 0x0b gives a key length of 11, covering "char[3] ver". The decoder then reads 15
                // - 11 - 1 = 3 chars of value, "1.0".
                WriteMessage(w, 'I', Encoding.ASCII.GetBytes("\u000bchar[3] ver1.0"));
                var logged = new MemoryStream();
                var l = new BinaryWriter(logged);   // a logged message holding a byte of 0x80 or more
                // The degree sign is two bytes in UTF-8, so the payload is 1 + 8 + 6 = 15 and
                // FileOpen reads 15 - 9 = 6 chars. With the reader's one-byte-per-char encoding
                // that consumes exactly 6 bytes, and the next message stays aligned.
                l.Write((byte)'6'); l.Write((ulong)2000000); l.Write(Encoding.UTF8.GetBytes("12.5\u00b0"));
                WriteMessage(w, 'L', logged.ToArray());

                var capture = new MemoryStream();
                var c = new BinaryWriter(capture);
                // Message id 3 is followed by the 64-byte camera_capture layout: two timestamps,
                // lat, lon, seq, alt, ground_distance, a 16-byte q, result and 3 padding bytes.
                // The decoder reads 66 - 2 = 64 bytes.
                c.Write((ushort)3); c.Write((ulong)5000000); c.Write((ulong)1600000000000000);
                c.Write(46.5); c.Write(7.25); c.Write((uint)2); c.Write(512.5f); c.Write(100f);
                c.Write(new byte[16]); c.Write((byte)1); c.Write(new byte[3]);
                WriteMessage(w, 'D', capture.ToArray());

                var position = new MemoryStream();
                var p = new BinaryWriter(position);
                // Only 28 of the 72 bytes of vehicle_global_position are written. ByteToType pads
                // the rest with zeros, so lat, lon and alt decode and the later fields read as
                // zero.
                p.Write((ushort)5); p.Write((ulong)6000000); p.Write(46.75); p.Write(7.5); p.Write(600f);
                WriteMessage(w, 'D', position.ToArray());
            }

            // Runs FileOpen on a worker task and fails the test if it does not return within 10
            // seconds.
            Assert.IsTrue(System.Threading.Tasks.Task.Run(() => dt.FileOpen(path)).Wait(10000), "FileOpen did not return");
            File.Delete(path);

            Assert.AreEqual(2, dt.Stored.Count);
            var cap = (ULog_camera_capture)dt.Stored[0];
            Assert.AreEqual(46.5, cap.lat);
            Assert.AreEqual(7.25, cap.lon);
            Assert.AreEqual(512.5f, cap.alt);
            Assert.AreEqual(2u, cap.seq);
            var pos = (ULog_vehicle_global_position)dt.Stored[1];
            Assert.AreEqual(46.75, pos.lat);
            Assert.AreEqual(600f, pos.alt);
        }

        [TestMethod]
        public void OpenLog_BoolsTakeOneByte()
        {
            string path = Path.Combine(Path.GetTempPath(), "decoder_test_bool.ulg");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { (byte)'U', (byte)'L', (byte)'o', (byte)'g', 0x01, 0x12, 0x35, 1 });
                w.Write((ulong)1000);
                WriteMessage(w, 'A', Subscription(4, "safety"));
                var safety = new MemoryStream();
                var s = new BinaryWriter(safety);
                // The bytes 1, 0, 1, 0 land on the four one-byte bool fields in order. The 16
                // bytes after the id are zero-padded to the struct's 32 bytes.
                s.Write((ushort)4); s.Write((ulong)3000000); s.Write(new byte[] { 1, 0, 1, 0, 0, 0, 0, 0 });
                WriteMessage(w, 'D', safety.ToArray());
            }

            dt.FileOpen(path);
            File.Delete(path);
            var got = (ULog_safety)dt.Stored[0];
            Assert.IsTrue(got.safety_switch_available);
            Assert.IsFalse(got.safety_off);
            Assert.IsTrue(got.override_available);
        }

        [TestMethod]
        public void OpenLog_CutInAnUnusedMessage_Returns()
        {
            string path = Path.Combine(Path.GetTempPath(), "decoder_test_cut.ulg");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { (byte)'U', (byte)'L', (byte)'o', (byte)'g', 0x01, 0x12, 0x35, 1 });
                w.Write((ulong)1000);
                // The header claims 20 bytes, so the default branch moves Position from 19 to 39,
                // past the end of the 24-byte file, and the loop condition then ends the read.
                w.Write((ushort)20); w.Write((byte)'S'); w.Write(new byte[5]);   // a sync message of 20 bytes, cut after 5
            }

            Assert.IsTrue(System.Threading.Tasks.Task.Run(() => dt.FileOpen(path)).Wait(10000), "FileOpen did not return");
            File.Delete(path);
        }

        [TestMethod]
        public void OpenLog_Ok()
        {
            // The test passes without doing anything when testLog.ulg is absent from the working
            // directory.
            if (File.Exists(_fileName))
                dt.FileOpen(_fileName);
        }


    }
}
