namespace Peldevio.ApplicationFramework.Common.OpcDA
{
    using System.Linq;
    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    /// Utility class for fetching data from OPC
    /// </summary>
    public static class OpcClassicUtility
    {
        /// <summary>
        /// Gets the default value since types are unpredicatble when copied.
        /// </summary>
        public static BEDATATYPE GetDefaultValueSinceTypesAreUnpredicatbleWhenBrowsing()
        {
            // Always returns the default of the enum, whichever type the browsed item reports.
            return default(BEDATATYPE);
        }
    }
}
