/*
 * Downloads the list of logs and single logs from a vehicle over a MAVConnection, and sends
 * log-erase and stream-end messages. Each public call stores its callback, records the
 * transaction, subscribes HandlePacketReceived to the connection and sends the first request.
 * After that, incoming LOG_ENTRY and LOG_DATA packets and the one-shot ack timer drive the work.
 * Each LOG_DATA payload is written to the file at its offset and marked in chunk_table. When a
 * short or final packet arrives or the timer expires, ProcessMissedChunks rescans the table and
 * either re-requests the first gap or finishes. FinishTransaction is the single exit: it
 * unsubscribes, stops the timer, closes or deletes the file and calls the stored callback.
 */
using MavLinkNet;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;

namespace torsaFen.Mavlink
{
    /// <summary>
    /// Holds the state for one transaction at a time; starting a new list read or download
    /// overwrites the fields of the previous one.
    /// </summary>
    public class LogDownloadController
    {
        // Transaction we are currently performing.
        private enum TransactionType
        {
            TransactionNone,
            TransactionLogRequestList,
            TransactionLogRead,
            /// <summary>
            /// Entered by ProcessMissedChunks and kept until FinishTransaction, so a download that
            /// reaches the end-of-data check finishes through this state rather than
            /// TransactionLogRead.
            /// </summary>
            TransactionLogReadMissingChunks,
        };

        private enum AckType
        {
            // No transaction in progress
            AckNone,
            // Requesting Log list
            AckLogEntry,
            // Requesting Log read
            AckLogRead,
        };
        /// <summary>
        /// Set only by StartAckTimeout; the entry and data handlers drop packets that do not match
        /// it.
        /// </summary>
        private AckType expectedAck;

        /// <summary>
        /// Bytes per LOG_DATA payload; a chunk number is the offset divided by this, so offset 450
        /// is chunk 5.
        /// </summary>
        private const int MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN = 90;

        /// <summary>
        /// Message ids that HandlePacketReceived routes on; every other message is ignored.
        /// </summary>
        private const int LOG_ENTRY_MESSAGE_ID = 118;
        private const int LOG_DATA_MESSAGE_ID = 120;

        // Timeout in milliseconds
        private const int retryTimeoutMilliseconds = 350;

        /// <summary>
        /// Data requests wait longer than list requests (350 ms) before a retry.
        /// </summary>
        private const int ackTimeoutMilliseconds = 400;

        /// <summary>
        /// A timeout retries while retryCount is at most 10, so 11 retries are sent and the 12th
        /// timeout fails the transaction.
        /// </summary>
        private const int maxRetryCount = 10;

        /// <summary>
        /// Keyed by log id, so a repeated entry replaces the earlier one instead of being counted
        /// twice.
        /// </summary>
        private Dictionary<ushort, UasLogEntry> logList;

        /// <summary>
        /// Keys are chunk numbers as strings; a key is present once that chunk has been written to
        /// the file.
        /// </summary>
        private Hashtable chunk_table;
        /// <summary>
        /// Output file, open from DownloadLogFromVehicle until FinishTransaction closes it.
        /// </summary>
        private System.IO.FileStream ms;
        private UInt32 totalBytesDownloaded;
        private UInt32 offset;
        /// <summary>
        /// Held as 64 bits because the first request adds uint.MaxValue to offset 0, which would
        /// overflow 32 bits.
        /// </summary>
        private UInt64 offset_request_end;
        /// <summary>
        /// Sets how many chunks ProcessMissedChunks checks; the default 0 is replaced by the size
        /// given by the final short packet.
        /// </summary>
        private UInt32 logSize;
        private bool logEndReceived;
        private ushort logID;
        /// <summary>
        /// Range of ids that HandleLogEntry accepts, narrowed as entries arrive and reused for
        /// retries.
        /// </summary>
        private ushort startIndex;
        private ushort endIndex;
        private Action<bool, Dictionary<ushort, UasLogEntry>> onLogRequestCallback;
        private Action<bool> onLogReadCallback;

        public EventHandler<string> OnMessagePosted;
        public EventHandler<UInt32> OnProgressReport;

        /// <summary>
        /// AutoReset is false, so each Start gives a single Elapsed, which System.Timers raises on
        /// a thread-pool thread.
        /// </summary>
        private Timer ackTimeoutTimer;
        private MAVConnection connection;
        private readonly object syncRoot = new object();

