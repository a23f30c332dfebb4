/*
 * Builds a dialog where the user picks a display language and a time zone, and saves both through
 * the date-time edit service. The constructor fills the language list from the given cultures and
 * the time-zone list from an XML file under the startup path. Both lists are sorted or prefixed so
 * that index 0 is a "system setting" entry, and the handlers, the OK button and the
 * daylight-saving checkbox all treat index 0 specially. Pressing OK writes the chosen zone, the
 * daylight-saving flag and the region to the service, then closes the dialog with an OK result.
 */
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.StringsCF;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.TimeZoneRegionSettings
{
    public partial class TimeZoneRegionSelectionForm : FormBase
    {
        private readonly ILazy<ICoreApplication> coreApplicationService;
		private readonly ILazy<ISystemSettingsService> systemSettingsService;
		private readonly ILazy<IDateTimeEditService> dateTimeEditService;
        private readonly IList<CultureInfo> cultureInfoList;

		/// <summary>
		/// Data source of the time-zone combo box; after loading, index 0 is always the system
		/// entry with Id -1 and no OSId.
		/// </summary>
		private List<TimeZoneSetting> timeZoneSettings;
		/// <summary>
		/// Language index selected when the dialog opened, used to decide whether to show the
		/// restart notice.
		/// </summary>
		private int initialLanguageIndex;

        public TimeZoneRegionSelectionForm(IList<CultureInfo> cultureInfoList)
            : this(ServiceContainerCF.GetServiceLazy<ICoreApplication>(),
            ServiceContainerCF.GetServiceLazy<ISystemSettingsService>(),
            ServiceContainerCF.GetServiceLazy<IDateTimeEditService>(),
			cultureInfoList)
        {
        }

        /// <summary>
        /// InitializeComponent must run before the combo boxes are touched, and the language list
        /// is filled before the time zones are loaded; a missing time-zone file makes this
        /// constructor throw.
        /// </summary>
        public TimeZoneRegionSelectionForm(
            ILazy<ICoreApplication> coreApplicationService,
            ILazy<ISystemSettingsService> systemSettingsService,
            ILazy<IDateTimeEditService> dateTimeEditService,
            IList<CultureInfo> cultureInfoList)
        {
            Assert.IsNotNull(coreApplicationService, nameof(coreApplicationService));
            Assert.IsNotNull(systemSettingsService, nameof(systemSettingsService));
            Assert.IsNotNull(dateTimeEditService, nameof(dateTimeEditService));

            this.coreApplicationService = coreApplicationService;
            this.systemSettingsService = systemSettingsService;

            this.dateTimeEditService = dateTimeEditService;
            this.cultureInfoList = cultureInfoList;
            this.InitializeComponent();

            this.cb_displayLanguage.MaxDropDownItems = GetMaxDropDownItemsSize(this.cb_displayLanguage.MaxDropDownItems);
            this.cb_timeZone.MaxDropDownItems = GetMaxDropDownItemsSize(this.cb_timeZone.MaxDropDownItems);
			this.ApplyResourcesOnForm();
			this.CenterOnScreen();
            this.InitializeLanguageDropdown();
            this.LoadTimeZoneSettings();
        }

		/// <summary>
		/// Screens 480 pixels tall or less get only 4 visible drop-down rows, e.g. 480 gives 4 and
		/// 600 keeps the default.
		/// </summary>
		private static int GetMaxDropDownItemsSize(int defaultSize)
		{
			if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > 480)
			{
				return defaultSize;
			}
			return 4;
		}

		private string TimeZoneListFilePath
		{
			get { return Path.Combine(this.coreApplicationService.Value.StartupPath, StringsCF.LatestTimeZonesInfoFile); }
		}

		/// <summary>
		/// Compares culture names ordinally, so two nulls count as the same culture.
		/// </summary>
		private static bool IsSameCultureInfoAs(CultureInfo a, CultureInfo b)
		{
			return string.Equals(a?.Name, b?.Name, StringComparison.Ordinal);
		}

		/// <summary>
		/// Entry 0 of the language list is the system entry; the remaining entries follow
		/// cultureInfoList order by native name.
		/// </summary>
		private void InitializeLanguageDropdown()
        {
            bool isMultiLanguageDisplayEnabled = ConfigurationHelper.GetConfigurationFromAppData().AppSettings.Settings["EnableMulti-LanguageDisplay"]?.Value == TextsCF.Yes;
			CultureInfo currentCulture = this.cultureInfoList.FirstOrDefault((CultureInfo cultureInfo) => IsSameCultureInfoAs(cultureInfo, CultureInfo.CurrentCulture));
			List<string> languageNames = this.cultureInfoList.Select((CultureInfo cultureInfo) => cultureInfo.NativeName).ToList();
            languageNames.Insert(0, TextsCF.SystemSetting.GetTranslation() + " - " + CultureInfo.InstalledUICulture.NativeName + ")");
            this.cb_displayLanguage.DataSource = languageNames;
            this.cb_displayLanguage.DisplayMember = "Value";

            // The system entry is chosen when multi-language display is on or the current culture
            // is the installed UI culture; otherwise the matching native name is selected, and a
            // current culture missing from the list leaves the selection as the binding set it.
            if (isMultiLanguageDisplayEnabled || IsSameCultureInfoAs(currentCulture, CultureInfo.InstalledUICulture))
            {
				cb_displayLanguage.SelectedIndex = 0;
            }
            else
            {
				if(currentCulture != null)
				{
				    this.cb_displayLanguage.SelectedItem = currentCulture.NativeName;
				}					
            }

            this.initialLanguageIndex = this.cb_displayLanguage.SelectedIndex;

            // The restart notice starts hidden and only appears through the language selection
            // handler.
            this.lb_restartTo.Visible = false;
        }

        private void LoadTimeZoneSettings()
        {
            if (!File.Exists(this.TimeZoneListFilePath))
            {
                throw new FileNotFoundException(this.TimeZoneListFilePath);
            }

            // Each TimeZone child element becomes one setting.
            var timeZoneListElement = XElement.Load(this.TimeZoneListFilePath);
            this.timeZoneSettings = timeZoneListElement.Elements("TimeZone").Select(XElementToTimeZoneSetting).ToList();

            // Sorting happens before the system entry is inserted, so that entry stays first.
            this.timeZoneSettings = this.SortByUTCOffset(this.timeZoneSettings);

            this.timeZoneSettings.Insert(0, new TimeZoneSetting { Id = -1, DisplayName = TextsCF.SystemSetting.GetTranslation() + " - " + TimeZoneInfo.Local.DisplayName, SupportsDaylightSavingTime = true });
            this.cb_timeZone.DataSource = this.timeZoneSettings;

            this.cb_timeZone.DisplayMember = "DisplayName";
            // An OS id not in the list falls back to index 0, the system entry. Setting
            // SelectedIndex can raise SelectedIndexChanged, which checks the box from the zone's
            // own flag, so the call below runs afterwards to restore the saved daylight-saving
            // choice.
            this.cb_timeZone.SelectedIndex = this.GetIndexInTimeZoneSettingListByOsId(this.dateTimeEditService.Value.TimeZoneOSId);

            this.UpdateOnTimeZoneSelectedValueChanged(this.GetTimeZoneSettingByOsId(this.dateTimeEditService.Value.TimeZoneOSId), this.dateTimeEditService.Value.AdjustForDaylightSaving);
        }

		/// <summary>
		/// DisplayName and OSId are read without a null check, so those attributes must be present;
		/// a missing Id becomes -1 and a missing SupportsDaylightSavingTime becomes true.
		/// </summary>
		private static TimeZoneSetting XElementToTimeZoneSetting(XElement element)
		{
			return new TimeZoneSetting
			{
				DisplayName = element.Attribute("DisplayName").Value,
				Id = element.Attribute("Id") != null ? Convert.ToInt32(element.Attribute("Id").Value) : -1,
				OSId = element.Attribute("OSId").Value,
				SupportsDaylightSavingTime = element.Attribute("SupportsDaylightSavingTime") == null || Convert.ToBoolean(element.Attribute("SupportsDaylightSavingTime").Value)
			};
		}

		/// <summary>
		/// FindSystemTimeZoneById throws for an OS id unknown to the machine.
		/// </summary>
		private List<TimeZoneSetting> SortByUTCOffset(List<TimeZoneSetting> timeZoneList)
		{
			var timeZoneOffsets = new List<(double utcOffsetHours, TimeZoneSetting timeZoneSetting)>();
			foreach (var t in timeZoneList)
			{
				var t_timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(t.OSId);
				var t_timeZoneOffset = t_timeZoneInfo.BaseUtcOffset;

				// Negative offsets are mapped to their magnitude plus 24, so zones east of UTC
				// come first ascending from 0, then western ones: -1 gives 25 and -12 gives 36,
				// placing UTC-12 last.
				var hoursOfDifference = t_timeZoneOffset.TotalHours < 0 
					? -t_timeZoneOffset.TotalHours + 24
					: t_timeZoneOffset.TotalHours;
				timeZoneOffsets.Add((hoursOfDifference, t));
			}

			return timeZoneOffsets.OrderBy(t => t.utcOffsetHours).Select(t => t.timeZoneSetting).ToList();
		}

		private TimeZoneSetting GetTimeZoneSettingByOsId(string osId)
        {
            for (int i = 0; i < this.timeZoneSettings.Count; i++)
            {
                if (this.timeZoneSettings[i].OSId == osId)
                {
                    return this.timeZoneSettings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first match, or 0 (the system entry) when none matches.
        /// </summary>
        private int GetIndexInTimeZoneSettingListByOsId(string osId)
        {
            for (int i = 0; i < this.timeZoneSettings.Count; i++)
            {
                if (this.timeZoneSettings[i].OSId == osId)
                {
                    return i;
                }
            }

            return 0;
        }

        private void UpdateOnTimeZoneSelectedValueChanged(TimeZoneSetting timeZone, bool adjustForDaylightSaving)
        {
            this.cb_AdjustForDaylightSaving.Visible = UseDaylightSavingTime(timeZone);
            this.cb_AdjustForDaylightSaving.Checked = adjustForDaylightSaving;
        }

        /// <summary>
        /// Any entry with Id -1, including loaded zones whose Id attribute was absent, hides the
        /// daylight-saving checkbox.
        /// </summary>
        private bool UseDaylightSavingTime(TimeZoneSetting timeZone)
        {
            if (timeZone.Id == -1)
            {
                return false;
            }

            return timeZone.SupportsDaylightSavingTime;
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            // The time zone and daylight-saving flag are saved before the region is set, and the
            // settings are saved again after SetRegion.
            this.dateTimeEditService.Value.TimeZoneOSId = ((TimeZoneSetting) this.cb_timeZone.SelectedItem).OSId;
            this.dateTimeEditService.Value.AdjustForDaylightSaving = this.cb_AdjustForDaylightSaving.Checked;
            this.dateTimeEditService.Value.SaveSettingsToFile();

            // Index 0 maps to the installed UI culture; other indices are matched by native name,
            // and the second argument tells the service the system entry was chosen.
            var selectedCulture = this.cb_displayLanguage.SelectedIndex == 0
                ? CultureInfo.InstalledUICulture
                : this.cultureInfoList.FirstOrDefault(this.MatchNativeName);

            this.dateTimeEditService.Value.SetRegion(selectedCulture, this.cb_displayLanguage.SelectedIndex == 0);
			this.dateTimeEditService.Value.SaveSettingsToFile();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Matches by the selected item's text against each culture's native name.
        /// </summary>
        private bool MatchNativeName(CultureInfo cultureInfo)
        {
            return cultureInfo.NativeName == this.cb_displayLanguage.SelectedItem.ToString();
        }

        private void bnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void bnSystemOptions_Click(object sender, EventArgs e)
        {
            this.systemSettingsService.Value.Show(FormsCF.DateTimeOptionsForm_Title_Text);
        }

        private void cb_displayLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The restart notice shows only when the user switches to the system entry from a
			// different starting language.
			var shouldShowWarning = this.cb_displayLanguage.SelectedIndex == 0 && this.initialLanguageIndex != 0;
			this.lb_restartTo.Visible = shouldShowWarning;
		}

        private void cb_timeZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			TimeZoneSetting timeZone = (TimeZoneSetting) ((ComboBox) sender).SelectedItem;
			// Picking a zone resets the checkbox to that zone's own daylight-saving support rather
			// than the saved value.
			this.UpdateOnTimeZoneSelectedValueChanged(timeZone, timeZone.SupportsDaylightSavingTime);
		}
	}
}
