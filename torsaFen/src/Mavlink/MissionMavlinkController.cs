/*
 * Transfers a MAVLink plan (mission, fence or another MavMissionType) between this ground side and
 * a vehicle, in either direction. A download sends a request list, waits for the item count, asks
 * for items one at a time in ascending order and answers the last one with an OK ack. An upload
 * sends the count, answers each item request from the vehicle, and waits for a final ack. One
 * one-shot timer guards whichever reply is expected next. When it fires, AckTimeout resends the
 * last step or fails the transfer. Packet handling and timeouts both run under transactionLock,
 * and FinishTransaction unsubscribes, stops the timer and reports through the caller's callback.
 */
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using Utilities;

namespace torsaFen.Mavlink
{
  public class MissionMavlinkController
  {
    /// <summary>
    /// Names the reply the timeout timer is currently waiting for. AckNone means a timeout that
    /// fires is ignored.
    /// </summary>
    private enum AckType
    {
      AckNone,
      AckMissionCount,
      AckMissionItem,
      AckMissionRequest,
      AckMissionClearAll,
      AckGuidedItem
    }

    /// <summary>
    /// Records the kind of transfer underway, so FinishTransaction knows which callback to invoke.
    /// </summary>
    private enum TransactionType
    {
      TransactionNone,
      TransactionRead,
      TransactionWrite,
      TransactionRemoveAll
    }

    /// <summary>
    /// User-facing status text and progress percentages clamped to at most 100. Both are raised
    /// from the packet or timer thread while transactionLock is held, except where a public method
    /// posts directly.
    /// </summary>
    public EventHandler<string> OnMessagePosted;
    public EventHandler<int> OnProgressReport;

    private void PostToMessages(string message)
    {
      if(OnMessagePosted!=null)OnMessagePosted(this, message);
    }

    /// <summary>
    /// Set only by StartAckTimeout (and cleared to AckNone on some failures). Every handler
    /// compares incoming packets against it, so replies that arrive out of turn are dropped.
    /// </summary>
    private MissionMavlinkController.AckType expectedAck;
    private MavMissionType planType;
    /// <summary>
    /// Adaptive timeout used only while waiting for a downloaded item. It starts at 2000 and is
    /// recomputed after each item, kept within the Min/Max constants.
    /// </summary>
    private int retryTimeoutMilliseconds = 2000;
    private const int retryTimeoutMillisecondsMin = 300;
    private const int retryTimeoutMillisecondsMax = 2000;
    /// <summary>
    /// Timeouts with retries fail once retryCount exceeds this. Since the counter starts at 0, that
    /// allows 36 resends, and the 37th timeout fails.
    /// </summary>
    private const int maxRetryCount = 35;
    private const int ackTimeoutMilliseconds = 3500;
    /// <summary>
    /// Adaptive window during upload. A repeated request for an already sent item that arrives
    /// inside this window is not answered again.
    /// </summary>
    private double maxMissionItemSendInterval_mS = 50.0;
    private const double maxMissionItemSendIntervalMin_mS = 30.0;
    private const double maxMissionItemSendIntervalMax_mS = 3000.0;
    /// <summary>
    /// Indices still to download, built in ascending order and only ever shrunk, so element 0 is
    /// always the lowest missing item.
    /// </summary>
    private List<int> itemIndicesToRead;
    /// <summary>
    /// Indices not yet requested by the vehicle during upload, built 0..n-1 and only shrunk. A
    /// first element of 0 therefore means the vehicle has not requested anything yet.
    /// </summary>
    private List<int> itemIndicesToWrite;
    private Locationwp[] writeMissionItems;
    private Locationwp[] missionItems;
    private int missionItemCountToRead;
    private int retryCount;
    private int missionItemRequestRetryCount;
    /// <summary>
    /// Sequence of the most recent upload request, or -1 before any. ReportString uses it to name
    /// the offending waypoint.
    /// </summary>
    private int lastMissionRequest;
    private Timer ackTimeoutTimer;
    private readonly object transactionLock = new object();
    private MAVConnection connection;
    private Action<bool, Locationwp[]> onReadFinishCallback;
    private Action<bool, int> onWriteFinishCallback;
    private MissionMavlinkController.TransactionType transactionInProgress;
    private DateTime missionItemRequestLast;
    private DateTime missionItemTransferedLast;
    private DateTime missionItemUploadedLast;
    private DateTime missionUploadStart;
    private DateTime missionDownloadStart;

