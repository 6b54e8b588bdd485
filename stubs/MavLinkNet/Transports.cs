// Stand-in for the MavLinkNet library: the serial-port transport. It reads on a background thread,
// raises OnPacketReceived (on that thread) for every valid packet, and sends framed messages.
using System;
using System.IO.Ports;
using System.Threading;

namespace MavLinkNet
{
    public abstract class MavLinkTransport : IDisposable
    {
        private readonly MavLinkCodec codec = new MavLinkCodec();
        private Timer heartBeatTimer;
        protected volatile bool disposed;

        /// <summary>System and component id this end sends with (a ground station by default).</summary>
        public byte MavlinkSystemId { get; set; } = 255;
        public byte MavlinkComponentId { get; set; } = 1;

        /// <summary>Frame format for sending; both formats are always received.</summary>
        public WireProtocolVersion wireProtocolVersion
        {
            get { return codec.WireProtocolVersion; }
            set { codec.WireProtocolVersion = value; }
        }

        public event EventHandler<MavLinkPacketBase> OnPacketReceived;

        /// <summary>Opens the link and starts reading.</summary>
        public abstract void Initialize();

        protected abstract void SendFrame(byte[] frame);

        /// <summary>Sends a ground-station HEARTBEAT once a second until disposed.</summary>
        public void BeginHeartBeatLoop()
        {
            if (heartBeatTimer != null) return;
            heartBeatTimer = new Timer(_ =>
            {
                try
                {
                    SendMessage(new UasHeartbeat
                    {
                        Type = MavType.Gcs,
                        Autopilot = MavAutopilot.Invalid,
                        SystemStatus = UasState.MAV_STATE_ACTIVE
                    });
                }
                catch (Exception) { }   // link gone: the owner disposes the transport
            }, null, 0, 1000);
        }

        /// <summary>Sends as MavlinkSystemId, or as the message's SenderSystemId when that is set.</summary>
        public void SendMessage(UasMessage message)
        {
            SendMessage(message, message.SenderSystemId != 0 ? message.SenderSystemId : MavlinkSystemId, MavlinkComponentId);
        }

        public void SendMessage(UasMessage message, byte systemId, byte componentId)
        {
            if (disposed) return;
            SendFrame(codec.Serialize(message, systemId, componentId));
        }

        protected void Received(byte[] data, int length)
        {
            foreach (MavLinkPacketBase packet in codec.Parse(data, 0, length))
                OnPacketReceived?.Invoke(this, packet);
        }

        protected void StartReader(ThreadStart loop, string name)
        {
            new Thread(loop) { IsBackground = true, Name = name }.Start();
        }

        public virtual void Dispose()
        {
            disposed = true;
            heartBeatTimer?.Dispose();
        }
    }

    public class MavLinkSerialPortTransport : MavLinkTransport
    {
        private SerialPort port;
        private readonly object writeLock = new object();

        public string SerialPortName { get; set; }
        public int BaudRate { get; set; } = 57600;

        public override void Initialize()
        {
            port = new SerialPort(SerialPortName, BaudRate) { ReadTimeout = 500, WriteTimeout = 1000 };
            port.Open();
            StartReader(ReadLoop, "MAVLink serial " + SerialPortName);
        }

        private void ReadLoop()
        {
            var data = new byte[1024];
            while (!disposed)
            {
                try
                {
                    int n = port.Read(data, 0, data.Length);
                    if (n > 0) Received(data, n);
                }
                catch (TimeoutException) { }
                catch (Exception)
                {
                    if (disposed || !port.IsOpen) break;
                    Thread.Sleep(50);
                }
            }
        }

        protected override void SendFrame(byte[] frame)
        {
            lock (writeLock)
            {
                if (port != null && port.IsOpen) port.Write(frame, 0, frame.Length);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            lock (writeLock)
            {
                if (port != null && port.IsOpen) port.Close();
            }
        }
    }
}
