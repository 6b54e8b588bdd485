using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;

namespace Licensing
{
    /**
     * Provides new instances of the GDLicense class used during LicenseManager checks.
     **/
    public class GDLicenseProvider : LicenseProvider
    {
        public static string REGISTRY_ENTRY_PATH = @"SOFTWARE\DraneRel\DranerelGCS";

        /**
        * Creates a GDLicense object.
        */
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {

            try
            {
                string key = GetLicenseKey(type);
                return GDLicense.CreateLicense(key, type.GUID);

            }
            catch (LicenseException ex)
            {
                if (allowExceptions)
                    throw ex;

                return GDLicense.CreateDemoLicense();
            }
        }

        /**
         * Reads the license key of the given type from the registry.
         * 
         * @return returns the stored key, or an empty string if there is none
         *
         * 1.  Obtains the key from the registry
         * 2.  Creates the registry entry with an empty key if it does not exist yet.
         */
        string GetLicenseKey(Type type)
        {
            string input = String.Empty;

            var regSubKey = Registry.CurrentUser.OpenSubKey(REGISTRY_ENTRY_PATH);
            if (regSubKey != null)
            {
                var regValue = regSubKey.GetValue(type.GUID.ToString());
                if (regValue != null)
                    input = regValue as string;
                regSubKey.Close();

            }
            else
            {
                var regSubKey_ = Registry.CurrentUser.CreateSubKey(REGISTRY_ENTRY_PATH);
                regSubKey_.SetValue(type.GUID.ToString(), "");
                regSubKey_.Close();
            }

            return input;
        }
    }
}
