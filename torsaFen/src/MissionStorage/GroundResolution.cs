/*
 * Holds the ground-coverage figures for a camera as plain doubles. The survey panel reads GSD_CM,
 * GroundResWidth and GroundResHeight from it, and being a struct it is copied by value on
 * assignment.
 */
using System;

namespace torsaFen.MissionStorage
{
    [Serializable]
    public struct GroundResolution
    {
        public double Pix;
        public double MP;
        public double GSD;
        public double GSD_CM;
        public double GroundResWidth;
        public double GroundResHeight;
        public double FootprintSquareMeter;
        public double ImageAngleAlpha;
        public double ImageAngleBeta;
        public double OverlapDistance;
        public double SidelapDistance;
        public double TriggerDistance;
        public double Spacing;
    }
}
