namespace Peldevio.ApplicationFramework.Tools.TimeZoneRegionSettings
{
    /// <summary>
    /// A time zone the operator can choose, as the time zone list file gives it.
    /// </summary>
    internal class TimeZoneSetting
    {
        /// <summary>
        /// Gets or sets the id of the time zone; -1 is the system's own setting.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the operating system's id of the time zone (<see cref="System.TimeZoneInfo.Id"/>).
        /// </summary>
        public string OSId { get; set; }

        /// <summary>
        /// Gets or sets the name shown in the list.
        /// </summary>
        public string DisplayName { get; set; }

        public bool SupportsDaylightSavingTime { get; set; }
    }
}
