/*
 * Sets the calling thread's UI culture before creating a ComponentResourceManager for one type. It
 * uses the "Language" setting when that is present and non-empty, and otherwise uses "EN".
 * GetResourceValue then looks up a string by key in that manager and falls back to the key itself.
 */
namespace Localization
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    public class LanguageProvider
    {
        private ComponentResourceManager resourceManager;

        private System.Type objectType;

        public LanguageProvider(System.Type t)
        {

            if (Utilities.Settings.Instance.ContainsKey("Language") && !string.IsNullOrEmpty(Utilities.Settings.Instance["Language"])) 
            {
                // An unrecognized name yields null, which leaves the thread's culture unchanged.
                CultureInfo cultureInfo = CultureInfoEx.GetCultureInfo(Utilities.Settings.Instance["Language"]);

                if (cultureInfo != null &&  !Thread.CurrentThread.CurrentUICulture.Equals(cultureInfo))
                    Thread.CurrentThread.CurrentUICulture = cultureInfo;
            } 
            else 
            {
                CultureInfo defCultureInfo = CultureInfoEx.GetCultureInfo("EN");

                if (defCultureInfo != null &&  !Thread.CurrentThread.CurrentUICulture.Equals(defCultureInfo))
                    Thread.CurrentThread.CurrentUICulture = defCultureInfo;
            }

            GetResources(t);
        }

        public ComponentResourceManager GetResourcesManager() => resourceManager;

        /// <summary>
        /// Creates the manager only once, so later calls with a different type still return the
        /// first manager and keep the first objectType.
        /// </summary>
        private ComponentResourceManager GetResources(System.Type t)
        {
            if (resourceManager == null)
            {
                objectType = t;
                resourceManager = new ComponentResourceManager(objectType);
            }
            return resourceManager;
        }

        public string GetResourceValue(string value)
        {
            // Only a culture named exactly "en", compared case-insensitively, skips the lookup, so
            // "en-US" still goes to the resources.
            if (Thread.CurrentThread.CurrentUICulture.Name.ToUpper().Equals("EN")) return value;

            
            try
            {
                if (objectType == null) return value;
                ComponentResourceManager rm = GetResources(objectType);
                if (rm == null) return value;
                string resourceString = rm.GetString(value);
                // A missing or empty resource falls back to the key, and so does any exception.
                return (string.IsNullOrEmpty(resourceString) ? value : resourceString);
            }
            catch
            {
                return value;
            }
        }
    }
}
