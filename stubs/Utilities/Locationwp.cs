// Stand-in for the support library's mission item: one MAVLink mission command with its
// position and four parameters. A struct, so assignments copy it.
using System;

namespace Utilities
{
    [Serializable]
    public struct Locationwp
    {
        /// <summary>MAVLink command id (MAV_CMD).</summary>
        public ushort id;
        /// <summary>MAVLink frame (MAV_FRAME).</summary>
        public byte frame;
        public double lat;
        public double lng;
        public float alt;
        public float p1;
        public float p2;
        public float p3;
        public float p4;
        public object Tag;
        ushort seq;

        public Locationwp(PointLatLngAlt p, ushort id, byte frame) : this()
        {
            lat = p.Lat;
            lng = p.Lng;
            alt = (float)p.Alt;
            this.id = id;
            this.frame = frame;
        }

        /// <summary>Sets position, command and frame; returns the changed copy.</summary>
        public Locationwp Set(double lat, double lng, double alt, ushort id, byte frame)
        {
            this.lat = lat;
            this.lng = lng;
            this.alt = (float)alt;
            this.id = id;
            this.frame = frame;
            return this;
        }

        /// <summary>Sets position, command, the four parameters and frame; returns the changed copy.</summary>
        public Locationwp Set(double lat, double lng, double alt, ushort id, double p1, double p2, double p3, double p4, byte frame)
        {
            Set(lat, lng, alt, id, frame);
            this.p1 = (float)p1;
            this.p2 = (float)p2;
            this.p3 = (float)p3;
            this.p4 = (float)p4;
            return this;
        }

        public ushort SequenceNumber()
        {
            return seq;
        }

        public void SetSequenceNumber(ushort value)
        {
            seq = value;
        }

        public PointLatLngAlt toLatLonAlt()
        {
            return new PointLatLngAlt(lat, lng, alt);
        }
    }
}
