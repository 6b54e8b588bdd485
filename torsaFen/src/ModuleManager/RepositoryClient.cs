using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace torsaFen.ModuleManager
{
    /// <summary>
    /// Reads the extension repository's package and module lists (JSON). The repository lives on
    /// the update server ("UpdateServerUrl" setting).
    /// </summary>
    public class RepositoryClient
    {
        private static RepositoryClient _instance;
        private readonly HttpClient client = new HttpClient();

        private RepositoryClient()
        {
        }

        public static RepositoryClient GetInstance()
        {
            if (_instance == null)
                _instance = new RepositoryClient();
            return _instance;
        }

        private static string RepositoryUrl => UpdateWizard.ServerUrl + "gcs-manager/ModuleRepository/";

        public async Task<List<ModulePackage>> GetAllPackages()
        {
            string json = await client.GetStringAsync(RepositoryUrl + "packages").ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<ModulePackage>>(json);
        }

        /// <summary>An empty package name lists the modules of every package.</summary>
        public async Task<List<ModuleData>> GetAllModules(string package)
        {
            string json = await client.GetStringAsync(RepositoryUrl + "modules?package=" + Uri.EscapeDataString(package ?? string.Empty)).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<ModuleData>>(json);
        }
    }
}
