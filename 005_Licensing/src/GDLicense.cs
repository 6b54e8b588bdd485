using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Management;
using Microsoft.Win32;


namespace Licensing
{
    /**
     * Represents a license for unlocking control components. It is created by the GDLicenseProvider.
     */
    public class GDLicense : License
    {
        public override string LicenseKey
        {
            get { return licenseKey; }
        }

        public bool IsValid
        {
            get { return isValid; }
        }

        private string licenseKey = String.Empty;
        private Guid componentGuid = Guid.Empty;
        private bool isValid = false;

        /**
         * Constructs an instance of the GDLicense object. Used by the GDLicenseProvider.
         * 
         * @param licenseKey     Supplies an instance of the GDLicense object with a key.
         * @param componentGuid  Provides the Guid of the component that requires the GDLicense object.
         */
        public GDLicense(string licenseKey, Guid componentGuid)
        {
            this.licenseKey = licenseKey;
            this.componentGuid = componentGuid;
            isValid = VerifyKey();
        }

        /**
         * Checks the license validity of the control
         * 
         * @return false if the key is malformed or the hashed key does not match. Else, true
         *
         * 1.  Checks that the key consists of four parts separated by '-'
         * 2.  Checks if the hashed components match with the ones stored in registry. 
         */
        private bool VerifyKey()
        {
            if (string.IsNullOrEmpty(licenseKey) || string.IsNullOrEmpty(componentGuid.ToString()))
                return false;

            if (!licenseKey.Contains('-'))
                return false;

            if (licenseKey.Split('-').Length != 4)
                return false;

            string hashed = GenerateSerial(componentGuid.ToString(), licenseKey);
            var regSubKey = Registry.CurrentUser.OpenSubKey(GDLicenseProvider.REGISTRY_ENTRY_PATH);

            if (regSubKey != null)
            {
                var regValue = regSubKey.GetValue(string.Format("{0}_LIC", componentGuid));

                if (regValue != null)
                {
                    string regHashed = regValue as string;
                    if (!string.IsNullOrEmpty(regHashed))
                    {
                        if (regHashed.Equals(hashed))
                        {
                            isValid = true;
                        }
                    }
                }

                regSubKey.Close();
            }

            return isValid;
        }

        public static string GenerateSerial(string componentGuid, string gdKey)
        {
            string productIdentifier = GDLicenseHelpers.GetMd5Sum(componentGuid + gdKey);
            string serial = GDLicenseHelpers.FormatLicenseKey(productIdentifier);
            return serial;
        }

        internal static GDLicense CreateDemoLicense()
        {
            return new GDLicense(String.Empty, Guid.Empty);
        }

        internal static GDLicense CreateLicense(string developerKey, Guid componentGuid)
        {
            return new GDLicense(developerKey, componentGuid);
        }


        #region IDispose interface handling
        private bool isDisposed = false;
        public override void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!isDisposed)
                {
                    // Any custom destructor
                }

                isDisposed = true;
            }
        }

        #endregion
    }
}
