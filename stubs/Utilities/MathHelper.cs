// Stand-in for the support library's maths helpers: angle conversion, range mapping,
// quaternion to Euler angles, and air density from the International Standard Atmosphere.
using System;

namespace Utilities
{
    public static class MathHelper
    {
        public static double Degrees(double radians)
        {
            return radians * (180.0 / Math.PI);
        }

        /// <summary>Angle in degrees brought into 0..360.</summary>
        public static double WrapDegrees(double degrees)
        {
            double d = degrees % 360.0;
            return d < 0 ? d + 360.0 : d;
        }

        /// <summary>Linear map of x from [inMin, inMax] onto [outMin, outMax] (not clamped).</summary>
        public static int map(int x, int inMin, int inMax, int outMin, int outMax)
        {
            return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }

        public static float map(float x, float inMin, float inMax, float outMin, float outMax)
        {
            return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }

        public static double map(double x, double inMin, double inMax, double outMin, double outMax)
        {
            return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }

        /// <summary>Roll (X), pitch (Y) and yaw (Z) in radians from the quaternion x, y, z, w.</summary>
        public static EulerAngles QuaternionToEuler(double x, double y, double z, double w)
        {
            double sinp = 2 * (w * y - z * x);
            return new EulerAngles
            {
                X = Math.Atan2(2 * (w * x + y * z), 1 - 2 * (x * x + y * y)),
                Y = Math.Abs(sinp) >= 1 ? Math.PI / 2 * Math.Sign(sinp) : Math.Asin(sinp),
                Z = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (y * y + z * z))
            };
        }
    }

    public struct EulerAngles
    {
        public double X;
        public double Y;
        public double Z;
    }

    /// <summary>International Standard Atmosphere (troposphere and lower stratosphere).</summary>
    public static class ISA
    {
        /// <summary>Air density in kg/m^3 at a geopotential altitude in metres above mean sea level.</summary>
        public static double barometricDensity(double altitude)
        {
            const double T0 = 288.15, P0 = 101325.0, L = 0.0065, g = 9.80665, R = 287.053;
            double T, p;
            if (altitude <= 11000)
            {
                T = T0 - L * altitude;
                p = P0 * Math.Pow(T / T0, g / (R * L));
            }
            else
            {
                T = T0 - L * 11000;
                p = P0 * Math.Pow(T / T0, g / (R * L)) * Math.Exp(-g * (altitude - 11000) / (R * T));
            }
            return p / (R * T);
        }
    }
}
