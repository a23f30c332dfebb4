/*
 * Pairs a culture with a display name built once, in the constructor.
 */
using System.Globalization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class CultureInfoWrapper
    {
        private readonly string m_FriendlyName;

        public CultureInfoWrapper(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;

            string sortOrder = string.Empty;
            // If the culture's sort name contains "_tradnl", " (Traditional Sort)" follows the
            // English name. Setting CultureInfo later does not rebuild FriendlyName, and a null
            // culture throws here.
            if (CultureInfo.CompareInfo.Name.Contains("_tradnl"))
            {
                sortOrder = " (Traditional Sort)";
            }

            m_FriendlyName = string.Format("{0}{1}", CultureInfo.EnglishName, sortOrder);
        }

        public CultureInfo CultureInfo { get; set; }
        public string FriendlyName { get { return m_FriendlyName; } }
    }
}
