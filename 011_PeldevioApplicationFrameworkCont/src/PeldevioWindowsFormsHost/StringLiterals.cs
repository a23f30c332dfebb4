using System.Globalization;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Fixed values used when texts that are not shown to the user (names) are formatted.
    /// </summary>
    internal static class StringLiterals
    {
        /// <summary>
        /// Names are formatted the same whatever the user's culture.
        /// </summary>
        public static readonly CultureInfo DefaultCultureInfo = CultureInfo.InvariantCulture;
    }
}
