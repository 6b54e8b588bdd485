/*
 * The program's log: one file per run in the settings' log folder, named after the start time.
 * Every line carries the time and the level; an exception follows its message. Counts per level
 * let the program drop the file of a run that logged no error (ClearLog). Logging never throws.
 */
using System;
using System.IO;

namespace DLogger
{
    public interface ILogger
    {
        void Info(string message);
        void Info(string message, Exception ex);
        void Warning(string message);
        void Warning(string message, Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);
        int GetInfoCount();
        int GetWarningCount();
        int GetErrorCount();
        void ClearLog();
    }

    public static class LogManager
    {
        private static readonly ILogger logger = new FileLogger();

        public static ILogger GetLogger() => logger;

        private class FileLogger : ILogger
        {
            private readonly object sync = new object();
            private readonly string fileName = "torsaFen_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
            private string filePath;
            private int infos, warnings, errors;

            public void Info(string message) => Write("INFO", message, null, ref infos);
            public void Info(string message, Exception ex) => Write("INFO", message, ex, ref infos);
            public void Warning(string message) => Write("WARNING", message, null, ref warnings);
            public void Warning(string message, Exception ex) => Write("WARNING", message, ex, ref warnings);
            public void Error(string message) => Write("ERROR", message, null, ref errors);
            public void Error(string message, Exception ex) => Write("ERROR", message, ex, ref errors);
            public int GetInfoCount() => infos;
            public int GetWarningCount() => warnings;
            public int GetErrorCount() => errors;

            /// <summary>Deletes this run's log file and starts the counts again.</summary>
            public void ClearLog()
            {
                lock (sync)
                {
                    try
                    {
                        if (filePath != null && File.Exists(filePath))
                            File.Delete(filePath);
                    }
                    catch { }
                    infos = warnings = errors = 0;
                }
            }

            private void Write(string level, string message, Exception ex, ref int counter)
            {
                lock (sync)
                {
                    counter++;
                    string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
                    if (ex != null)
                        line += Environment.NewLine + ex;
                    System.Diagnostics.Debug.WriteLine(line);
                    try
                    {
                        // The folder is read when the first line is written, not at start-up.
                        if (filePath == null)
                        {
                            string dir = Utilities.Settings.Instance.LogDir;
                            Directory.CreateDirectory(dir);
                            filePath = Path.Combine(dir, fileName);
                        }
                        File.AppendAllText(filePath, line + Environment.NewLine);
                    }
                    catch { }
                }
            }
        }
    }
}
