// Stand-in for the MavLinkNet library: message base class, MAVLink v1/v2 framing (X.25 CRC with each
// message's CRC_EXTRA, v2 payload zero-truncation and extension fields) and a byte-stream parser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace MavLinkNet
{
    /// <summary>
    /// Base of every message. A message class lists its fields as read/write properties in wire order
    /// (MAVLink order: base fields sorted by type size, then extension fields), marks the first
    /// extension field with [Ext], array and char[] fields with [Len], and names its id and CRC_EXTRA
    /// with [Msg]. An enum property is sent as its underlying type unless [Wire] names another.
    /// </summary>
    public abstract class UasMessage
    {
        /// <summary>Seconds after which a received message no longer counts as valid.</summary>
        public static double VALID_TIMEOUT_S = 5.0;

        public int MessageId { get { return MessageLayout.Of(GetType()).Id; } }

        /// <summary>When the message was received; DateTime.MinValue when it never was.</summary>
        public DateTime LastUpdate { get; set; } = DateTime.MinValue;

        public double GetAgeSeconds { get { return (DateTime.Now - LastUpdate).TotalSeconds; } }

        /// <summary>Received, and no older than VALID_TIMEOUT_S.</summary>
        public bool IsValid { get { return GetAgeSeconds <= VALID_TIMEOUT_S; } }

        /// <summary>Never received (a default instance).</summary>
        public bool IsEmpty { get { return LastUpdate == DateTime.MinValue; } }

        /// <summary>System id of the sender: set on receipt; when set on an outgoing message, the frame carries it.</summary>
        public byte SenderSystemId { get; set; }

        /// <summary>A new message has its array fields at their wire length, zero-filled, as a received one has them.</summary>
        protected UasMessage()
        {
            MessageLayout.Of(GetType()).AllocateArrays(this);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class MsgAttribute : Attribute
    {
        public readonly int Id;
        public readonly byte CrcExtra;
        public MsgAttribute(int id, byte crcExtra) { Id = id; CrcExtra = crcExtra; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ExtAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class LenAttribute : Attribute
    {
        public readonly int Length;
        public LenAttribute(int length) { Length = length; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class WireAttribute : Attribute
    {
        public readonly Type Type;
        public WireAttribute(Type type) { Type = type; }
    }

    /// <summary>The serialisation description of one message class, built once from its properties.</summary>
    internal sealed class MessageLayout
    {
        private sealed class Field
        {
            public PropertyInfo Property;
            public Type Wire;       // element type on the wire (byte for char[])
            public int Count;       // 1, or the array / char[] length
            public bool IsString, IsArray;
            public int Size { get { return Count * Marshal(Wire); } }
        }

        private static readonly Dictionary<Type, MessageLayout> byType = new Dictionary<Type, MessageLayout>();
        private static readonly Dictionary<int, MessageLayout> byId = new Dictionary<int, MessageLayout>();

        public readonly Type Type;
        public readonly int Id;
        public readonly byte CrcExtra;
        public readonly int BaseLength, FullLength;
        private readonly Field[] fields;
        private readonly int extensionStart;

        static MessageLayout()
        {
            foreach (Type t in typeof(UasMessage).Assembly.GetTypes())
            {
                if (t.IsAbstract || !t.IsSubclassOf(typeof(UasMessage))) continue;
                var layout = new MessageLayout(t);
                byType[t] = layout;
                byId[layout.Id] = layout;
            }
        }

        private MessageLayout(Type t)
        {
            Type = t;
            var msg = t.GetCustomAttribute<MsgAttribute>();
            Id = msg.Id;
            CrcExtra = msg.CrcExtra;
            // Declaration order: the C# compiler emits property metadata tokens in source order.
            var props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.CanRead && p.CanWrite).OrderBy(p => p.MetadataToken).ToArray();
            fields = new Field[props.Length];
            extensionStart = props.Length;
            for (int i = 0; i < props.Length; i++)
            {
                PropertyInfo p = props[i];
                var f = new Field { Property = p, Count = 1 };
                var len = p.GetCustomAttribute<LenAttribute>();
                var wire = p.GetCustomAttribute<WireAttribute>();
                if (p.PropertyType == typeof(string)) { f.IsString = true; f.Wire = typeof(byte); f.Count = len.Length; }
                else if (p.PropertyType.IsArray) { f.IsArray = true; f.Wire = p.PropertyType.GetElementType(); f.Count = len.Length; }
                else if (wire != null) f.Wire = wire.Type;
                else f.Wire = p.PropertyType.IsEnum ? Enum.GetUnderlyingType(p.PropertyType) : p.PropertyType;
                if (p.IsDefined(typeof(ExtAttribute)) && extensionStart == props.Length) extensionStart = i;
                fields[i] = f;
            }
            BaseLength = fields.Take(extensionStart).Sum(f => f.Size);
            FullLength = fields.Sum(f => f.Size);
        }

        public static MessageLayout Of(Type t) { return byType[t]; }

        public void AllocateArrays(UasMessage message)
        {
            foreach (Field f in fields)
                if (f.IsArray) f.Property.SetValue(message, Array.CreateInstance(f.Property.PropertyType.GetElementType(), f.Count));
        }

        public static MessageLayout ById(int id)
        {
            MessageLayout layout;
            return byId.TryGetValue(id, out layout) ? layout : null;
        }

        private static int Marshal(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte: case TypeCode.SByte: return 1;
                case TypeCode.Int16: case TypeCode.UInt16: return 2;
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Single: return 4;
                case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Double: return 8;
                default: throw new NotSupportedException("MAVLink field type " + t);
            }
        }

        /// <summary>Payload bytes: base fields, plus extension fields when asked (v2).</summary>
        public byte[] Write(UasMessage message, bool withExtensions)
        {
            var ms = new MemoryStream(FullLength);
            var w = new BinaryWriter(ms);
            int count = withExtensions ? fields.Length : extensionStart;
            for (int i = 0; i < count; i++)
            {
                Field f = fields[i];
                object v = f.Property.GetValue(message);
                if (f.IsString)
                {
                    byte[] text = Encoding.UTF8.GetBytes((string)v ?? "");
                    for (int k = 0; k < f.Count; k++) w.Write(k < text.Length ? text[k] : (byte)0);
                }
                else if (f.IsArray)
                {
                    var a = (Array)v;
                    for (int k = 0; k < f.Count; k++) WriteValue(w, f.Wire, a != null && k < a.Length ? a.GetValue(k) : null);
                }
                else WriteValue(w, f.Wire, v);
            }
            return ms.ToArray();
        }

        private static void WriteValue(BinaryWriter w, Type wire, object v)
        {
            if (wire == typeof(float)) { w.Write(v == null ? 0f : Convert.ToSingle(v)); return; }
            if (wire == typeof(double)) { w.Write(v == null ? 0d : Convert.ToDouble(v)); return; }
            ulong bits = v == null ? 0 : v is ulong ? (ulong)v : unchecked((ulong)Convert.ToInt64(v));
            for (int i = 0, n = Marshal(wire); i < n; i++) w.Write((byte)(bits >> (8 * i)));
        }

        /// <summary>A new message from a payload; a short (zero-truncated or v1) payload reads as zeros beyond its end.</summary>
        public UasMessage Read(byte[] buffer, int offset, int length)
        {
            var payload = new byte[FullLength];
            Buffer.BlockCopy(buffer, offset, payload, 0, Math.Min(length, FullLength));
            var r = new BinaryReader(new MemoryStream(payload));
            var message = (UasMessage)Activator.CreateInstance(Type);
            foreach (Field f in fields)
            {
                Type pt = f.Property.PropertyType;
                if (f.IsString)
                {
                    byte[] text = r.ReadBytes(f.Count);
                    int end = Array.IndexOf(text, (byte)0);
                    f.Property.SetValue(message, Encoding.UTF8.GetString(text, 0, end < 0 ? text.Length : end));
                }
                else if (f.IsArray)
                {
                    Array a = Array.CreateInstance(pt.GetElementType(), f.Count);
                    for (int k = 0; k < f.Count; k++) a.SetValue(ReadValue(r, f.Wire), k);
                    f.Property.SetValue(message, a);
                }
                else
                {
                    object v = ReadValue(r, f.Wire);
                    f.Property.SetValue(message, pt.IsEnum ? Enum.ToObject(pt, v) : pt == f.Wire ? v : Convert.ChangeType(v, pt));
                }
            }
            return message;
        }

        private static object ReadValue(BinaryReader r, Type wire)
        {
            switch (Type.GetTypeCode(wire))
            {
                case TypeCode.Byte: return r.ReadByte();
                case TypeCode.SByte: return r.ReadSByte();
                case TypeCode.Int16: return r.ReadInt16();
                case TypeCode.UInt16: return r.ReadUInt16();
                case TypeCode.Int32: return r.ReadInt32();
                case TypeCode.UInt32: return r.ReadUInt32();
                case TypeCode.Int64: return r.ReadInt64();
                case TypeCode.UInt64: return r.ReadUInt64();
                case TypeCode.Single: return r.ReadSingle();
                default: return r.ReadDouble();
            }
        }
    }

    /// <summary>One received MAVLink frame and the message decoded from it.</summary>
    public class MavLinkPacketBase
    {
        public WireProtocolVersion WireProtocolVersion { get; set; }
        /// <summary>The frame's checksum (with the message's CRC_EXTRA) matched and its message was decoded.</summary>
        public bool IsValid { get; set; }
        public byte SequenceNumber { get; set; }
        public byte SystemId { get; set; }
        public byte ComponentId { get; set; }
        public int MessageId { get; set; }
        public UasMessage Message { get; set; }
    }

    /// <summary>
    /// Serialises messages into MAVLink frames and parses frames out of a byte stream. Parsing reads v1
    /// and v2 frames alike and returns only frames whose checksum matches and whose message id is known.
    /// </summary>
    public class MavLinkCodec
    {
        public const byte StxV1 = 0xFE, StxV2 = 0xFD;
        private const int MaxFrame = 10 + 255 + 2 + 13;

        /// <summary>Format of the frames Serialize writes. Ids above 255 always go out as v2.</summary>
        public WireProtocolVersion WireProtocolVersion { get; set; } = WireProtocolVersion.v20;

        private byte sequence;
        private readonly object sendLock = new object();
        private readonly byte[] buf = new byte[MaxFrame];
        private int count;

        /// <summary>X.25 (CRC-16/MCRF4XX) accumulation as MAVLink uses it.</summary>
        public static ushort Crc(byte[] data, int offset, int length, ushort crc = 0xFFFF)
        {
            for (int i = offset; i < offset + length; i++) crc = CrcAccumulate(data[i], crc);
            return crc;
        }

        private static ushort CrcAccumulate(byte b, ushort crc)
        {
            byte tmp = (byte)(b ^ (byte)(crc & 0xFF));
            tmp ^= (byte)(tmp << 4);
            return (ushort)((crc >> 8) ^ (tmp << 8) ^ (tmp << 3) ^ (tmp >> 4));
        }

        /// <summary>One complete frame for the message, with the next sequence number.</summary>
        public byte[] Serialize(UasMessage message, byte systemId, byte componentId)
        {
            MessageLayout layout = MessageLayout.Of(message.GetType());
            bool v2 = WireProtocolVersion == WireProtocolVersion.v20 || layout.Id > 255;
            byte[] payload = layout.Write(message, v2);
            int len = payload.Length;
            if (v2) while (len > 1 && payload[len - 1] == 0) len--;   // v2 drops trailing zero bytes
            int header = v2 ? 10 : 6;
            var frame = new byte[header + len + 2];
            lock (sendLock)
            {
                frame[0] = v2 ? StxV2 : StxV1;
                frame[1] = (byte)len;
                if (v2)
                {
                    // frame[2], frame[3]: incompat / compat flags, none set (unsigned)
                    frame[4] = sequence++;
                    frame[5] = systemId;
                    frame[6] = componentId;
                    frame[7] = (byte)layout.Id;
                    frame[8] = (byte)(layout.Id >> 8);
                    frame[9] = (byte)(layout.Id >> 16);
                }
                else
                {
                    frame[2] = sequence++;
                    frame[3] = systemId;
                    frame[4] = componentId;
                    frame[5] = (byte)layout.Id;
                }
            }
            Buffer.BlockCopy(payload, 0, frame, header, len);
            ushort crc = CrcAccumulate(layout.CrcExtra, Crc(frame, 1, header - 1 + len));
            frame[header + len] = (byte)crc;
            frame[header + len + 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>Feeds bytes; returns every packet they complete, in order.</summary>
        public List<MavLinkPacketBase> Parse(byte[] data, int offset, int length)
        {
            var packets = new List<MavLinkPacketBase>();
            for (int i = offset; i < offset + length; i++)
            {
                buf[count++] = data[i];
                for (MavLinkPacketBase p; (p = NextPacket()) != null;) packets.Add(p);
            }
            return packets;
        }

        private MavLinkPacketBase NextPacket()
        {
            while (count > 0)
            {
                if (buf[0] != StxV1 && buf[0] != StxV2) { Drop(1); continue; }
                if (count < 3) return null;
                bool v2 = buf[0] == StxV2;
                int header = v2 ? 10 : 6;
                int total = header + buf[1] + 2 + (v2 && (buf[2] & 0x01) != 0 ? 13 : 0);
                if (count < total) return null;
                int id = v2 ? buf[7] | buf[8] << 8 | buf[9] << 16 : buf[5];
                MessageLayout layout = MessageLayout.ById(id);
                ushort crc = layout == null ? (ushort)0 : CrcAccumulate(layout.CrcExtra, Crc(buf, 1, header - 1 + buf[1]));
                if (layout == null || (v2 && (buf[2] & ~0x01) != 0) ||
                    buf[header + buf[1]] != (byte)crc || buf[header + buf[1] + 1] != (byte)(crc >> 8))
                {
                    // Unknown id (no CRC_EXTRA to check it with), unsupported flags or a bad checksum:
                    // resynchronise on the next start byte, so a false start never hides a real frame.
                    Drop(1);
                    continue;
                }
                UasMessage message = layout.Read(buf, header, buf[1]);
                var packet = new MavLinkPacketBase
                {
                    WireProtocolVersion = v2 ? WireProtocolVersion.v20 : WireProtocolVersion.v10,
                    IsValid = true,
                    SequenceNumber = buf[v2 ? 4 : 2],
                    SystemId = buf[v2 ? 5 : 3],
                    ComponentId = buf[v2 ? 6 : 4],
                    MessageId = id,
                    Message = message
                };
                message.SenderSystemId = packet.SystemId;
                message.LastUpdate = DateTime.Now;
                Drop(total);
                return packet;
            }
            return null;
        }

        private void Drop(int n)
        {
            count -= n;
            Buffer.BlockCopy(buf, n, buf, 0, count);
        }
    }
}
