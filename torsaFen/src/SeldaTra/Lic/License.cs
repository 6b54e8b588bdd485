/*
 * The program's licence state, read once through Licensing.GDLicenseManager, which checks the key
 * stored in the registry for its component GUID. GetGuid gives that GUID, the one a key is issued
 * for.
 */
namespace torsaFen.SeldaTra.Lic
{
    public class License
    {
        private readonly Licensing.GDLicenseManager manager = new Licensing.GDLicenseManager();

        public bool IsValidLicense => manager.IsValidLicense;

        public string GetGuid() => typeof(Licensing.GDLicenseManager).GUID.ToString();
    }
}
