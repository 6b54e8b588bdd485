namespace CSVLogger
{
    using System;
    using System.Text;
    using System.IO;

    public class CsvLogger
    {
        FileStream LogSessionStream;

        /// <summary>
        /// Constructor for CSV Logger Class
        /// </summary>
        public CsvLogger()
        {
            LogSessionStream = null;
        }

        /// <summary>
        /// Opens a CSV File that will be Written From the Log Messages displayed
        /// </summary>
        /// <param name="filePath">This method takes a file path as the first argument</param>
        /// <returns>returns true if the operation is successful</returns>
        public bool OpenLogSession(string filePath)
        {
            try
            {
                LogSessionStream = File.Create(filePath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Close The CSV File and Ends The Log Session
        /// </summary>
        /// <returns>true if the session was closed/stream disposed successfully</returns>
        public bool CloseLogSession()
        {
            if (LogSessionStream != null)
            {
                LogSessionStream.Close();
                LogSessionStream = null;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes a row to the CSV file (uses the info in the passed message to do so)
        /// </summary>
        /// <param name="message">The vehicle message used to populate the CSV row</param>
        /// <returns>true if the operation was success</returns>
        public bool WriteLogMessage(LogMessage message)
        {
            if (LogSessionStream == null)
                throw new ArgumentNullException("Log session is null");

            // Write Header
            if (LogSessionStream.Length == 0)
            {
                string header = message.GetHeader();
                AddTextToStream(header);
            }

            // Write the message data
            string msg = message.GetRecord();
            AddTextToStream(msg);

            return true;
        }

        /// <summary>
        /// Adds a line of text to a stream
        /// </summary>
        /// <param name="value"></param>
        private void AddTextToStream(string value)
        {
            // Convert To UTF8-Encoded byte[]
            byte[] encodedText = new UTF8Encoding(true).GetBytes(value + "\r\n");
            
            if (LogSessionStream != null)
            {
                LogSessionStream.Write(encodedText, 0, encodedText.Length);
            }
        }
    }
}
