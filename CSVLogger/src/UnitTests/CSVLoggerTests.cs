/*
 * MSTest cases for CsvLogger sessions and writes and for LogMessage header and record formatting.
 * Session tests expect a bad or missing path to give false rather than an exception. Write tests
 * create real files, read or check them, then delete them. Record tests rebuild the expected row
 * by reflecting over LogMessage properties in the same order GetRecord walks them.
 */
namespace UnitTests
{
    using System;

    using Microsoft.VisualStudio.TestTools.UnitTesting;

    using CSVLogger;
    using System.IO;
    using System.Reflection;

    [TestClass]
    public class CSVLoggerTests
    {
        [TestMethod]
        public void OpenLogSession_emptyPath()
        {
            CsvLogger logger = new CsvLogger();

            // File.Create throws on an empty path; OpenLogSession catches that and returns false.
            Assert.IsTrue(logger.OpenLogSession("") == false);
        }

        [TestMethod]
        public void OpenLogSession_nullPath()
        {
            CsvLogger logger = new CsvLogger();

            // A null path also makes File.Create throw, which is caught the same way.
            Assert.IsTrue(logger.OpenLogSession(null) == false);
        }

        [TestMethod]
        [TestCategory("WindowsPaths")]
        public void OpenLogSession_invalidPath1()
        {
            CsvLogger logger = new CsvLogger();

            // The trailing separator leaves no file name, so the result depends on Windows path
            // rules, hence the category.
            Assert.IsTrue(logger.OpenLogSession(@"X:\Blah\") == false);
        }

        [TestMethod]
        [TestCategory("WindowsPaths")]
        public void OpenLogSession_invalidPath2()
        {
            CsvLogger logger = new CsvLogger();

            // Counts on Windows rejecting '?' in a file name.
            Assert.IsTrue(logger.OpenLogSession(@"???") == false);
        }

        [TestMethod]
        public void CloseLogSession_Null_1()
        {
            CsvLogger logger = new CsvLogger();

            // A fresh logger has a null stream, so there is nothing to close.
            Assert.IsTrue(logger.CloseLogSession() == false);
        }


        [TestMethod]
        public void CloseLogSession_Null_2()
        {
            CsvLogger logger = new CsvLogger();
            // The failed open leaves the stream null, so the close that follows reports false.
            logger.OpenLogSession("");
            Assert.IsTrue(logger.CloseLogSession() == false);
        }

        //
        // Test LoggerMessages
        //

        [TestMethod]
        public void LoggerMessage_Constructor_1()
        {
            LogMessage message = new LogMessage();
            string header = message.GetHeader();
            string record = message.GetRecord();

            Assert.IsTrue(!String.IsNullOrEmpty(header));
            Assert.IsTrue(!String.IsNullOrEmpty(record));
        }

        [TestMethod]
        public void LoggerMessage_Constructor_2()
        {
            LogMessage message = new LogMessage();
            string record = message.GetRecord();
            // Cuts at the first ';' to drop the UTC time column, which differs for every instance.
            string onlyValues = record.Substring(record.IndexOf(';') + 1);
            PropertyInfo[] myPropertyInfo = typeof(LogMessage).GetProperties();
            string expected = "";
            // Unset floats read back through atof of "" as 0 and print as "0;", while unset
            // strings are empty and add only the ';'.
            foreach (PropertyInfo info in myPropertyInfo)
            {
                Type t = info.PropertyType;
                if (t == typeof(string))
                    expected += ";";
                else if (t == typeof(float))
                    expected += "0;";
            }

            Assert.IsTrue(onlyValues.Equals(expected));
        }

        [TestMethod]
        public void LoggerMessage_TextWithSeparatorOrLineBreak_StaysOneField()
        {
            string record = new LogMessage { VehicleFlightMode = "LOITER", VehicleMessage = "Low battery; land\nnow" }.GetRecord();
            // The message holds ';' and '\n', so csvField quotes it; "LOITER" holds neither and
            // stays bare.
            StringAssert.EndsWith(record, ";LOITER;\"Low battery; land\nnow\";");
        }

        [TestMethod]
        public void LogMessageFormatTest_1()
        {
            LogMessage message = new LogMessage();

            message.VehicleLattitude = 0.0123f;

            // The test expects the invariant-culture string round trip to give back the same
            // float.
            Assert.IsTrue(message.VehicleLattitude == 0.0123f);
        }

        [TestMethod]
        public void LogMessageFormatTest_2()
        {
            LogMessage message = new LogMessage() { VehicleLattitude = 0.0123f };

            Assert.IsTrue(message.VehicleLattitude == 0.0123f);
        }

        // StreamWrite Tests
        [TestMethod]
        public void StreamWriteTest_1()
        {
            var myCsvLog = new CsvLogger();
            LogMessage myMessage = new LogMessage();
            // Relative path, so the file lands in the working directory.
            myCsvLog.OpenLogSession("bla.csv");
            myCsvLog.WriteLogMessage(myMessage);
            Assert.IsTrue(File.Exists("bla.csv"));
            Assert.IsTrue(myCsvLog.CloseLogSession());
            if (File.Exists("bla.csv"))
                File.Delete("bla.csv");
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void StreamWriteTest_2()
        {
            var myCsvLog = new CsvLogger();
            LogMessage myMessage = new LogMessage();

            // No session was opened, so WriteLogMessage throws on the null stream.
            myCsvLog.WriteLogMessage(myMessage);
        }

        [TestMethod]
        public void StreamWriteTest_HeaderOnceThenRows()
        {
            // File.Create truncates any leftover file, so the first write sees length 0 and emits
            // the header.
            string path = Path.Combine(Path.GetTempPath(), "csvlogger_rows.csv");
            var myCsvLog = new CsvLogger();
            Assert.IsTrue(myCsvLog.OpenLogSession(path));
            myCsvLog.WriteLogMessage(new LogMessage() { VehicleLattitude = 46.5f, VehicleFlightMode = "Mission" });
            myCsvLog.WriteLogMessage(new LogMessage() { VehicleLattitude = 46.25f });
            Assert.IsTrue(myCsvLog.CloseLogSession());

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            // One header plus two rows: the second write sees a non-empty stream and skips the
            // header; each line ends in "\r\n".
            Assert.AreEqual(3, lines.Length);
            StringAssert.Contains(lines[0], "Lattitude;");
            // 46.5 and 46.25 are exact in binary, so the invariant strings match exactly.
            StringAssert.Contains(lines[1], "46.5;");
            StringAssert.Contains(lines[1], "Mission;");
            StringAssert.Contains(lines[2], "46.25;");
        }

        [TestMethod]
        public void StreamWriteTest_3()
        {
            var myCsvLog = new CsvLogger();
            // Passes as long as closing an unopened logger does not throw.
            myCsvLog.CloseLogSession();
        }
    }
}