    /// <summary>
    /// The timer is created disabled and one-shot, so it only runs after StartAckTimeout. Packet
    /// subscription is deferred until a transaction starts.
    /// </summary>
    public MissionMavlinkController(MAVConnection connection)
    {
      this.missionItemTransferedLast = DateTime.MinValue;
      this.missionItemRequestLast = DateTime.MinValue;
      this.missionItemUploadedLast = DateTime.MinValue;
      this.missionUploadStart = DateTime.MinValue;
      this.missionDownloadStart = DateTime.MinValue;
      this.connection = connection;
      this.ackTimeoutTimer = new Timer();
      this.ackTimeoutTimer.Enabled = false;
      this.ackTimeoutTimer.Elapsed += AckTimeout;
      this.ackTimeoutTimer.AutoReset = false;
    }

    /// <summary>
    /// Subscribes to packets before sending the request list, so the count reply cannot arrive
    /// unhandled. The item timer is seeded here so the first item's duration is measured from the
    /// start of the download.
    /// </summary>
    public void LoadFromVehicle(MavMissionType planType, Action<bool, Locationwp[]> onReadFinishCallback)
    {
      this.planType = planType;
      this.retryCount = 0;
      this.onReadFinishCallback = onReadFinishCallback;
      this.missionItems = new Locationwp[0];
      SetTransactionInProgress(TransactionType.TransactionRead);
      ConnectToMavlink();
      missionItemTransferedLast = DateTime.Now;
      this.missionDownloadStart = DateTime.Now;
      RequestList();
    }

    /// <summary>
    /// With skipFirstItem the first list entry is dropped and every remaining item is renumbered.
    /// The list must then hold at least one item, or the array size would be negative.
    /// </summary>
    public void WriteMissionItems(MavMissionType planType, List<Locationwp> missionItems,Action<bool, int> onWriteFinishCallback, bool skipFirstItem = false)
    {
      this.planType = planType;
      this.onWriteFinishCallback = onWriteFinishCallback;
      int begin = skipFirstItem ? 1 : 0;

      this.writeMissionItems = new Locationwp[missionItems.Count() - begin];
      for (int i = begin; i < missionItems.Count(); i++)
      {
        Locationwp loc = missionItems[i];
        if (skipFirstItem)
        {
          // Shifts sequence numbers down by one to match the shortened array; an item numbered 3
          // becomes 2. The adjusted item is the one stored.
          loc.SetSequenceNumber((ushort)(loc.SequenceNumber() - 1));
        }
        this.writeMissionItems[i - begin] = loc;
      }
      this.missionUploadStart = DateTime.Now;
      PostToMessages(string.Format("Starting upload of {0} {1} items", writeMissionItems.Count(), planType));
      this.WriteMissionItemsWorker();
    }

    /// <summary>
    /// Paired with DisconnectFromMavlink in FinishTransaction, so the handler is attached only for
    /// the lifetime of one transfer.
    /// </summary>
    private void ConnectToMavlink()
    {
      if (this.connection != null)
      connection.OnPacketReceived += HandlePacketReceived;
    }

    private void DisconnectFromMavlink() 
    {
      if (this.connection != null)
      connection.OnPacketReceived -= HandlePacketReceived;
    }

    /// <summary>
    /// Routes each mission-protocol message id to the handler that casts it to the matching message
    /// type; all other ids are ignored. The lock keeps packet handling from interleaving with
    /// AckTimeout.
    /// </summary>
    private void HandlePacketReceived(object sender, MavLinkPacketBase packet)
    {
      UasMessage m = packet.Message;
      lock (this.transactionLock)
      switch (m.MessageId)
      {
        case 44:
          HandleMissionCount(m);
          break;
        case 39:
        case 73:
          HandleMissionItem(m);
          break;
        case 40:
        case 51:
          HandleMissionRequest(m);
          break;
        case 47:
          HandleMissionAck(m);
          break;
      }
    }

