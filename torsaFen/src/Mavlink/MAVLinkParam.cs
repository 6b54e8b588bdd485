/*
 * One vehicle parameter as PARAM_VALUE carries it: a name, a MAVLink type and the 4-byte value
 * field. Integer parameters travel byte-wise (the PX4 convention): their bits sit in the float
 * field unchanged, so an INT32 of 3 is the float whose bytes are 03 00 00 00, not 3.0f. The raw
 * bits are kept as they came so the value can be sent back exactly.
 */
using System;
using MavLinkNet;

namespace torsaFen.Mavlink
{
    public class MAVLinkParam
    {
        public string Name { get; private set; }

        public MavParamType Type { get; private set; }

        /// <summary>The value field as it travels in PARAM_VALUE / PARAM_SET.</summary>
        public float RawValue { get { return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0); } }

        public double Value { get { return GetValue(); } }

        private readonly uint bits;

        /// <summary>From the wire: the float field as received.</summary>
        public MAVLinkParam(string name, float rawValue, MavParamType type)
        {
            Name = name;
            Type = type;
            bits = BitConverter.ToUInt32(BitConverter.GetBytes(rawValue), 0);
        }

        /// <summary>From a value to send: encodes it for the parameter's type.</summary>
        public static MAVLinkParam FromValue(string name, double value, MavParamType type)
        {
            byte[] b;
            switch (type)
            {
                case MavParamType.Int8:
                case MavParamType.Int16:
                case MavParamType.Int32:
                    b = BitConverter.GetBytes((int)Math.Round(value));
                    break;
                case MavParamType.Uint8:
                case MavParamType.Uint16:
                case MavParamType.Uint32:
                    b = BitConverter.GetBytes((uint)Math.Round(value));
                    break;
                default:
                    b = BitConverter.GetBytes((float)value);
                    break;
            }
            if (type == MavParamType.Int8 || type == MavParamType.Uint8) { b[1] = b[2] = b[3] = 0; }
            if (type == MavParamType.Int16 || type == MavParamType.Uint16) { b[2] = b[3] = 0; }
            return new MAVLinkParam(name, BitConverter.ToSingle(b, 0), type);
        }

        public double GetValue()
        {
            byte[] b = BitConverter.GetBytes(bits);
            switch (Type)
            {
                case MavParamType.Int8: return (sbyte)b[0];
                case MavParamType.Uint8: return b[0];
                case MavParamType.Int16: return BitConverter.ToInt16(b, 0);
                case MavParamType.Uint16: return BitConverter.ToUInt16(b, 0);
                case MavParamType.Int32: return BitConverter.ToInt32(b, 0);
                case MavParamType.Uint32: return bits;
                default: return BitConverter.ToSingle(b, 0);
            }
        }

        public static implicit operator double(MAVLinkParam param)
        {
            return param.GetValue();
        }
    }
}
