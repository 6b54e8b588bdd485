/*
 * Telemetry log of a connection: StartBackgroundLogger opens a CSV file through CSVLogger and
 * writes, once a second, a row with the active connection's CurrentState (position, altitudes,
 * battery, speeds, attitude, VTOL state, flight mode, last message) until StopBackgroundLogger.
 */
using System;
using System.IO;
using System.Threading;
using CSVLogger;
using torsaFen.Mavlink;

namespace torsaFen.SeldaTra
{
    public class TextLogger
    {
        private static readonly string[] VtolStates = { "UNKNOWN", "TO AIRPLANE", "TO COPTER", "COPTER", "AIRPLANE" };

        private readonly CsvLogger csvLogger = new CsvLogger();
        private readonly object sync = new object();
        private Timer timer;

        /// <summary>Starts a new file at path (ending any running log); throws when it cannot be created.</summary>
        public void StartBackgroundLogger(string path)
        {
            lock (sync)
            {
                StopBackgroundLogger();
                if (!csvLogger.OpenLogSession(path))
                    throw new IOException("Unable to create " + path);
                timer = new Timer(_ => WriteRow(), null, 1000, 1000);
            }
        }

        public void StopBackgroundLogger()
        {
            lock (sync)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
                csvLogger.CloseLogSession();
            }
        }

        private void WriteRow()
        {
            try
            {
                MAVConnection connection = MainView.MavConnection;
                if (connection == null)
                    return;
                MAVCurrentState cs = connection.CurrentState;
                uint vtol = cs.VehicleVTOL_Status;
                var row = new LogMessage
                {
                    VehicleLattitude = (float)cs.VehicleLatitude,
                    VehicleLongitude = (float)cs.VehicleLongitude,
                    VehicleAltitudeASL = (float)cs.VehicleAltitudeASL,
                    VehicleAltitudeAGL = (float)cs.VehicleAltitudeAGL,
                    VehicleBatteryVoltage = (float)cs.VehicleBateryVoltage,
                    VehicleBatteryCurrent = cs.VehicleBatteryCurrent,
                    VehicleAirSpeed = cs.VehicleAirSpeed,
                    VehicleGroundSpeed = cs.VehicleGroundSpeed,
                    VehicleRoll = cs.VehicleRoll,
                    VehiclePitch = cs.VehiclePitch,
                    VehicleYaw = cs.VehicleYaw,
                    VehicleVTOL_Status = vtol < VtolStates.Length ? VtolStates[vtol] : vtol.ToString(),
                    VehicleFlightMode = cs.VehicleFlightMode,
                    VehicleMessage = cs.GetLastMessage()
                };
                lock (sync)
                {
                    if (timer != null)
                        csvLogger.WriteLogMessage(row);
                }
            }
            catch (Exception ex)
            {
                MainView.log.Error("Background logger: " + ex.Message);
            }
        }
    }
}
