namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Globalization;

    using Peldevio.ApplicationFramework.Interfaces.Features;

    /// <summary>
    /// Interface for the Date and Time Format functionality.
    /// </summary>
    public interface IDateTimeEditService
    {
        /// <summary>
        /// Kept for projects that still name the Set Date and Time action; the runtime no longer
        /// shows this dialog.
        /// </summary>
        [Action(
            Name="SetDateAndTime",
            ActionName="Set Date and Time",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DateTimeEdit.png",
            ReferenceType = ReferenceType.Service,
            FeatureType = typeof(ISetDateTimeActionFeature),
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay)]
        void LegacyShowChangeDateTimeDialog();

        /// <summary>
        /// Displays a Runtime feature dialog that lets the user change the Time zone, Region and Daylight saving settings. 
        /// </summary>
        [Action(
            Name="SetTimeZone",
            ActionName="Set Time Zone, Region and Daylight Saving",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/TimeZoneEdit.png",
            ReferenceType = ReferenceType.Service,
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.OnlyPanelsWithDisplay)]
        void ShowChangeTimeZoneDialog();

        /// <summary>
        /// The id of the time zone the runtime shows its times in; null means the system's.
        /// </summary>
        string TimeZoneOSId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [adjust for daylight saving time].
        /// </summary>
        /// <value>
        /// <c>true</c> if [adjust for daylight saving time]; otherwise, <c>false</c>.
        /// </value>
        bool AdjustForDaylightSaving { get; set; }

        /// <summary>
        /// Makes the culture the runtime's region for dates, times and numbers.
        /// </summary>
        void SetRegion(CultureInfo culture, bool useUserOverride);

        /// <summary>
        /// Keeps the time zone, daylight saving and region for the next start.
        /// </summary>
        void SaveSettingsToFile();

        /// <summary>
        /// Gets a local time to sample on the Date and Time Format.
        /// </summary>
        DateTime LocalTime { get; }
        
        /// <summary>
        /// Invoked when the system time is changed.
        /// </summary>
        event EventHandler SystemTimeChanged;
    }
}
