/*
 * Holds four settable string properties and has no logic of its own; nothing here checks or links
 * their values.
 */
namespace Licensing
{
    public class GDLicenseData
    {
        public string CpuId
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }

        public string GdKey
        {
            get;
            set;
        }

        public string HashedKey
        {
            get;
            set;
        }
    }
}