    /// <summary>
    /// Reply to the request list during a download. A count for another plan type is only logged,
    /// and a count that arrives when none is awaited is ignored.
    /// </summary>
    private void HandleMissionCount(UasMessage m)
    {
      if (m is UasMissionCount)
      {
        UasMissionCount uasMissionCount = m as UasMissionCount;
        if (uasMissionCount.MissionType != this.planType)
        {
          Debug.WriteLine("Wrong plan type is received!");
        }
        else
        {
          if (this.expectedAck != MissionMavlinkController.AckType.AckMissionCount)
            return;
          this.retryCount = 0;
          // A vehicle with nothing stored completes the read at once. The caller receives the
          // empty array set up by LoadFromVehicle, and the vehicle still gets an OK ack.
          if (uasMissionCount.Count == 0)
          {
            this.ReadTransactionComplete();
          }
          else
          {
            PostToMessages(string.Format("Sarting download of {0} {1} items", uasMissionCount.Count, this.planType));
            if (planType == MavMissionType.FENCE)
            {
              Debug.WriteLine(string.Format("Fence contains: {0}", uasMissionCount.Count));
            }
            // Queues every index from 0 to Count-1 and sizes the result array to match before the
            // first request goes out.
            for (int index = 0; index < (int)uasMissionCount.Count; ++index)
              this.itemIndicesToRead.Add(index);
            this.missionItemCountToRead = (int)uasMissionCount.Count;
            this.missionItems = new Locationwp[this.missionItemCountToRead];
            this.RequestNextMissionItem();
          }
        }
      }
    }

    /// <summary>
    /// Parses either item form into a Locationwp before checking whether an item is awaited. For
    /// MISSION plans, items tagged with another type are dropped, while other plan types accept any
    /// tag.
    /// </summary>
    private void HandleMissionItem(UasMessage m)
    {
      Locationwp locationWp = new Locationwp();
      int index = -1;
      if (m is UasMissionItemInt)
      {
        UasMissionItemInt uasMissionItemInt = m as UasMissionItemInt;
        if (this.planType == MavMissionType.MISSION && uasMissionItemInt.MissionType != this.planType){
          return;
        }
        locationWp.frame = (byte)uasMissionItemInt.Frame;
        locationWp.id = (ushort)uasMissionItemInt.Command;
        locationWp.p1 = uasMissionItemInt.Param1;
        locationWp.p2 = uasMissionItemInt.Param2;
        locationWp.p3 = uasMissionItemInt.Param3;
        locationWp.p4 = uasMissionItemInt.Param4;
        locationWp.alt = uasMissionItemInt.Z;
        // The integer form carries degrees scaled by 1e7; 123456789 becomes 12.3456789.
        locationWp.lat = uasMissionItemInt.X / 10000000.0;
        locationWp.lng = uasMissionItemInt.Y / 10000000.0;
        index = (int)uasMissionItemInt.Seq;
       }
      else if (m is UasMissionItem)
      {
        UasMissionItem uasMissionItem = m as UasMissionItem;
        if (this.planType == MavMissionType.MISSION && uasMissionItem.MissionType != this.planType){
          return;
        }
        locationWp.frame = (byte)uasMissionItem.Frame;
        locationWp.id = (ushort)uasMissionItem.Command;
        locationWp.p1 = uasMissionItem.Param1;
        locationWp.p2 = uasMissionItem.Param2;
        locationWp.p3 = uasMissionItem.Param3;
        locationWp.p4 = uasMissionItem.Param4;
        locationWp.alt = uasMissionItem.Z;
        // The float form already carries degrees, so no scaling is applied.
        locationWp.lat = uasMissionItem.X;
        locationWp.lng = uasMissionItem.Y;
        index = (int)uasMissionItem.Seq;
      }

      if (this.expectedAck != MissionMavlinkController.AckType.AckMissionItem)
        return;
      // Only an index still outstanding is stored. A repeat of an item already received just
      // restarts the timeout, and the expiry then re-requests the lowest missing index.
      if (this.itemIndicesToRead.Contains(index))
      {
        this.itemIndicesToRead.Remove(index);
        this.missionItems[index] = locationWp;
        // Progress is based on the received index; the last of 10 items (index 9) reports 90.
        int percent = index * 100 / this.missionItemCountToRead;
        if (this.OnProgressReport != null) this.OnProgressReport(this,percent > 100 ? 100 : percent);
        double totalMilliseconds = (DateTime.Now - this.missionItemTransferedLast).TotalMilliseconds;
        // Moving estimate: half the old timeout plus 0.75 times the last item's duration. From
        // 2000 ms with a 400 ms item this gives 1000 + 300 = 1300 ms, which is then clamped to
        // 300..2000.
        this.retryTimeoutMilliseconds = (int)((double)this.retryTimeoutMilliseconds * 0.5 + totalMilliseconds * 1.5 * 0.5);
        this.retryTimeoutMilliseconds = Math.Min(retryTimeoutMillisecondsMax, this.retryTimeoutMilliseconds);
        this.retryTimeoutMilliseconds = Math.Max(retryTimeoutMillisecondsMin, this.retryTimeoutMilliseconds);
        Debug.WriteLine(string.Format("mission item duration: {0}ms, new Tout {1}ms", totalMilliseconds, this.retryTimeoutMilliseconds));
        this.missionItemTransferedLast = DateTime.Now;
      }
      else
      {
        Debug.WriteLine(string.Format("received mission item again: {0}", index));
        this.StartAckTimeout(MissionMavlinkController.AckType.AckMissionItem);
        return;
      }
      // Each successful item resets the retry budget, so the limit counts consecutive timeouts
      // rather than timeouts over the whole download.
      this.retryCount = 0;
      if (this.itemIndicesToRead.Count() == 0)
      {
        this.ReadTransactionComplete();
      }
      else
      {
        this.RequestNextMissionItem();
      }
    }

