namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Where a project's configurations are kept (see <see cref="PeldevioApplication.ConfigurationsPath"/>).
    /// </summary>
    public static class ConfigurationHandling
    {
        /// <summary>
        /// The folder of the configurations, beside the executable.
        /// </summary>
        public const string ConfigurationsDirectory = "Configurations";
    }
}