        private void PostToMessages(string message)
        {
            if (OnMessagePosted != null) OnMessagePosted.Invoke(this, message);
        }

        private int retryCount = 0;

        /// <summary>
        /// Nothing is subscribed to the connection here; each transaction subscribes when it
        /// starts.
        /// </summary>
        public LogDownloadController(MAVConnection connection)
        {
            this.connection = connection;

            ackTimeoutTimer = new Timer { Enabled = false };
            ackTimeoutTimer.Elapsed += (s, e) => { lock (syncRoot) AckTimeout(s, e); };
            ackTimeoutTimer.AutoReset = false;
        }

        /// <summary>
        /// Kick off log list retreival from vehicle..
        /// Result of retreival will be provided asynchronously through onLogRequestCallback
        /// </summary>
        public void ReadLogListFromVehicle(Action<bool, Dictionary<ushort, UasLogEntry>> onLogRequestCallback,
                                           UInt16 startIndex = 0, UInt16 endIndex = UInt16.MaxValue)
        {
            // A fresh dictionary per call, so the callback never sees entries from an earlier list
            // read.
            logList = new Dictionary<ushort, UasLogEntry>();

            this.onLogRequestCallback = onLogRequestCallback;

            SetTransactionInProgress(TransactionType.TransactionLogRequestList);

            ConnectToMavlink();

            // For now we ignore the vehicle reported error, but still get log list
            retryCount = 0;
            RequestLogList(startIndex, endIndex);
        }

