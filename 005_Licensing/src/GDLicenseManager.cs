using System;
using System.ComponentModel;

namespace Licensing
{
    [LicenseProvider(typeof(GDLicenseProvider))]    
    public class GDLicenseManager 
    {
        public bool IsValidLicense
        {
            get { return isValidLicense; }
        }

        private bool isValidLicense = false;

        /**
         * Constructs a GDLicenseManager object.
         * 
         *
         * 1.  Gets the runtime type of this object. This will be the component that checks for a license.
         * 2.  Validates against the proper license provider, which in our case will be GDLicenseProvider
         * 3.  Stores the IsValid property of the returned license.
         * 
         */
        public GDLicenseManager()
        {
            Type type = this.GetType();
            GDLicense license = LicenseManager.Validate(type, this) as GDLicense;
            if (license != null)
                isValidLicense = license.IsValid;
        }
    }
}
