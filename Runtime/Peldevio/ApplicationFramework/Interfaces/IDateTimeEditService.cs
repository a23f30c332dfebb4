namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Peldevio.ApplicationFramework.Interfaces.Features;

    /// <summary>
    /// Interface for the Date and Time Format functionality.
    /// </summary>
    public interface IDateTimeEditService
    {
        /// <summary>
        /// Opens the date time format configuration dialog to configure the Date and Time Format.
        /// </summary>
        void Run();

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
        /// Sets the system date and time.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        void SetSystemDateTime(DateTime dateTime);

        /// <summary>
        /// Sets the system time zone.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="timeZoneDisplayName">Display name of the time zone.</param>
        void SetSystemTimeZone(int id, string timeZoneDisplayName);

        /// <summary>
        /// Returns a string contains all time zones supported by the platform.
        /// </summary>
        IList<string> GetSystemTimeZoneDisplayNames();

        /// <summary>
        /// Returns this time zone is supporting a daylight saving or not.
        /// </summary>
        /// <param name="timeZoneDisplayName">Display name of the time zone.</param>
        /// <returns>
        /// It returns true when {timeZoneDisplayName} supports daylight saving time. otherwise false.
        /// </returns>
        /// <remarks>
        /// See also http://www.microsoft.com/sql/support/kb/kbarticles/kb_viewarticle.asp?kb=814118
        /// </remarks>
        bool SupportsDaylightSavingTime(string timeZoneDisplayName);

        /// <summary>
        /// Sets the system region.
        /// </summary>
        /// <param name="timeRegionName">Name of the time region.</param>
        void SetSystemRegion(string timeRegionName);

        /// <summary>
        /// Sets the system region.
        /// </summary>
        /// <param name="regionLCID">The region LCID.</param>
        void SetSystemRegion(int regionLCID);

        /// <summary>
        /// Gets a list of the DateTimeFormatCulture objects, that are registered in the system.
        /// </summary>
        IList<CultureInfoWrapper> CultureInfoList { get; }

        /// <summary>
        /// Gets a current culture information.
        /// </summary>
        CultureInfoWrapper CurrentCultureInfo { get; }

        /// <summary>
        /// Gets a current time zone display name.
        /// </summary>
        string CurrentSystemTimeZoneDisplayName { get; }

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
