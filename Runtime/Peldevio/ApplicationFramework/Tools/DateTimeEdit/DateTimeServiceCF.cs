/*
 * Implements the date and time edit service on .NET time zone and culture APIs without changing
 * operating system settings. It keeps its own selected time zone, daylight-saving choice and
 * culture, and derives local time from a supplied UTC clock. The constructor loads the culture
 * list first and then reads the zone and daylight setting, preferring the app-data configuration
 * file over project settings. Interface members change those fields, SaveSettingsToFile writes
 * them back under the keys the constructor reads, and SetRegion applies a culture to the calling
 * thread. Requests to set the system clock throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TimeZoneRegionSettings;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
 public class DateTimeServiceCF : IDateTimeEditService
    {
        // FIELDS
        private const int CustomCultureId = 0x1000;
        private TimeZoneInfo TimeZoneInfo;      // null means the same as Local
        private bool? DaylightSaving;           // null means the same as Local
        /// <summary>
        /// Clock source that LocalTime calls on every read, so the returned time always follows the
        /// delegate rather than a stored value.
        /// </summary>
        private readonly Func<DateTime> utc;
        /// <summary>
        /// Filled once by GetCultures in the constructor; the region dialog, the LCID lookup and
        /// CultureInfoList all read this same list.
        /// </summary>
        private IList<CultureInfo> cultures;
        /// <summary>
        /// Culture last applied through SetRegion; it stays null until then, and readers fall back
        /// to CultureInfo.CurrentCulture.
        /// </summary>
        private CultureInfo Culture;
        private IList<CultureInfoWrapper> cultureInfoList;
  
        // ====================================================================
        public DateTimeServiceCF() : this(()=> DateTime.UtcNow, ((ISettings)GlobalsBase.Instance)?.ProjectSettings)
        {
        }
        
        // ====================================================================
        internal DateTimeServiceCF(Func<DateTime> utc, IProjectRunTimeSettings settings)
        {
            Assert.IsNotNull(utc, @"The utc has not been initialized");
            this.utc = utc;
            GetCultures();

            var appconfig = ConfigurationHelper.GetConfigurationFromAppData();
            KeyValueConfigurationElement time = appconfig.AppSettings.Settings[ "TimeZone"];
            KeyValueConfigurationElement dst = appconfig.AppSettings.Settings[ "DaylightSaving"];
            // The presence of the TimeZone key alone decides the source: once it exists both
            // values come from the file, and a missing or empty DaylightSaving entry leaves
            // DaylightSaving null, which readers treat as true.
            if (time != null)
            {
                TimeZoneInfo = GetTimeZoneInfo(time.Value);
                // The text is compared ordinally with true.ToString(), the "True" form that
                // SaveSettingsToFile writes, so any other text, such as "False" or "true", reads
                // as false.
                DaylightSaving = string.IsNullOrEmpty(dst?.Value) ? (bool?)null : dst.Value == true.ToString();
            }
            else
            {
                // Without a file entry the project settings apply; a null settings object, a blank
                // id or an unknown id gives a null zone, which means local time.
                TimeZoneInfo = GetTimeZoneInfo(settings?.TimeZoneOSId);
                DaylightSaving = settings?.AdjustForDaylightSaving;
            }
          
        }

        // ====================================================================
        protected void ShowChangeTimeZoneDialog()
        {
            // The form must be shown on the UI thread; off that thread the call re-enters itself
            // synchronously there and then returns, so the dialog is opened only once.
            if(PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action(ShowChangeTimeZoneDialog));            
                return;
            }

            using (TimeZoneRegionSelectionForm form = new TimeZoneRegionSelectionForm(cultures))
            {
                form.ShowDialog();
            }
        }

        private static TimeZoneInfo GetTimeZoneInfo(string id)
        {
            string timeZoneOSId = id;
            if (string.IsNullOrWhiteSpace(timeZoneOSId))
            {
                return null;
            }

            // Ids are compared exactly and case-sensitively; an id with no matching system zone,
            // such as the "null" text SaveSettingsToFile can write, yields null.
            return TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(info => info.Id == timeZoneOSId);
        }

        /// <summary>
        /// Get's all providers cultures and populates a private field with a list of said cultures.
        /// <para>The cultures in the private list are filtered down to cultures relevant for the HMI (i.e  
        /// neutral cultures are excluded and cultures with the custom LCID are excluded).</para>
        /// The cultures are also ordered by their native name.
        /// </summary>
        private void GetCultures()
        {
            // OrderBy on strings uses the current culture's comparison, so the order depends on
            // the culture active when the service is created.
            cultures = CultureInfo
                .GetCultures(CultureTypes.AllCultures)
                .Where(culture => !culture.IsNeutralCulture)
                .Where(culture => culture.LCID != CustomCultureId)
                .OrderBy(culture => culture.NativeName)
                .ToList();

        }


        // ====================================================================
        // IDateTimeService Members
        void IDateTimeEditService.ShowChangeTimeZoneDialog()
        {
            ShowChangeTimeZoneDialog();
        }

        // ====================================================================
        string IDateTimeEditService.TimeZoneOSId
        {
            get 
            {
                if (this.TimeZoneInfo == null)
                {
                    return null;
                }
                else
                {
                    return this.TimeZoneInfo.Id;
                }
            }

            set 
            {
                // An unknown or blank id clears the selection back to local time rather than
                // keeping the previous zone.
                this.TimeZoneInfo = GetTimeZoneInfo(value);
            }
            
        }

        bool IDateTimeEditService.AdjustForDaylightSaving
        {
            get
            {
                // An unset choice reports true, the same default LocalTime uses.
                return this.DaylightSaving.GetValueOrDefault(true);
            }
            set
            {
                this.DaylightSaving = value;
            }
        }

        // ====================================================================
        void IDateTimeEditService.SaveSettingsToFile()
        {
            var exeConfig = ConfigurationHelper.GetConfigurationFromAppData();
            // A missing zone is stored as the text "null"; on the next start the TimeZone key then
            // exists, so the constructor takes both values from the file and resolves that text to
            // no zone, i.e. local time.
            string timeZoneId = this.TimeZoneInfo?.Id ?? "null";

            var timeZoneSetting = exeConfig.AppSettings.Settings["TimeZone"];
            if (timeZoneSetting == null)
            {
                exeConfig.AppSettings.Settings.Add("TimeZone", timeZoneId);
            }
            else
            {
                timeZoneSetting.Value = timeZoneId;
            }
            var daylightSettings = exeConfig.AppSettings.Settings["DaylightSaving"];
            if (daylightSettings == null)
            {
                // bool values are written as "True" or "False", the form the constructor's
                // comparison expects.
                exeConfig.AppSettings.Settings.Add("DaylightSaving", DaylightSaving.ToString());
            }
            else
            {
                daylightSettings.Value = DaylightSaving.ToString();
            }

            // The applied culture's name is stored, or "null" when SetRegion has never run.
            var name = this.Culture?.Name ?? "null";
            var regionSettings = exeConfig.AppSettings.Settings["RegionSettings"];
            if (regionSettings == null)
            {
                exeConfig.AppSettings.Settings.Add("RegionSettings", name);
            }
            else
            {
                regionSettings.Value = name;
            }

            AppSettings.SaveWriteThrough(exeConfig);
        }

        // ====================================================================
        void IDateTimeEditService.SetRegion(CultureInfo culture, bool useUserOverride)
        {
            // CultureInfo.CurrentCulture and the thread properties all act on the calling thread
            // only, so other running threads keep their cultures.
            this.Culture = culture;
            CultureInfo.CurrentCulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            // Clears cached culture-dependent data so later lookups are rebuilt rather than served
            // from the old cache.
            CultureInfo.CurrentCulture.ClearCachedData();
        }

        // ====================================================================
        DateTime IDateTimeEditService.LocalTime
        {
            get 
            {
                DateTime utcTime = this.utc();
                TimeZoneInfo zone = this.TimeZoneInfo ?? TimeZoneInfo.Local;
                bool useDST = this.DaylightSaving.GetValueOrDefault(true);
                // Without daylight saving only the zone's standard offset is added; with a +01:00
                // zone, 12:00 UTC gives 13:00 even on a summer date.
                if (! useDST)
                {
                    return utcTime + zone.BaseUtcOffset;
                }
                // With daylight saving the zone's adjustment rules apply, so the same 12:00 UTC
                // becomes 14:00 on a summer date in a zone that moves forward one hour.
                return TimeZoneInfo.ConvertTimeFromUtc(utcTime, zone); 
            }
        }

        // ====================================================================
        event EventHandler IDateTimeEditService.SystemTimeChanged
        {
            // Handlers attach to the static SystemEvents.TimeChanged, so a subscriber stays
            // referenced until it is removed again.
            add { SystemEvents.TimeChanged += value; }
            remove { SystemEvents.TimeChanged -= value; }
        }

        // ====================================================================
        // The first contract's members, by this service's own zone, region and cultures.
        void IDateTimeEditService.Run()
        {
            // The settings are read when the service is created.
        }

        void IDateTimeEditService.SetSystemDateTime(DateTime dateTime)
        {
            throw new NotSupportedException();
        }

        void IDateTimeEditService.SetSystemTimeZone(int id, string timeZoneDisplayName)
        {
            // The zone is matched by display name; a name with no match sets the zone to null,
            // i.e. local time.
            this.TimeZoneInfo = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(info => info.DisplayName == timeZoneDisplayName);
        }

        IList<string> IDateTimeEditService.GetSystemTimeZoneDisplayNames()
        {
            // Names come from the same GetSystemTimeZones list that SetSystemTimeZone and
            // SupportsDaylightSavingTime search, so any returned name can be passed back to them.
            return TimeZoneInfo.GetSystemTimeZones().Select(info => info.DisplayName).ToList();
        }

        bool IDateTimeEditService.SupportsDaylightSavingTime(string timeZoneDisplayName)
        {
            // An unknown display name returns false, the same answer as for a zone without
            // daylight saving.
            return TimeZoneInfo.GetSystemTimeZones().Any(info => info.DisplayName == timeZoneDisplayName && info.SupportsDaylightSavingTime);
        }

        string IDateTimeEditService.CurrentSystemTimeZoneDisplayName
        {
            get { return (this.TimeZoneInfo ?? TimeZoneInfo.Local).DisplayName; }
        }

        void IDateTimeEditService.SetSystemRegion(string timeRegionName)
        {
            // The name is matched against each wrapper's FriendlyName; no match passes null, which
            // SetSystemRegion ignores.
            SetSystemRegion(CultureInfoList.FirstOrDefault(wrapper => wrapper.FriendlyName == timeRegionName)?.CultureInfo);
        }

        void IDateTimeEditService.SetSystemRegion(int regionLCID)
        {
            // Only cultures in the filtered list can be chosen, so the LCID of a neutral culture
            // finds nothing and leaves the region unchanged.
            SetSystemRegion(this.cultures.FirstOrDefault(culture => culture.LCID == regionLCID));
        }

        private void SetSystemRegion(CultureInfo culture)
        {
            if (culture != null)
            {
                ((IDateTimeEditService)this).SetRegion(culture, true);
            }
        }

        private IList<CultureInfoWrapper> CultureInfoList
        {
            // Built on first use and then reused; the wrappers keep the order of cultures and are
            // never rebuilt.
            get { return this.cultureInfoList ?? (this.cultureInfoList = this.cultures.Select(culture => new CultureInfoWrapper(culture)).ToList()); }
        }

        IList<CultureInfoWrapper> IDateTimeEditService.CultureInfoList
        {
            get { return CultureInfoList; }
        }

        CultureInfoWrapper IDateTimeEditService.CurrentCultureInfo
        {
            // Matches by culture name against the applied culture, or the thread's current culture
            // when none was applied; returns null if that culture is not in the list.
            get { return CultureInfoList.FirstOrDefault(wrapper => wrapper.CultureInfo.Name == (this.Culture ?? CultureInfo.CurrentCulture).Name); }
        }

        /// <summary>
        /// Legacy dialog for selecting time and date.
        /// </summary>
        void IDateTimeEditService.LegacyShowChangeDateTimeDialog()
        {
            throw new NotSupportedException();
        }
    }
}
