namespace Peldevio.ApplicationFramework.Resources.StringsCF
{
    /// <summary>
    /// Names of the files the runtime reads beside its executable.
    /// </summary>
    public static class StringsCF
    {
        /// <summary>
        /// The list of time zones the time zone and region dialog offers.
        /// </summary>
        public const string LatestTimeZonesInfoFile = "TimeZones.xml";
    }
}
