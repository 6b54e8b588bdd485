// Stand-in for the drone: a console program that plays a PX4 VTOL autopilot over MAVLink on UDP
// 127.0.0.1, so that connecting, telemetry, commands, parameters, missions and logs can run
// without an aircraft. It answers whoever sent it the last datagram.
//   mono Vehicle.exe --port 14550 [--sysid 1] [--key BASE64] [--tlog FILE] [--home LAT,LON,ALT]
// --key: the ground station's AES-256 key; each datagram is then AES-256-CBC (PKCS7) of the MAVLink
// bytes, preceded by its random 16-byte IV. Everything sent is also written to a .tlog (each frame
// preceded by its time, 8 bytes big-endian, microseconds since 1970-01-01 UTC); that recording is
// the log it offers for download, until the ground station erases its logs.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Vehicle
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14550;
            byte systemId = 1;
            string key = null, tlog = null;
            double[] home = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--sysid": systemId = byte.Parse(value); break;
                    case "--key": key = value; break;
                    case "--tlog": tlog = value; break;
                    case "--home": home = Array.ConvertAll(value.Split(','), s => double.Parse(s, CultureInfo.InvariantCulture)); break;
                    default: Console.Error.WriteLine("usage: Vehicle.exe --port N [--sysid N] [--key BASE64] [--tlog FILE] [--home LAT,LON,ALT]"); return 2;
                }
            }
            using (var vehicle = new SimVehicle(port, systemId, key, tlog ?? Path.Combine(Path.GetTempPath(), "vehicle-" + port + ".tlog"), home))
            {
                vehicle.Start();
                Console.WriteLine("Vehicle {0} on udp 127.0.0.1:{1}{2}, tlog {3}", systemId, port, key != null ? " (AES)" : "", vehicle.TlogPath);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