        /// <summary>
        /// Kick off log download from vehicle..
        /// Result of download will be provided asynchronously through onLogReadCallback
        /// </summary>
        public void DownloadLogFromVehicle(Action<bool> onLogReadCallback, UInt16 logID, string fullPath, uint logSize = 0)
        {
            //logID -  Log id (from LOG_ENTRY reply)
            //fullPath - Logs/2023-06-16 07-59-21.BIN
            this.logID = logID;
            this.logSize = logSize;
            logEndReceived = false;

            chunk_table = new Hashtable();

            totalBytesDownloaded = 0;

            this.onLogReadCallback = onLogReadCallback;

            if (ms != null)
            {
                ms.Dispose();
                ms = null;
            }
            // FileMode.Create truncates any existing file at fullPath; an earlier file still open
            // is disposed first.
            ms = new System.IO.FileStream(fullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            SetTransactionInProgress(TransactionType.TransactionLogRead);

            ConnectToMavlink();

            // Asks for everything from offset 0; the stream ends with a packet shorter than 90
            // bytes, which triggers the gap scan.
            RequestLogChunk(0, uint.MaxValue);
        }

        //erase all the logs on the vehicle
        public void EraseAll()
        {

            // Sent without an ack timeout or subscription, so no reply is awaited or reported.
            if (connection != null)
            {

                MavLinkNet.UasLogErase sendMessage = new MavLinkNet.UasLogErase();
                // Target ids come from MainView.MavConnection, while the message goes out through
                // this controller's connection.
                sendMessage.TargetSystem = MainView.MavConnection.SystemId;
                sendMessage.TargetComponent = MainView.MavConnection.ComponentId;

                connection.SendMessage(sendMessage);

            }

        }

        /// <summary>
        /// Generate mavlink message requesting log list from vehicle.
        /// </summary>
        private void RequestLogList(UInt16 startIndex, UInt16 endIndex)
        {
            // Stored so HandleLogEntry filters replies against this range and AckTimeout resends
            // the same range.
            this.startIndex = startIndex;
            this.endIndex = endIndex;

            if (connection != null)
            {

                MavLinkNet.UasLogRequestList sendMessage = new MavLinkNet.UasLogRequestList();
                sendMessage.TargetSystem = MainView.MavConnection.SystemId;
                sendMessage.TargetComponent = MainView.MavConnection.ComponentId;
                sendMessage.Start = startIndex;
                sendMessage.End = endIndex;

                connection.SendMessage(sendMessage);

                // Arms the 350 ms retry timer; each accepted entry or retry re-arms it through the
                // next request.
                StartAckTimeout(AckType.AckLogEntry);
            }
        }

        /// <summary>
        /// Generate mavlink message requesting log chunk from vehicle.
        /// </summary>
        private void RequestLogChunk(UInt32 offset, UInt32 count)
        {

            this.offset = offset;

            // For example, offset 900 and count 270 give an end of 1170, which HandleLogData
            // compares against.
            offset_request_end = (UInt64)offset + count;

            if (connection != null)
            {
                MavLinkNet.UasLogRequestData sendMessage = new MavLinkNet.UasLogRequestData();
                sendMessage.TargetSystem = MainView.MavConnection.SystemId;
                sendMessage.TargetComponent = MainView.MavConnection.ComponentId;
                sendMessage.Id = logID;
                sendMessage.Ofs = this.offset;
                sendMessage.Count = (uint)count;

                connection.SendMessage(sendMessage);

                StartAckTimeout(AckType.AckLogRead);
            }
            else
            {
                // With no connection the download fails at once, which closes and deletes the
                // file.
                FinishTransaction(false);
            }
        }

        /// Stop streaming log
        private void StopLogStreaming()
        {
            // Tells the vehicle to stop sending data, then unsubscribes and stops the timer so
            // late packets and timeouts have no effect.
            Debug.WriteLine($"Log streaming stoped {logID}");
            if (connection != null)
            {
                MavLinkNet.UasLogRequestEnd sendMessage = new MavLinkNet.UasLogRequestEnd();
                sendMessage.TargetSystem = MainView.MavConnection.SystemId;
                sendMessage.TargetComponent = MainView.MavConnection.ComponentId;

                connection.SendMessage(sendMessage);
            }

            DisconnectFromMavlink();
            ackTimeoutTimer.Stop();

        }

        /// Connect to Mavlink so we can receive messages
        private void ConnectToMavlink()
        {
            if (connection != null) connection.OnPacketReceived += HandlePacketReceived;
        }

        /// Disconnect to Mavlink so we no longer receive messages
        private void DisconnectFromMavlink()
        {
            if (connection != null) connection.OnPacketReceived -= HandlePacketReceived;
        }

        /// <summary>
        /// Handle all receive messges from Mavlink
        /// </summary>
        private void HandlePacketReceived(object sender, MavLinkPacketBase packet)
        {
            UasMessage message = packet.Message;
            // Dispatches by message id; the handlers also check the message type before casting.
            switch (message.MessageId)
            {
                case LOG_ENTRY_MESSAGE_ID:
                    lock (syncRoot) HandleLogEntry(message);
                    break;
                case LOG_DATA_MESSAGE_ID:
                    lock (syncRoot) HandleLogData(message);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handle a received LogEntry message from the vehicle.
        /// </summary>
        private void HandleLogEntry(UasMessage m)
        {
            if (m is UasLogEntry)
            {
                // Process this LogEntry message if we are expecting entries, otherwise skip
                UasLogEntry entryMessage = m as UasLogEntry;

                // Entries that arrive while no list request is outstanding are dropped.
                if (expectedAck != AckType.AckLogEntry) { return; };


                if (entryMessage.Id < startIndex || entryMessage.Id > endIndex)
                { // Out of range of our request

                    // There are cases where we get a old log entry from a previous query. So far we know:
                    // * When you cancel here and immediately re-try during the tail end of LOG_REQUEST_LIST transmission, you may
                    //   see entries from the previous transaction.
                    return;
                }

                // If the list is empty, number of logs shall be zero and id shall be zero.
                if (entryMessage.NumLogs == 0 && entryMessage.LastLogNum == 0)
                {
                    FinishTransaction(true);
                    return;
                }


                logList[entryMessage.Id] = entryMessage;

                // If there are log entries missing between startIndex and entryMessage.Id, then we need to request those.
                startIndex = Convert.ToUInt16(Math.Min(logList.Keys.Min() + 1, entryMessage.Id));

                // The range of requested log entries may have changed since the request was sent.
                // The last log number is guaranteed to be the last log number as of when the qrequest was received.
                endIndex = entryMessage.LastLogNum;

                // Finishes once as many distinct ids are held as the vehicle reports logs.
                if (logList.Count >= entryMessage.NumLogs)
                {
                    FinishTransaction(true);
                    return;
                }
                else
                {
                    // We still need entries between startIndex and endIndex.
                    retryCount = 0;
                    // Every accepted entry that does not complete the list sends a new request for
                    // the remaining range and resets the retry count.
                    RequestLogList(startIndex, endIndex);
                }
            }
        }

        /// <summary>
        /// Handle a received LogData message from the vehicle.
        /// Stash log fragment and request next one if it appears like we didn't get all the data..
        /// </summary>
        private void HandleLogData(UasMessage m)
        {
            if (m is UasLogData)
            {
                // Process this LogData message if we are expecting data, otherwise skip
                UasLogData dataMessage = m as UasLogData;

                // Data for another log id, such as a late packet from an earlier download, is
                // ignored.
                if (dataMessage.Id != logID)
                {
                    Debug.WriteLine("Log download wrong id");
                    return;
                }

                if (expectedAck != AckType.AckLogRead)
                {
                    Debug.WriteLine("Log download wrong ack");
                    return;
                }

                var chunk_num = (dataMessage.Ofs / MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN);

                // Check if that chunk exists..
                if (!chunk_table.ContainsKey(chunk_num.ToString()))
                {
                    //store...
                    chunk_table[chunk_num.ToString()] = 1;

                    // Go to end of file to write
                    if (ms.Position != dataMessage.Ofs)
                        ms.Seek(dataMessage.Ofs, System.IO.SeekOrigin.Begin); // We should always be at the end

                    ms.Write(dataMessage.Data, 0, (int)dataMessage.Count);

                    totalBytesDownloaded += dataMessage.Count;

                    if (OnProgressReport != null) OnProgressReport.Invoke(this, totalBytesDownloaded);
                }


                // Any data packet, even a duplicate, resets the retry count and re-arms the 400 ms
                // timer, so a timeout fires only after that long without data.
                offset = dataMessage.Ofs + dataMessage.Count;
                retryCount = 0;
                StartAckTimeout(AckType.AckLogRead);

                // A packet shorter than a full payload marks the end of the log; an unknown size
                // is taken from it.
                if (dataMessage.Count < MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN)
                {
                    logEndReceived = true;
                    if (logSize == 0) logSize = offset;
                }

                //This is how we know the download is complete. When the last data was less than MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN
                //or the requested range has been received.
                if (dataMessage.Count < MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN || dataMessage.Count == 0 || dataMessage.Ofs + dataMessage.Count >= offset_request_end)
                {
                    // Rescans for gaps; this either sends a new request or finishes the download.
                    ProcessMissedChunks();
                }
            }
        }

        private void StartAckTimeout(AckType ack)
        {
            switch (ack)
            { // Ack type specific setup

                case AckType.AckLogEntry:
                    ackTimeoutTimer.Interval = retryTimeoutMilliseconds;
                    break;
                case AckType.AckNone:
                case AckType.AckLogRead:
                    ackTimeoutTimer.Interval = ackTimeoutMilliseconds;
                    break;

            }

            // Recording the ack before starting the timer lets the handlers accept the reply that
            // this request triggers.
            expectedAck = ack;
            ackTimeoutTimer.Start();
        }


        /// <summary>
        /// Runs on the timer thread; a list timeout resends the stored range, and a data timeout
        /// rescans for gaps.
        /// </summary>
        private void AckTimeout(object sender, ElapsedEventArgs e)
        {
            if (expectedAck == AckType.AckNone) return;

            // Try again
            switch (expectedAck)
            {
                case AckType.AckNone:
                    PostToMessages("Internal error occurred during Mission Item communication: ackTimeOut: expectedAck == AckNone");
                    break;
                case AckType.AckLogEntry:

                    if (retryCount > maxRetryCount)
                    {
                        PostToMessages("Log list request failed, maximum retries exceeded.");
                        FinishTransaction(false);
                    }
                    else
                    {
                        retryCount++;
                        RequestLogList(startIndex, endIndex);
                    }
                    break;

                case AckType.AckLogRead:
                    if (retryCount > maxRetryCount)
                    {
                        PostToMessages("Log data read failed, maximum retries exceeded.");

                        FinishTransaction(false);
                    }
                    else
                    {
                        retryCount++;
                        // Instead of repeating the last request, the scan restarts from the first
                        // chunk still missing.
                        ProcessMissedChunks();
                    }
                    break;
            }

        }


        /// <summary>
        /// Set the transaction in progress
        /// </summary>
        private void SetTransactionInProgress(TransactionType value)
        {
            if (transactionInProgress != value) transactionInProgress = value;
        }

        private TransactionType transactionInProgress = TransactionType.TransactionNone;

        /// <summary>
        /// Finish current transaction
        /// </summary>
        public void FinishTransaction(bool success)
        {
            Debug.WriteLine($"Log download finished {success}");
            var transaction = transactionInProgress;
            SetTransactionInProgress(TransactionType.TransactionNone);
            expectedAck = AckType.AckNone;

            switch (transaction)
            {

                case TransactionType.TransactionNone:
                    StopLogStreaming();
                    DisconnectFromMavlink();
                    if (ms != null)
                    {
                        ms.Dispose();
                        ms = null;
                    }

                    break;
                // The callback gets whatever entries were collected, even on failure.
                case TransactionType.TransactionLogRequestList:
                    DisconnectFromMavlink();
                    ackTimeoutTimer.Stop();
                    if (onLogRequestCallback != null) onLogRequestCallback(success, logList);
                    break;

                // Reached when a download fails before any gap scan, such as with no connection.
                case TransactionType.TransactionLogRead:
                    var ms_filename = ms.Name;

                    ms.Close();
                    StopLogStreaming();

                    try
                    {
                        if (!success)
                        {// Download failed...
                            // A failed download removes the partial file; errors from the delete
                            // are ignored.
                            File.Delete(ms_filename);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (onLogReadCallback != null) onLogReadCallback(success);
                    break;

                // Normal end of a download, reached after ProcessMissedChunks has run at least
                // once.
                case TransactionType.TransactionLogReadMissingChunks:
                    var ms_filename2 = ms.Name;

                    StopLogStreaming();
                    ms.Close();
                    try
                    {//just in some cases when file was not ready to be written we can fail to close it source current process can not access file because it is being used by another process
                        if (!success)
                        {// Download failed...
                            File.Delete(ms_filename2);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (onLogReadCallback != null) onLogReadCallback(success);
                    break;
            }
        }





        /// <summary>
        /// Process any missed chunks of log in the chunck_table and request them. Return the number of missing chunks. 0 meens we are probably done
        /// </summary>
        private int ProcessMissedChunks()
        {
            // Switches the state so that the eventual FinishTransaction takes the missing-chunks
            // branch.
            SetTransactionInProgress(TransactionType.TransactionLogReadMissingChunks);

            if (logSize == 0 && !logEndReceived)
            {
                // End of the log not seen yet: ask for everything from the first chunk not received.
                int first = 0;
                while (chunk_table.ContainsKey(first.ToString())) first++;
                RequestLogChunk((UInt32)(first * MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN), uint.MaxValue);
                return 1;
            }

            int missingChunks = 0;
            int start_add = -1;
            int caughts = 0;

            // Checks logSize / 90 + 1 chunks; for logSize 1000 that is 12 chunks, 0 to 11, and the
            // last covers bytes 990 to 999.
            for (int i = 0; i < (logSize / MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN + 1); i++)
            {
                if (!chunk_table.ContainsKey(i.ToString()))
                {
                    missingChunks++;
                    // Byte offset of the first missing chunk; the request starts there.
                    if (start_add < 0) start_add = i * MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN;
                    caughts = 0;
                }
                else
                {
                    // Counts the chunks present in a row since the last gap; after more than 10 of
                    // them following a gap, the scan stops early.
                    caughts++;
                    //if fails to get all chunks this call due too big response or no response we just have too much retry and need to be ended canceled
                    if (caughts > maxRetryCount && missingChunks > 0)
                    {
                        break; //we delete the file at the end and stop trying becouse of timeout AckTimeout
                    }
                }

                if (missingChunks >= 10000000)
                {
                    break;
                }
            }

            Debug.WriteLine($"Log download missing {missingChunks} chunks at offset {start_add} {start_add / MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN}");

            if (missingChunks > 0)
            {
                //request chunks that we are missing
                RequestLogChunk((UInt32)start_add, (UInt32)(missingChunks * MAVLINK_MSG_LOG_DATA_FIELD_DATA_LEN));
            }
            else
                FinishTransaction(true);

            return missingChunks;
        }

    }
}
