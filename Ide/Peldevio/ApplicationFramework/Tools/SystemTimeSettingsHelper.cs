using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Resources.StringsCF;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The system time settings of a project as the panel's operating system names them.
    /// </summary>
    internal static partial class SystemTimeSettingsHelper
    {
        /// <summary>
        /// Gives the operating system's id of a project time zone, from the list of time zones that
        /// ships beside the program (the one the runtime's time zone dialog reads); null for an id the
        /// list lacks (the system's own time zone).
        /// </summary>
        public static string GetTimeZoneOsId(int timeZoneId)
        {
            string timeZoneListFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringsCF.LatestTimeZonesInfoFile);
            if (!File.Exists(timeZoneListFilePath))
            {
                return null;
            }

            return XElement.Load(timeZoneListFilePath).Elements("TimeZone")
                .Where(element => (int?)element.Attribute("Id") == timeZoneId)
                .Select(element => (string)element.Attribute("OSId"))
                .FirstOrDefault();
        }
    }
}