    /// <summary>
    /// Answers a vehicle's request for one upload item, replying in the same form (int or float) as
    /// the request. A mismatched plan type or a request that arrives out of turn is only logged. A
    /// sequence past the end of the upload fails the transaction.
    /// </summary>
    private void HandleMissionRequest(UasMessage m)
    {
      MavMissionType missionType = MavMissionType.MISSION;
      ushort seq = ushort.MaxValue;
      bool isIntRequest = false;
      bool requestedTooSoon = false;
      if (m is UasMissionRequestInt)
      {
        UasMissionRequestInt uasMissionRequestInt = m as UasMissionRequestInt;
        missionType = uasMissionRequestInt.MissionType;
        seq = uasMissionRequestInt.Seq;
        isIntRequest = true;
      }
      else if (m is UasMissionRequest)
      {
        UasMissionRequest uasMissionRequest = m as UasMissionRequest;
        missionType = uasMissionRequest.MissionType;
        seq = uasMissionRequest.Seq;
        isIntRequest = false;
      }
      if (missionType != this.planType)
      {
        Debug.WriteLine(string.Format("{0} != {1}", missionType, this.planType));
      }
      else if (this.expectedAck != MissionMavlinkController.AckType.AckMissionRequest)
      {
        Debug.WriteLine(string.Format("{0} != {1}", this.expectedAck, MissionMavlinkController.AckType.AckMissionRequest));
      }
      else if (seq > this.writeMissionItems.Count() - 1)
      {
        PostToMessages(string.Format("Vehicle requested item outside range, count:request {0}:{1}. Send to Vehicle failed.",this.writeMissionItems.Count(), seq));
        this.FinishTransaction(false);
      }
      else
      {
        string msg = string.Format("Requested item: {0} {1}/{2} {3}", planType, seq, this.writeMissionItems.Count(), seq == 0 ? "home" : "");

        this.lastMissionRequest = seq;
        // An index already removed means the vehicle is asking again. Inside the send window it is
        // treated as a duplicate and not resent; outside it, it counts as a retry and is resent.
        if (!this.itemIndicesToWrite.Contains(seq))
        {
          if ((DateTime.Now - this.missionItemRequestLast).TotalMilliseconds < this.maxMissionItemSendInterval_mS)
          {
            requestedTooSoon = true;
          }
          else
          {
            ++this.missionItemRequestRetryCount;
            msg += string.Format(" again ++{0}", missionItemRequestRetryCount);
            Debug.WriteLine(string.Format("handleMissionRequest {0}, sending again: {1} {2}s", seq, this.missionItemRequestRetryCount, (DateTime.Now - this.missionItemRequestLast).TotalMilliseconds));
          }
        }
        else
        {
          this.itemIndicesToWrite.Remove(seq);
          double totalMilliseconds = (DateTime.Now - this.missionItemUploadedLast).TotalMilliseconds;
          // Same smoothing as the download timeout: with an interval of 50 and a 200 ms gap, 25 +
          // 150 = 175 ms, clamped to 30..3000.
          this.maxMissionItemSendInterval_mS = this.maxMissionItemSendInterval_mS * 0.5 + totalMilliseconds * 1.5 * 0.5;
          this.maxMissionItemSendInterval_mS = Math.Max(maxMissionItemSendIntervalMin_mS, this.maxMissionItemSendInterval_mS);
          this.maxMissionItemSendInterval_mS = Math.Min(maxMissionItemSendIntervalMax_mS, this.maxMissionItemSendInterval_mS);
          Debug.WriteLine(string.Format("Sending Mission Item {0} of {1}, {2}ms, new int {3}ms", seq, this.writeMissionItems.Count(), totalMilliseconds, this.maxMissionItemSendInterval_mS));
          this.missionItemRequestRetryCount = 0;
          // Uses the requested sequence, so item 4 of 10 reports 40 percent.
          int percent = seq * 100 / this.writeMissionItems.Count();
          if (this.OnProgressReport != null) this.OnProgressReport(this, percent > 100 ? 100 : percent);
          this.missionItemUploadedLast = DateTime.Now;
        }
        Locationwp locationWp = this.writeMissionItems[seq];
        if(!requestedTooSoon)
        {
          if (isIntRequest)
          {
            // Degrees are scaled by 1e7 and truncated to int; 12.3456789 becomes 123456789. Item 0
            // is marked current, and every item is set to auto-continue.
            UasMissionItemInt missionItemInt = new UasMissionItemInt()
            {
              TargetSystem = this.connection.SystemId,
              TargetComponent = this.connection.ComponentId,
              MissionType = this.planType,
              Seq = seq,
              Frame = (MavFrame)locationWp.frame,
              Command = (MavCmd)locationWp.id,
              Current = seq == 0 ? (byte)1 : (byte)0,
              Autocontinue = 1,
              X = (int)(locationWp.lat * 1E+07),
              Y = (int)(locationWp.lng * 1E+07),
              Z = locationWp.alt,
              Param1 = locationWp.p1,
              Param2 = locationWp.p2,
              Param3 = locationWp.p3,
              Param4 = locationWp.p4
            };
            this.connection.SendMessage(missionItemInt);
          }
          else
          {
            UasMissionItem missionItem = new UasMissionItem()
            {
              TargetSystem = this.connection.SystemId,
              TargetComponent = this.connection.ComponentId,
              MissionType = this.planType,
              Seq = seq,
              Frame = (MavFrame)locationWp.frame,
              Command = (MavCmd)locationWp.id,
              Current = seq == 0 ? (byte)1 : (byte)0,
              Autocontinue = 1,
              X = (float)locationWp.lat,
              Y = (float)locationWp.lng,
              Z = locationWp.alt,
              Param1 = locationWp.p1,
              Param2 = locationWp.p2,
              Param3 = locationWp.p3,
              Param4 = locationWp.p4
            };
            this.connection.SendMessage(missionItem);
          }
          // Only real sends reset this timestamp, so the duplicate window is measured from the
          // last item actually sent.
          this.missionItemRequestLast = DateTime.Now;
        }
        // Debug-only summary listing up to three pending indices, with "<" marking the last
        // requested one and "..." when more than three remain.
        string lastMsg = "";
        int j = 0;
        foreach (int i in itemIndicesToWrite) {
          if (i == lastMissionRequest) {
            lastMsg += "<" + i;
          } else {
            if(j<3) {
              if (lastMsg.Length > 1) lastMsg += ", ";
              lastMsg += i;
            }
          }
          j++;
        }
        if (itemIndicesToWrite.Count > 3) lastMsg += " ...";
        Debug.WriteLine(msg + " " + lastMsg); 

        // Each request restarts the fixed 3.5 s wait for the next request or the final ack.
        this.StartAckTimeout(MissionMavlinkController.AckType.AckMissionRequest);
      }
    }

