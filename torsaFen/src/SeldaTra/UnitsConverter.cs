/*
 * Converts between the autopilot's units (metres, metres per second, degrees Celsius) and the
 * units shown to the user: the same in METRIC, feet, miles per hour and degrees Fahrenheit in
 * IMPERIAL. The Get*Units properties give the labels of the display units.
 */
namespace torsaFen.SeldaTra
{
    public enum UNITS_TYPE
    {
        METRIC,
        IMPERIAL
    }

    public class UnitsConverter
    {
        private const double FeetPerMetre = 3.28084;
        private const double MphPerMetrePerSecond = 2.236936;

        private UNITS_TYPE units = UNITS_TYPE.METRIC;

        public void Initialize(UNITS_TYPE unitsType)
        {
            units = unitsType;
        }

        public UNITS_TYPE GetUnitsType => units;

        private bool Imperial => units == UNITS_TYPE.IMPERIAL;

        public string GetAltitudeUnits => Imperial ? "ft" : "m";
        public string GetDistanceUnits => Imperial ? "ft" : "m";
        public string GetSpeedUnits => Imperial ? "mph" : "m/s";
        public string GetTemperatureUnits => Imperial ? "°F" : "°C";

        public double AltitudeToDisplayUnits(double metres) => Imperial ? metres * FeetPerMetre : metres;
        public double AltitudeToApUnits(double value) => Imperial ? value / FeetPerMetre : value;
        public double DistanceToDisplayUnits(double metres) => Imperial ? metres * FeetPerMetre : metres;
        public double DistanceToApUnits(double value) => Imperial ? value / FeetPerMetre : value;
        public double SpeedToDisplayUnits(double metresPerSecond) => Imperial ? metresPerSecond * MphPerMetrePerSecond : metresPerSecond;
        public double SpeedToApUnits(double value) => Imperial ? value / MphPerMetrePerSecond : value;
        public double TemperatureToDisplayUnits(double celsius) => Imperial ? celsius * 9.0 / 5.0 + 32.0 : celsius;
    }
}
