/*
 * Culture helpers that turn a name into a culture, or null when construction throws, and test
 * whether one culture descends from another.
 */
namespace Localization
{

    using System.Globalization;

    public static class CultureInfoEx
    {
        public static CultureInfo GetCultureInfo(string name)
        {
            try
            {
                return new CultureInfo(name);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static bool IsChildOf(this CultureInfo cX, CultureInfo cY)
        {
            if (cX == null || cY == null) return false;

            // Walks up the Parent chain until it reaches the invariant culture, so a culture
            // counts as its own child.
            for (CultureInfo c = cX; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
            {
                if (c.Equals(cY))
                    return true;
            }

            return false;
        }
    }
}