    /// <summary>
    /// Only id 47 is routed here. The meaning of the ack depends on which reply was awaited.
    /// </summary>
    private void HandleMissionAck(UasMessage m)
    {
      UasMissionAck uasMissionAck = m as UasMissionAck;
      if (uasMissionAck.MissionType != this.planType)
      {
        Debug.WriteLine("handleMissionAck Incorrect mission_type received");
      }
      else
      {
        switch (this.expectedAck)
        {
          case MissionMavlinkController.AckType.AckNone:
            Debug.WriteLine("Vehicle sent unexpected MISSION_ACK message");
            break;
          // An ack received while waiting for a count or an item during a download means the
          // vehicle aborted, so the read fails.
          case MissionMavlinkController.AckType.AckMissionCount:
            this.FinishTransaction(false);
            break;
          case MissionMavlinkController.AckType.AckMissionItem:
            this.FinishTransaction(false);
            break;
          case MissionMavlinkController.AckType.AckMissionRequest:
            // An OK ack counts as success only once every item has been requested. An early OK
            // with items still pending is reported as an upload error.
            if (uasMissionAck.Type == MavMissionResult.OK)
            {
              if (!this.itemIndicesToWrite.Any())
                this.FinishTransaction(true);
              else {
                this.PostToMessages("Upload mission error");
                this.FinishTransaction(false);
              }
            }
            else
            {
              this.ReportString(uasMissionAck.Type);
              this.FinishTransaction(false);
            }
            break;
          case MissionMavlinkController.AckType.AckMissionClearAll:
            if (uasMissionAck.Type != MavMissionResult.OK)
            {
              this.PostToMessages("Vehicle remove all failed.");
            }
            this.FinishTransaction(uasMissionAck.Type == MavMissionResult.OK);
            break;
          case MissionMavlinkController.AckType.AckGuidedItem:
            if (uasMissionAck.Type == MavMissionResult.OK)
              this.FinishTransaction(true);
            else
            {
              this.PostToMessages(string.Format("Vehicle returned error: {0}. Vehicle did not accept guided item.", uasMissionAck.Type));
              this.FinishTransaction(false);
            }
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Starts a fresh index list on every call, including retries, before asking for the count.
    /// </summary>
    private void RequestList()
    {
      if (this.connection != null)
      {
        this.itemIndicesToRead = new List<int>();
        UasMissionRequestList missionRequestList = new UasMissionRequestList()
        {
          TargetSystem = this.connection.SystemId,
          TargetComponent = this.connection.ComponentId,
          MissionType = this.planType
        };
        this.connection.SendMessage(missionRequestList);
        this.StartAckTimeout(MissionMavlinkController.AckType.AckMissionCount);
      }
    }

    /// <summary>
    /// Always asks for the lowest outstanding index, so items are fetched strictly one at a time
    /// and in order.
    /// </summary>
    private void RequestNextMissionItem()
    {
      if (this.itemIndicesToRead.Count() == 0)
        return;
      if (this.connection != null)
      {
        UasMissionRequest missionRequest = new UasMissionRequest()
        {
          TargetSystem = this.connection.SystemId,
          TargetComponent = this.connection.ComponentId,
          Seq = (ushort)this.itemIndicesToRead[0],
          MissionType = this.planType
        };
        if (this.planType == MavMissionType.FENCE)
        {
          Debug.WriteLine(string.Format("Request fence point: {0}/{1}", missionRequest.Seq, this.itemIndicesToRead.Count));
        }
        this.connection.SendMessage(missionRequest);
        Debug.WriteLine(string.Format("RequestNextMissionItem {0}", missionRequest.Seq));
        this.StartAckTimeout(MissionMavlinkController.AckType.AckMissionItem);
      }
    }

    /// <summary>
    /// Resets the pending list to every index and lastMissionRequest to -1, then subscribes before
    /// sending the count so the first request is not missed.
    /// </summary>
    private void WriteMissionItemsWorker()
    {
      this.lastMissionRequest = -1;
      this.itemIndicesToWrite = new List<int>();
      for (int index = 0; index < this.writeMissionItems.Count(); ++index)
        this.itemIndicesToWrite.Add(index);
      this.retryCount = 0;
      this.SetTransactionInProgress(MissionMavlinkController.TransactionType.TransactionWrite);
      this.ConnectToMavlink();
      this.WriteMissionCount();
    }

    private void WriteMissionCount()
    {
      if (this.connection != null)
      {
        UasMissionCount uasMissionCount = new UasMissionCount()
        {
          TargetSystem = this.connection.SystemId,
          TargetComponent = this.connection.ComponentId,
          MissionType = this.planType,
          Count = (ushort)this.writeMissionItems.Count()
        };
        // Seeds the upload timer so the first send interval is measured from the count message.
        this.missionItemUploadedLast = DateTime.Now;
        this.connection.SendMessage(uasMissionCount);
        // An empty upload finishes successfully right after the count is sent, with no reply
        // awaited.
        if (this.writeMissionItems.Count() == 0)
          this.FinishTransaction(true);
        else
          this.StartAckTimeout(MissionMavlinkController.AckType.AckMissionRequest);
      }
    }

    private void RemoveAllWorker()
    {
    }

    /// <summary>
    /// Downloaded items use the adaptive timeout, and every other reply waits a fixed 3500 ms. The
    /// timer is one-shot, so each expected reply needs its own call.
    /// </summary>
    private void StartAckTimeout(MissionMavlinkController.AckType ack)
    {
      switch (ack)
      {
        case MissionMavlinkController.AckType.AckMissionItem:
          this.ackTimeoutTimer.Interval = this.retryTimeoutMilliseconds;
          break;
        case MissionMavlinkController.AckType.AckNone:
        case MissionMavlinkController.AckType.AckMissionCount:
        case MissionMavlinkController.AckType.AckMissionRequest:
        case MissionMavlinkController.AckType.AckMissionClearAll:
        case MissionMavlinkController.AckType.AckGuidedItem:
          this.ackTimeoutTimer.Interval = ackTimeoutMilliseconds;
          break;
        default:
          break;
      }
      this.expectedAck = ack;
      this.ackTimeoutTimer.Start();
    }

    /// <summary>
    /// Runs on a timer thread, so it takes the same lock as packet handling. If a reply cleared the
    /// wait to AckNone first, the timeout does nothing.
    /// </summary>
    private void AckTimeout(object sender, ElapsedEventArgs e)
    {
      lock (this.transactionLock)
      {
      if (this.expectedAck == MissionMavlinkController.AckType.AckNone)
        return;
      switch (this.expectedAck)
      {
        case MissionMavlinkController.AckType.AckNone:
           this.PostToMessages("Internal error occurred during Mission Item communication: ackTimeOut: expectedAck == AckNone");
          break;
        case MissionMavlinkController.AckType.AckMissionCount:
          if(this.retryCount > maxRetryCount)
          {
             this.PostToMessages("Mission request list failed, maximum retries exceeded.");
            this.FinishTransaction(false);
          }
          else
          {
            this.retryCount++;
            this.RequestList();
          }
          break;
        case MissionMavlinkController.AckType.AckMissionItem:
          if (this.retryCount > maxRetryCount)
          {
            this.PostToMessages(string.Format("Mission read failed, maximum retries exceeded. Retry: {0}",retryCount));
            this.FinishTransaction(false);
            break;
          }
          this.retryCount++;
          this.RequestNextMissionItem();
          break;
        case MissionMavlinkController.AckType.AckMissionRequest:
          // Upload timeouts have three outcomes. With nothing pending, the final ack is missing.
          // If item 0 is still pending, the vehicle never started, so the count is resent.
          // Otherwise the vehicle stopped partway, and the upload fails.
          if (this.itemIndicesToWrite.Count() == 0)
          {
            this.PostToMessages("Mission write failed, vehicle failed to send final ack.");
            this.FinishTransaction(false);
            break;
          }
          if (this.itemIndicesToWrite[0] == 0)
          {
            if (this.retryCount > maxRetryCount)
            {
              this.PostToMessages("Mission write mission count failed, maximum retries exceeded.");
              this.FinishTransaction(false);
              break;
            }
            this.retryCount++;
            this.WriteMissionCount();
            break;
          }
          this.PostToMessages("Vehicle did not request all items from ground station.");
          // Clearing the expected reply makes any later timer callback return early.
          this.expectedAck = MissionMavlinkController.AckType.AckNone;
          this.FinishTransaction(false);
          break;
        case MissionMavlinkController.AckType.AckMissionClearAll:
          if (this.retryCount > maxRetryCount)
          {
            this.PostToMessages("Mission remove all, maximum retries exceeded.");
            this.FinishTransaction(false);
            break;
          }
          this.retryCount++;
          this.RemoveAllWorker();
          break;
        case MissionMavlinkController.AckType.AckGuidedItem:
        default:
          this.expectedAck = MissionMavlinkController.AckType.AckNone;
          this.FinishTransaction(false);
          break;
      }
      }
    }

    /// <summary>
    /// Only records the transaction type; nothing else reacts to the change.
    /// </summary>
    private void SetTransactionInProgress(MissionMavlinkController.TransactionType value)
    {
      if (this.transactionInProgress == value)
        return;
      this.transactionInProgress = value;
    }

    /// <summary>
    /// Unsubscribes and stops the timer first, so no further packet or timeout can act on this
    /// transaction. It then clears the pending lists and captures the transaction type before
    /// resetting it, so the correct callback runs.
    /// </summary>
    private void FinishTransaction(bool success)
    {
      this.DisconnectFromMavlink();
      this.ackTimeoutTimer.Stop();
      if (this.itemIndicesToRead != null)
          this.itemIndicesToRead.Clear();
      if (this.itemIndicesToWrite != null)
        this.itemIndicesToWrite.Clear();
      MissionMavlinkController.TransactionType transactionInProgress = this.transactionInProgress;
      this.SetTransactionInProgress(MissionMavlinkController.TransactionType.TransactionNone);
      switch (transactionInProgress)
      {
        case MissionMavlinkController.TransactionType.TransactionRead:
          if (success) {
            PostToMessages("Finished download");
            if (this.onReadFinishCallback != null) this.onReadFinishCallback(success, this.missionItems);
          } else {
            PostToMessages("Download failed");
            // A failed read hands the caller an empty array rather than the partially filled one.
            if(this.onReadFinishCallback != null) this.onReadFinishCallback(success, new Locationwp[0]);

          }
          break;
        case MissionMavlinkController.TransactionType.TransactionWrite:
          if (success) {
            if (this.planType == MavMissionType.MISSION) {
              // Timing is only logged for MISSION uploads. The per-item figure guards against
              // dividing by zero items.
              double uploadSeconds = (DateTime.Now - this.missionUploadStart).TotalSeconds;
              double perItem = 0;
              if (this.writeMissionItems.Count() > 0) {
                perItem = uploadSeconds/this.writeMissionItems.Count();
              }
              Debug.WriteLine(string.Format("Upload: {0} after {1}s, {2}s per item", this.planType, uploadSeconds, perItem));
            }

            // Success passes the uploaded item count, and failure passes 0.
            if(this.onWriteFinishCallback!=null) this.onWriteFinishCallback(success, this.writeMissionItems.Count());
          }else {
            PostToMessages("Upload failed");
            if(this.onWriteFinishCallback!=null) this.onWriteFinishCallback(success, 0);
          }
          break;
      }
    }

    /// <summary>
    /// Logs the download timing, then confirms receipt to the vehicle with an OK ack before
    /// reporting success.
    /// </summary>
    private void ReadTransactionComplete()
    {
      double totalSeconds = (DateTime.Now - this.missionDownloadStart).TotalSeconds;
      double perItem = 0;
      if (this.missionItemCountToRead > 0) {
        perItem = totalSeconds/this.missionItemCountToRead;
      }
      Debug.WriteLine(string.Format("TransactionCompleted: {0} after {1}s, {2}s per item", this.planType, totalSeconds, perItem));
      if (this.connection != null)
      {
        UasMissionAck uasMissionAck = new UasMissionAck()
        {
          TargetSystem = this.connection.SystemId,
          TargetComponent = this.connection.ComponentId,
          MissionType = this.planType,
          Type = MavMissionResult.OK
        };
        this.connection.SendMessage(uasMissionAck);
        this.FinishTransaction(true);
      }
    }

    /// <summary>
    /// Turns a vehicle's rejection into text. Waypoint-specific reasons name lastMissionRequest,
    /// and any result not listed is posted by its enum name.
    /// </summary>
    private void ReportString(MavMissionResult result)
    {
      string reason = string.Empty;
      switch (result)
      {
        case MavMissionResult.NO_SPACE:
           reason = string.Format("Too many waypoints in {0}. No space.",this.planType);
          break;
        case MavMissionResult.UNSUPPORTED_FRAME:
          // Indexes the upload array with the last requested sequence to show that item's frame.
          reason = string.Format("Frame of waypoint {0} unsupported {1}.", this.lastMissionRequest, this.writeMissionItems[this.lastMissionRequest].frame);
          break;
        case MavMissionResult.UNSUPPORTED:
          reason = string.Format("Waypoint {0} unsupported.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM1:
          reason = string.Format("Waypoint {0} param1 is invalid.", this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM2:
          reason = string.Format("Waypoint {0} param2 is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM3:
          reason = string.Format("Waypoint {0} param3 is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM4:
          reason = string.Format("Waypoint {0} param4 is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM5_X:
          reason = string.Format("Waypoint {0} param5(x) is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM6_Y:
          reason = string.Format("Waypoint {0} param6(y) is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_PARAM7:
          reason = string.Format("Waypoint {0} param7 is invalid.",this.lastMissionRequest);
          break;
        case MavMissionResult.INVALID_SEQUENCE:
          reason = string.Format("Invalid sequence at waypoint {0}.",this.lastMissionRequest);
          break;
      }
      if(string.IsNullOrEmpty(reason))
        this.PostToMessages(string.Format("Error: {0}", result));
      else
        this.PostToMessages("Error: " + reason);
    }
  }
}
