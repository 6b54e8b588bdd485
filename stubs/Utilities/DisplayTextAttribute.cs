// Stand-in for the support library's telemetry attribute: a display name, warning thresholds,
// decimal places and the kind of quantity, read by reflection from the vehicle state.
using System;

namespace Utilities
{
    public enum MeasurementType
    {
        None,
        Default,
        Altitude,
        Distance,
        Speed,
        Velocity,
        Temperature,
        Voltage
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayTextAttribute : Attribute
    {
        public DisplayTextAttribute(string text, float tresholdMin, float tresholdMax, int decimals, MeasurementType measurementType)
        {
            Text = text;
            TresholdMin = tresholdMin;
            TresholdMax = tresholdMax;
            Decimals = decimals;
            MeasurementType = measurementType;
        }

        public string Text { get; }
        public float TresholdMin { get; }
        public float TresholdMax { get; }
        public int Decimals { get; }
        public MeasurementType MeasurementType { get; }
    }
}
