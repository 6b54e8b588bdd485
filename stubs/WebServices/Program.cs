// Stand-in for the web services the ground station reaches: the update server, the extension
// repository and the weather service, answered by one HTTP server on 127.0.0.1 (see Server.cs).
//   mono WebServices.exe --port 8080 [--folder DIR]
// DIR (default: this program's folder) holds updates/*.msi (installers named like
// torsaFen-1.9.0.msi), modules/*.zip and modules/<package>/*.zip (plug-in zips), weather.csv.
using System;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--folder" && i + 1 < args.Length)
                    folder = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: WebServices.exe --port 8080 [--folder DIR]");
                    return 2;
                }
            }

            using (Server server = new Server(port, folder))
            {
                server.Start();
                Console.WriteLine("Serving " + server.Folder + " on " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
