/*
 * Checks a per-component licence by reading the key stored under the current user's registry and
 * asking a remote service whether it is valid for this machine. Validate forwards to
 * ValidateLicense, which posts the machine identifier, component GUID and stored key as JSON. Only
 * an HTTP 200 reply counts as success.
 */
using Licensing;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System;
using System.Diagnostics;

namespace torsaFen.SeldaTra
{
    public class LicenseValidator
    {
        private static LicenseValidator _instance;

        private LicenseValidator()
        {
        }

        public static LicenseValidator Instance()
        {
            if (_instance == null)
                _instance = new LicenseValidator();
            return _instance;
        }

        public bool Validate(string componentGUID)
        {
            return ValidateLicense(componentGUID);
        }

        /// <summary>
        /// Deletes the whole registry key holding every component's stored value. DeleteSubKey
        /// throws if that key does not exist.
        /// </summary>
        public void RemoveRegistryEntry(string componentGUID)
        {
            Registry.CurrentUser.DeleteSubKey(Licensing.GDLicenseProvider.REGISTRY_ENTRY_PATH);
        }

        private bool ValidateLicense(string componentGUID)
        {
            var pcName = Licensing.GDLicenseHelpers.UniqueMachineId();

            string license = string.Empty;

            // A missing key fails validation without any network call. A missing value is still
            // sent to the server, as an empty key.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Licensing.GDLicenseProvider.REGISTRY_ENTRY_PATH);

            if (rk != null)
            {
                object result = rk.GetValue(componentGUID);
                if (result != null)
                    license = result as string;

                rk.Close();
            }
            else
                return false;

            var serialized = JsonConvert.SerializeObject(new Licensing.GDLicenseData() { CpuId = pcName, Guid = componentGUID, GdKey = license});

            // POST
            StringContent httpContent = new StringContent(serialized, System.Text.Encoding.UTF8, "application/json");

            string url = "https://license-server.example/gcs-manager/LicenseManager/validate";

            using (HttpClientHandler httpClientHandler = new HttpClientHandler()) {
                using (HttpClient httpClient = new HttpClient(httpClientHandler))
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // Blocks the calling thread until the reply arrives. Network failures surface
                    // as exceptions from Result rather than as a false return.
                    var client_response = httpClient.PostAsync(url, httpContent).Result;
                    if (client_response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Debug.WriteLine("OK");
                        return true;
                    }
                }
            }
            Debug.WriteLine("NOT OK");
            return false;
        }

    }
}
