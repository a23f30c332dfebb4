using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.Configurations
{
    /// <summary>
    /// The util class to work with configuration
    /// </summary>
    internal static class ConfigurationUtility
    {
        /// <summary>
        /// The file name is appended to the namespace to form a manifest resource name.
        /// </summary>
        private const string ScreenResolutionsData = "ScreenResolutions.xml";

        /// <summary>
        /// Gets standard resource namespace.
        /// </summary>
        /// <returns>Standard resource namespace.</returns>
        public static string GetStandardNamespace()
        {
            // Example: the result is this namespace followed by ".Runtime.ScreenResolutions.xml",
            // which must match the resource name embedded in the assembly.
            return typeof(ConfigurationUtility).Namespace + @".Runtime." + ScreenResolutionsData;
        }
    }
}
