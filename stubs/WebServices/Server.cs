// Stand-in for the update server, the extension repository and the weather service: HttpListener
// on 127.0.0.1 answering the requests the ground station makes, from the files in one folder.
//   GET /gcs-manager/SoftwareVersion/latest          {"Version":"1.9.0"}, newest updates/*.msi
//   GET /pub/gcs/1.9.0.msi (or a file name)           that installer
//   GET /gcs-manager/ModuleRepository/packages        [{PackageTitle, PackageContents}], one per modules/ subfolder
//   GET /gcs-manager/ModuleRepository/modules?package=P  [ModuleData] of modules/P/*.zip (all zips when P is empty)
//   GET /modules/<path>.zip                           that zip
//   GET /data/2.5/weather?lat=..&lon=..               current weather XML from the nearest weather.csv row
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace WebServices
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        public string Folder { get; }
        public string BaseUrl { get; }

        public Server(int port, string folder)
        {
            Folder = Path.GetFullPath(folder);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Handle(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            var query = context.Request.QueryString;
            int status = 200;
            try
            {
                if (path == "/gcs-manager/SoftwareVersion/latest")
                {
                    var newest = Installers().OrderByDescending(i => i.Key).FirstOrDefault();
                    status = newest.Value == null ? 404 : SendJson(context, new { Version = newest.Key.ToString() });
                }
                else if (path.StartsWith("/pub/gcs/"))
                {
                    string name = Path.GetFileName(path);
                    Version version = VersionOf(name);
                    string file = Installers().Where(i => Path.GetFileName(i.Value) == name || i.Key == version).Select(i => i.Value).FirstOrDefault();
                    status = SendFile(context, file);
                }
                else if (path == "/gcs-manager/ModuleRepository/packages")
                    status = SendJson(context, Packages());
                else if (path == "/gcs-manager/ModuleRepository/modules")
                    status = SendJson(context, Modules(query["package"]));
                else if (path.StartsWith("/modules/"))
                {
                    string root = Path.Combine(Folder, "modules") + Path.DirectorySeparatorChar;
                    string file = Path.GetFullPath(Path.Combine(root, path.Substring("/modules/".Length)));
                    status = SendFile(context, file.StartsWith(root) ? file : null);
                }
                else if (path == "/data/2.5/weather")
                    status = SendWeather(context, query["lat"], query["lon"]);
                else
                    status = 404;
            }
            catch (Exception ex)
            {
                status = 500;
                Console.WriteLine(ex);
            }

            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + status);
            try
            {
                if (status != 200)
                    context.Response.StatusCode = status;
                context.Response.Close();
            }
            catch { }
        }

        /// <summary>Installers in updates/ by the version in their names (torsaFen-1.9.0.msi).</summary>
        Dictionary<Version, string> Installers()
        {
            var installers = new Dictionary<Version, string>();
            string dir = Path.Combine(Folder, "updates");
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.msi"))
                {
                    Version version = VersionOf(Path.GetFileName(file));
                    if (version != null)
                        installers[version] = file;
                }
            }
            return installers;
        }

        static Version VersionOf(string fileName)
        {
            Match m = Regex.Match(fileName, @"(\d+(\.\d+){1,3})\.msi$", RegexOptions.IgnoreCase);
            return m.Success ? new Version(m.Groups[1].Value) : null;
        }

        List<object> Packages()
        {
            string dir = Path.Combine(Folder, "modules");
            if (!Directory.Exists(dir))
                return new List<object>();
            return Directory.GetDirectories(dir).OrderBy(d => d).Select(d => (object)new
            {
                PackageTitle = Path.GetFileName(d),
                PackageContents = string.Join(", ", Directory.GetFiles(d, "*.zip").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n))
            }).ToList();
        }

        List<object> Modules(string package)
        {
            string root = Path.Combine(Folder, "modules");
            string dir = string.IsNullOrEmpty(package) ? root : Path.Combine(root, Path.GetFileName(package));
            if (!Directory.Exists(dir))
                return new List<object>();
            var zips = Directory.GetFiles(dir, "*.zip", string.IsNullOrEmpty(package) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            return zips.OrderBy(z => z).Select(z => ModuleOf(z, BaseUrl + "modules/" + string.Join("/", z.Substring(root.Length + 1).Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString))))
                .Where(m => m != null).ToList();
        }

        /// <summary>
        /// The ModuleData fields, read from the zip's plug-in assembly: the DLL named like the zip,
        /// else its first DLL (Localization.dll excepted). Reflection-only: no plug-in code runs.
        /// </summary>
        static object ModuleOf(string zip, string uri)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                var dlls = archive.Entries.Where(e => e.Name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !e.Name.Contains("Localization.dll")).ToList();
                ZipArchiveEntry entry = dlls.FirstOrDefault(e => string.Equals(Path.GetFileNameWithoutExtension(e.Name), Path.GetFileNameWithoutExtension(zip), StringComparison.OrdinalIgnoreCase)) ?? dlls.FirstOrDefault();
                if (entry == null)
                    return null;

                byte[] bytes;
                using (Stream s = entry.Open())
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    bytes = ms.ToArray();
                }
                Assembly assembly = Assembly.ReflectionOnlyLoad(bytes);
                var attributes = CustomAttributeData.GetCustomAttributes(assembly);
                Func<Type, string> attribute = t => attributes.Where(a => a.AttributeType.FullName == t.FullName && a.ConstructorArguments.Count == 1)
                    .Select(a => a.ConstructorArguments[0].Value as string).FirstOrDefault();
                string name = assembly.GetName().Name;
                string guid = attribute(typeof(GuidAttribute));

                return new
                {
                    Title = attribute(typeof(AssemblyTitleAttribute)) ?? name,
                    ProductName = attribute(typeof(AssemblyProductAttribute)) ?? name,
                    Description = attribute(typeof(AssemblyDescriptionAttribute)) ?? string.Empty,
                    Company = attribute(typeof(AssemblyCompanyAttribute)) ?? string.Empty,
                    Guid = guid == null ? Guid.Empty : new Guid(guid),
                    AssemblyVersion = assembly.GetName().Version.ToString(),
                    AssemblyFileVersion = attribute(typeof(AssemblyFileVersionAttribute)),
                    FilePathUri = uri
                };
            }
        }

        /// <summary>Answers from the weather.csv row nearest to lat/lon, in the service's XML.</summary>
        int SendWeather(HttpListenerContext context, string latText, string lonText)
        {
            double lat, lon;
            if (!double.TryParse(latText, NumberStyles.Float, CultureInfo.InvariantCulture, out lat) ||
                !double.TryParse(lonText, NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                return 400;

            string file = Path.Combine(Folder, "weather.csv");
            if (!File.Exists(file))
                return 404;
            string[] row = File.ReadAllLines(file)
                .Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"))
                .Select(l => l.Split(',').Select(f => f.Trim()).ToArray())
                .Where(f => f.Length >= 10)
                .OrderBy(f => Math.Pow(double.Parse(f[0], CultureInfo.InvariantCulture) - lat, 2) + Math.Pow(double.Parse(f[1], CultureInfo.InvariantCulture) - lon, 2))
                .FirstOrDefault();
            if (row == null)
                return 404;

            XElement current = new XElement("current",
                new XElement("city", new XElement("coord", new XAttribute("lon", row[1]), new XAttribute("lat", row[0]))),
                new XElement("temperature", new XAttribute("value", row[2]), new XAttribute("unit", "celsius")),
                new XElement("humidity", new XAttribute("value", row[3]), new XAttribute("unit", "%")),
                new XElement("pressure", new XAttribute("value", row[4]), new XAttribute("unit", "hPa")),
                new XElement("wind",
                    new XElement("speed", new XAttribute("value", row[5]), new XAttribute("unit", "m/s")),
                    new XElement("direction", new XAttribute("value", row[6]))),
                new XElement("clouds", new XAttribute("value", row[7]), new XAttribute("name", row[8])),
                new XElement("visibility", new XAttribute("value", row[9])),
                new XElement("lastupdate", new XAttribute("value", DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture))));
            return Send(context, "application/xml", Encoding.UTF8.GetBytes(current.ToString()));
        }

        static int SendJson(HttpListenerContext context, object value)
        {
            return Send(context, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        static int SendFile(HttpListenerContext context, string file)
        {
            if (file == null || !File.Exists(file))
                return 404;
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = new FileInfo(file).Length;
            using (FileStream fs = File.OpenRead(file))
                fs.CopyTo(context.Response.OutputStream);
            return 200;
        }

        static int Send(HttpListenerContext context, string contentType, byte[] body)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            return 200;
        }
    }
}
