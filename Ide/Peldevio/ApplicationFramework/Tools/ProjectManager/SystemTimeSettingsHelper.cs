using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The regions a project can be set to, by culture LCID (the key the runtime's settings find
    /// their culture by).
    /// </summary>
    internal static class SystemTimeSettingsHelper
    {
        // The LCID Windows gives every culture that has none of its own; it names no region.
        private const int CustomUnspecifiedLcid = 0x1000;

        private static IDictionary<int, string> regions;

        /// <summary>
        /// The specific cultures' LCIDs with their display names.
        /// </summary>
        public static IDictionary<int, string> Regions
        {
            get
            {
                if (regions == null)
                {
                    var result = new Dictionary<int, string>();
                    foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.LCID))
                    {
                        if (culture.LCID != CustomUnspecifiedLcid && !result.ContainsKey(culture.LCID))
                        {
                            result.Add(culture.LCID, culture.DisplayName);
                        }
                    }

                    regions = result;
                }

                return regions;
            }
        }
    }
}
