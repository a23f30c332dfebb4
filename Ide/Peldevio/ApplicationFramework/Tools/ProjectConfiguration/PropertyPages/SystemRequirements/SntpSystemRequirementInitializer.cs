namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// The values a time synchronization requirement starts with: the server and interval the
    /// add-requirement dialog fills in ("pool.ntp.org", 86400 seconds).
    /// </summary>
    internal static class SntpSystemRequirementInitializer
    {
        public const string DefaultServerName = "pool.ntp.org";

        public const int DefaultIntervalInMinutes = 86400 / 60;
    }
}
