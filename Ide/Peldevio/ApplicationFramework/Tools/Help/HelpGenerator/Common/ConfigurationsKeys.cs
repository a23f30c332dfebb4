namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    /// <summary>
    /// Keys of the settings the driver help service hands to the help generator.
    /// </summary>
    internal static class ConfigurationsKeys
    {
        public const string DriverBrandName = "DriverBrandName";
        public const string DriverGPZFileName = "DriverGPZFileName";
        public const string DriverInputFolder = "DriverInputFolder";
        public const string DriverOutputFolder = "DriverOutputFolder";
        public const string DriverHelpCSSPath = "DriverHelpCSSPath";
        public const string DriverZipFileName = "DriverZipFileName";
        public const string DriverHelpOutputFolder = "DriverHelpOutputFolder";
    }
}
