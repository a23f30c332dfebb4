/*
 * Wraps Windows CE date, time, time zone and locale settings behind IDateTimeEditService and keeps
 * them in line with the project's system settings. Run writes the configured time zone, region and
 * daylight-saving flag into a registry key, applies only the values that differ from what is
 * stored there (or all of them after a new project download), and then starts a background thread
 * that waits on a named notification event and raises SystemTimeChanged. Time zone lists are read
 * once from the registry "Time Zones" subkeys and cached in three lazily built collections. The
 * culture list only exists after ShowChangeTimeZoneDialog has run InitializeCultureInfoList. Most
 * work is skipped in design mode or when the platform is not WinCE.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Controls.Api.Designer;
using Core.Api.Service;
#endregion

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
	/// <summary>
	/// Provides date, time and date format information for the currently active locale. 
	/// </summary>
	public class DateTimeEditServiceCE6 : IDateTimeEditService, IDisposable
	{
		#region Inner classes

		/// <summary>
		/// Flat record for one registry time zone entry; GetTimeZoneInfos always sets Id to -1, so
		/// only the names and the daylight-saving flag carry data.
		/// </summary>
		protected class TimeZoneInfoCF
		{
			int id;
			public int Id
			{
				get { return id; }
				set { id = value; }
			}

			string displayName;
			public string DisplayName
			{
				get { return displayName; }
				set { displayName = value; }
			}

			string standardName;
			public string StandardName
			{
				get { return standardName; }
				set { standardName = value; }
			}

			bool supportsDaylightSavingTime;
			public bool SupportsDaylightSavingTime
			{
				get { return supportsDaylightSavingTime; }
				set { supportsDaylightSavingTime = value; }
			}
		}

		#endregion

	    [NonSerialized]
	    private IList<TimeZoneInfoCF> systemTimeZoneInfos;
		/// <summary>
		/// Built on first access by the virtual GetTimeZoneInfos and kept for the life of the
		/// instance, so registry changes made later are not seen here.
		/// </summary>
		protected IList<TimeZoneInfoCF> SystemTimeZoneInfos
		{
			get
			{
				if (systemTimeZoneInfos == null)
				{
					systemTimeZoneInfos = GetTimeZoneInfos();
				}
				return systemTimeZoneInfos;
			}
		}

		#region Fields

		/// <summary>
		/// Backing delegate for SystemTimeChanged; it is invoked from the listener thread, not the
		/// UI thread.
		/// </summary>
		protected EventHandler m_SystemTimeChanged;
		protected Thread m_SystemTimeChangedThread;
		/// <summary>
		/// Polled by the listener loop; clearing it makes the thread leave its loop within one 1000
		/// ms wait timeout.
		/// </summary>
		protected bool m_IsSystemTimeChangedThreadRunning;

		/// <summary>
		/// The same event name as EVENT_NAME under the named-events path, so CreateEvent opens the
		/// event that the CeRunAppAtEvent registration signals.
		/// </summary>
		const string EVENT_FULLNAME = @"\\.\Notifications\NamedEvents\MySystemTimeChangeEvent";
		const string EVENT_NAME = "MySystemTimeChangeEvent";

		private IList<CultureInfoWrapper> cultureInfoList;
		private CultureInfoWrapper currentCultureInfo;
		private IDictionary<string, string> standardNamesWithDisplayNames;
		private IList<string> systemTimeZoneDisplayNames;
		#endregion

		protected IMessageBoxServiceCF Messagebox
		{
			get
			{
				// Resolved from the service container on every access rather than cached.
				return ServiceContainerCF.GetService<IMessageBoxServiceCF>();
			}
		}

		protected ISystemSettings SystemSettings
		{
			get
			{
				return ((ISettings)GlobalsBase.Instance).SystemSettings;
			}
		}

		#region Functions

		/// <summary>
		/// Builds a TIME_ZONE_INFORMATION from one registry subkey: the binary "TZI" value supplies
		/// the biases and transition dates, "Display" is stored in DaylightName and "Std" in
		/// StandardName. If there is no "TZI" value, an all-default structure is returned and the
		/// name values are not read.
		/// </summary>
		private TIME_ZONE_INFORMATION getTimeZoneInformation(RegistryKey timeZoneSubKey)
		{
			var timeZoneInfo = new RegTimeZoneInfo();
			object timeSettingsObject = timeZoneSubKey.GetValue("TZI");
			TIME_ZONE_INFORMATION timeZoneInformation = new TIME_ZONE_INFORMATION();

			if (timeSettingsObject == null)
			{
				return timeZoneInformation;
			}

			timeZoneInfo = ByteArrayToStructure(timeZoneInfo, timeSettingsObject);

			object tziDisplayName = timeZoneSubKey.GetValue("Display");

			timeZoneInformation.StandardDate = timeZoneInfo.StandardDate;
			timeZoneInformation.DaylightDate = timeZoneInfo.DaylightDate;
			timeZoneInformation.Bias = timeZoneInfo.Bias;
			timeZoneInformation.DaylightBias = timeZoneInfo.DaylightBias;
			timeZoneInformation.StandardBias = timeZoneInfo.StandardBias;

			if (tziDisplayName != null)
			{
				timeZoneInformation.DaylightName = tziDisplayName.ToString();
			}

			object tziStandardName = timeZoneSubKey.GetValue("Std");
			if (tziStandardName != null)
			{
				timeZoneInformation.StandardName = tziStandardName.ToString();
			}

			return timeZoneInformation;
		}

		/// <summary>
		/// Copies the byte array into a temporary unmanaged buffer and marshals it into
		/// RegTimeZoneInfo; the finally frees the buffer even if PtrToStructure throws. The value
		/// must be a byte array holding that structure's binary layout; the passed-in timeZoneInfo
		/// is overwritten, not merged.
		/// </summary>
		private RegTimeZoneInfo ByteArrayToStructure(RegTimeZoneInfo timeZoneInfo, object timeZoneObject)
		{
			byte[] bytes = timeZoneObject as byte[];
			int size = bytes.Length;
			IntPtr ptr = Marshal.AllocHGlobal(size);
			Marshal.Copy(bytes, 0, ptr, size);

			try
			{
				timeZoneInfo = (RegTimeZoneInfo)Marshal.PtrToStructure(ptr, typeof(RegTimeZoneInfo));
				return timeZoneInfo;
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}

		#endregion Functions

		/// <summary>
		/// Field-by-field copy into the Win32 SYSTEMTIME layout; the DayOfWeek cast works because
		/// Sunday is 0 in both, and every part fits in a short.
		/// </summary>
		protected SYSTEMTIME SystemTimeConverter(DateTime dateTime)
		{
			SYSTEMTIME systemTime = new SYSTEMTIME();
			systemTime.day = (short)dateTime.Day;
			systemTime.year = (short)dateTime.Year;
			systemTime.month = (short)dateTime.Month;
			systemTime.hour = (short)dateTime.Hour;
			systemTime.dayOfWeek = ((short)(int)dateTime.DayOfWeek);
			systemTime.minute = (short)dateTime.Minute;
			systemTime.second = (short)dateTime.Second;
			systemTime.milliseconds = (short)dateTime.Millisecond;
			return systemTime;
		}

		#region Locale-Functions
		/// <summary>Creates an ordered list of cultures.</summary>
		private void InitializeCultureInfoList()
		{
			// The list is replaced before enumeration because the callback appends to this field.
			cultureInfoList = new List<CultureInfoWrapper>();

			try
			{
				SystemLocalesEnumDelegate sled = new SystemLocalesEnumDelegate(SystemLocalesEnumEx);
				// EnumSystemLocales calls SystemLocalesEnumEx once per locale, synchronously, so
				// the list is complete when the call returns.
				NativeAPI.EnumSystemLocales(sled, SystemLocalesFlags.LOCALE_SUPPLEMENTAL);
			}
			catch (Exception ex)
			{
				// A failure is only reported; whatever locales were added before the exception are
				// still sorted and kept.
				Messagebox.Show(ex.Message);
			}
			cultureInfoList = Enumerable.ToList(Enumerable.OrderBy(cultureInfoList, c => c.FriendlyName));
			// Null when no enumerated locale has the LCID of the current culture.
			currentCultureInfo = Enumerable.FirstOrDefault(cultureInfoList, c => c.CultureInfo.LCID == CultureInfo.CurrentCulture.LCID);
		}

		/// <summary>Enumerates the system locales.</summary>
		private int SystemLocalesEnumEx(string localeString)
		{
			// The callback receives the locale id as a hexadecimal string, e.g. "00000407" parses
			// to 1031.
			int localeId = Convert.ToInt32(localeString, 16);

			if(IsLocaleSupported(localeId))
			{
				CultureInfo localeCultureInfo = new CultureInfo(localeId);
				cultureInfoList.Add(new CultureInfoWrapper(localeCultureInfo));
			}            

			// A nonzero return tells EnumSystemLocales to keep enumerating, so every locale is
			// visited.
			return 1;
		}

		/// <summary>
		/// Hook for derived classes to filter the culture list; the base accepts every LCID.
		/// </summary>
		protected virtual bool IsLocaleSupported(int lcid)
		{
			return true;
		}
        private string DayOfWeekString(DayOfWeek dayOfWeek)
        {
            // Abbreviated day name from the current culture, so the prefix follows the active
            // region setting.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(dayOfWeek);
        }
        /// <summary>
        /// Picks one of four formats; with both flags and a culture whose abbreviation for Monday
        /// is "Mon", the result is "Mon" plus a space and the long time string.
        /// </summary>
        private string GetTimeString(DateTime date, bool longTime, bool withDayOfWeek)
        {
            if (longTime && withDayOfWeek)
            {
                return string.Format("{0} {1}", DayOfWeekString(date.DayOfWeek), date.ToLongTimeString());
            }
            if (longTime)
            {
                return date.ToLongTimeString();
            }
            if (withDayOfWeek)
            {
                return string.Format("{0} {1}", DayOfWeekString(date.DayOfWeek), date.ToShortTimeString());
            }
            return date.ToShortTimeString();
        }
        private string GetDateString(DateTime date, bool withDayOfWeek)
        {
            if (withDayOfWeek)
            {
                return string.Format("{0} {1}", DayOfWeekString(date.DayOfWeek), date.ToShortDateString());
            }
            return date.ToShortDateString();
        }
        /// <summary>
        /// With longTime the full value uses DateTime.ToString, the current culture's general date
        /// and long time pattern; otherwise short date and short time are joined by a space.
        /// </summary>
        private string GetDateString(DateTime date, bool longTime, bool withDayOfWeek)
        {
            if (longTime && withDayOfWeek)
            {
                return string.Format("{0} {1}", DayOfWeekString(date.DayOfWeek), date);
            }
            if (longTime)
            {
                return date.ToString();
            }
            if (withDayOfWeek)
            {
                return string.Format("{0} {1} {2}", DayOfWeekString(date.DayOfWeek), date.ToShortDateString(), date.ToShortTimeString());
            }
            return string.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
        }
		#endregion

		/// <summary>
		/// Scans every time zone subkey and compares its "Display" value to the argument with
		/// exact, case-sensitive string equality; the first match fills the out parameter. Subkeys
		/// that cannot be opened or lack "Display" are skipped, and on no match the result is false
		/// with a default structure.
		/// </summary>
		protected bool GetTimeZoneInfoFromRegistry(string timeZoneDisplayName, out TIME_ZONE_INFORMATION timeZoneInformation)
		{
			timeZoneInformation = new TIME_ZONE_INFORMATION();

			bool timeZoneFound = false;
            using (RegistryKey timeZoneRegistryKey = OpenTimeZoneRegistryKey())
            {
                string[] subkeyNames = timeZoneRegistryKey.GetSubKeyNames();
                for (int i = 0; i < subkeyNames.Length; i++)
                {
                    using (RegistryKey curRegSubKey = timeZoneRegistryKey.OpenSubKey(subkeyNames[i]))
                    {
                        if (curRegSubKey == null)
                        {
                            continue;
                        }

                        var display = curRegSubKey.GetValue("Display");
                        if (display == null)
                        {
                            continue;
                        }

                        string stringValue = display.ToString();
                        if (timeZoneDisplayName == stringValue)
                        {
                            timeZoneInformation = getTimeZoneInformation(curRegSubKey);
                            timeZoneFound = true;
                            break;
                        }
                    }
                }
            }

			return timeZoneFound;
		}

		#region Registry and Register Functions

		/// <summary>
		/// Opens the key writable and creates it when missing; each access returns a new key that
		/// the caller must dispose.
		/// </summary>
		private RegistryKey RunTimeSettings
		{
			get
			{
				RegistryKey runTimeSettingsKey = Registry.LocalMachine.OpenSubKey(@"System\GDI\Locale", true);
				if (runTimeSettingsKey == null)
				{
					runTimeSettingsKey = Registry.LocalMachine.CreateSubKey(@"System\GDI\Locale");
				}
		
				return runTimeSettingsKey;
			}
		}

		/// <summary>Writes the value unless the stored value already equals it. Returns true if the stored value was already equal.</summary>
		private bool WriteTimeSettingIfChanged(string name, string newValue)
		{
			bool timeSettingUnchanged;
			using (RegistryKey runTimeLocaleKey = RunTimeSettings)
			{
				string oldValue = runTimeLocaleKey.GetValue(name, null) as string;
				if (oldValue != null && oldValue == newValue)
				{
					timeSettingUnchanged = true;
				}
				else
				{
					runTimeLocaleKey.SetValue(name, newValue, RegistryValueKind.String);
					timeSettingUnchanged = false;
				}
			}
		
			return timeSettingUnchanged;
		}

        /// <summary>If needed, reinstall time zone or language settings from project configuration after a project download</summary>
        private void RestoreTimeSettingsIfNeeded()
        {
            // Read before the writes below so that a first startup applies every setting even when
            // the stored values already match.
            bool firstStartup = SystemSettings.IsStartupAfterNewProjectDownload;

            // All three values are written before anything is applied, so each comparison uses the
            // value stored at the previous run, and the stored values afterwards mirror the
            // current configuration.
            bool timeZoneChanged = !WriteTimeSettingIfChanged("TimeZoneDisplayName", SystemSettings.TimeZoneDisplayName);
            bool regionChanged = !WriteTimeSettingIfChanged("RegionLCID", SystemSettings.RegionLCID.ToString());
            bool daylightSavingChanged = !WriteTimeSettingIfChanged("AdjustForDST", SystemSettings.AdjustForDaylightSaving.ToString());

            if (firstStartup || timeZoneChanged)
            {
                SetSystemTimeZone(SystemSettings.TimeZoneId, SystemSettings.TimeZoneDisplayName);
            }

            if (firstStartup || daylightSavingChanged)
            {
                AdjustForDaylightSaving = SystemSettings.AdjustForDaylightSaving;
            }

            if (firstStartup || regionChanged)
            {
                SetSystemRegion(SystemSettings.RegionLCID);
            }

            // The registry is flushed only when at least one setting was applied.
            if (firstStartup || timeZoneChanged || regionChanged || daylightSavingChanged)
            {
                COMHelper.FlushRegistry();
            }
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Private accessor over m_SystemTimeChanged; the explicit interface event forwards to it.
		/// </summary>
		private event EventHandler SystemTimeChanged
		{
			add { m_SystemTimeChanged += value; }
			remove { m_SystemTimeChanged -= value; }
		}

		private void StartListeningForSystemTimeChanges()
		{
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

			// A non-null thread field means a listener already exists; the listener clears the
			// field itself in its finally when it exits.
			if (m_SystemTimeChangedThread != null)
			{
				return;
			}

			m_IsSystemTimeChangedThreadRunning = true;
            m_SystemTimeChangedThread = new Thread(ListenForSystemTimeChanged)
			    {
                    Name = "ListenForSystemTimeChanges"
			    };
		    m_SystemTimeChangedThread.Start();
		}
		
		private void StopListeningForSystemTimeChanges()
		{
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

			// Only signals the loop; it does not join or abort the thread.
			m_IsSystemTimeChangedThreadRunning = false;
		}

		/// <summary>Listens for system time changes. Fires the event SystemTimeChanged if something changed.</summary>
		protected virtual void ListenForSystemTimeChanged()
		{
			const int WAIT_OBJECT_0 = 0;

			IntPtr hEvent = IntPtr.Zero;

			// The call with 0 always runs before the registration with 1, which must succeed or
			// the thread returns at once.
			NativeAPI.CeRunAppAtEvent(EVENT_NAME, 0);

			try
			{
				if (!NativeAPI.CeRunAppAtEvent(EVENT_NAME, 1))
				{
					return;
				}
				// Created with manual reset and initially unsignaled, so the event stays signaled
				// until it is reset explicitly below.
				hEvent = NativeAPI.CreateEvent(IntPtr.Zero, true, false, EVENT_FULLNAME);

				while (m_IsSystemTimeChangedThreadRunning)
				{
					// The 1000 ms timeout lets the loop recheck the running flag at least once per
					// second.
					var dwRetVal = NativeAPI.WaitForSingleObject(hEvent, 1000);
					if (dwRetVal == WAIT_OBJECT_0)
					{
						FireSystemTimeChanged();
						// The 2000 ms pause before the reset makes signals that arrive during that
						// time count as the same change, so a burst produces one event.
						Thread.Sleep(2000);
						NativeAPI.EventModify(hEvent, EVENT_MODIFY.RESET);
					}
				}
				NativeAPI.CloseHandle(hEvent);
			}
			finally
			{
				// Clearing the field here lets a later StartListeningForSystemTimeChanges create a
				// new thread, whether the loop ended normally or threw.
				m_SystemTimeChangedThread = null;
			}
		}

		#endregion

		[NonSerialized]
		private INativeAPI nativeAPI;
		/// <summary>
		/// Resolved lazily once and then reused for the life of the instance.
		/// </summary>
		protected INativeAPI NativeAPI
		{
			get
			{
				if (nativeAPI == null)
				{
					nativeAPI = ServiceContainerCF.GetService<INativeAPI>();
				}
				return nativeAPI;
			}
		}

		protected virtual void Run()
		{
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

			if (Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				return;
			}

            // The listener starts only after the restore, so clock changes made while restoring
            // are not reported through SystemTimeChanged.
            RestoreTimeSettingsIfNeeded();
			StartListeningForSystemTimeChanges();
		}

		protected virtual void Dispose()
		{
			StopListeningForSystemTimeChanges();
		}

		protected virtual void FireSystemTimeChanged()
		{
			if (m_SystemTimeChanged != null)
			{
				// Raised with a null sender on the listener thread; handlers that touch UI must
				// marshal themselves.
				m_SystemTimeChanged(null, EventArgs.Empty);
			}
		}

		protected virtual void ShowChangeDateTimeDialog()
		{
			// Re-enters itself on the UI thread so the form is always created and shown there.
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(ShowChangeDateTimeDialog);
				return;
			}

			if (Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				Messagebox.Show(TextsCF.ChangingDateTimeInDemoModeNotSupported.GetTranslation());
				return;
			}

			using (DateTimeEditForm dlg = new DateTimeEditForm(this))
			{
				dlg.ShowDialog();
			}
		}

		/// <summary>Set the windows date/time</summary>
		protected virtual void SetSystemDateTime(DateTime dateTimeToSet)
		{
			// A failed call only shows a message; the code continues with the double set below
			// either way.
			SYSTEMTIME systemTime = SystemTimeConverter(dateTimeToSet);
			if (!NativeAPI.SetLocalTime(ref systemTime))
			{
				Messagebox.Show(TextsCF.SetDateTimeFailed.GetTranslation());
			}

			// If the new system time is daylight saving time and the current time is standard time or vice versa the windows system time must be set two times.
			// It seems on VM-systems that the time bias is applied immediately when the daylight saving state changes.
			if (dateTimeToSet.IsDaylightSavingTime() != LocalTime.IsDaylightSavingTime())
			{
				// Setting the time for the first time sets the hour +-1, depending on the state of transition, standard time to daylight saving time or vice versa.
				if (!NativeAPI.SetLocalTime(ref systemTime))
				{
					Messagebox.Show(TextsCF.SetDateTimeFailed.GetTranslation());
				}

				// If I remove this sleep setting the time for the second time has no affect.
				Thread.Sleep(100);

				// Setting the time for the second time. Now the time should be correct.
				if (!NativeAPI.SetLocalTime(ref systemTime))
				{
					Messagebox.Show(TextsCF.SetDateTimeFailed.GetTranslation());
				}
			}
		}

		/// <summary>Shows a dialog box to change the time zone.</summary>
		protected virtual void ShowChangeTimeZoneDialog()
		{
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(ShowChangeTimeZoneDialog);
				return;
			}

			if (Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				Messagebox.Show(TextsCF.ChangingTimeZoneInDemoModeNotSupported.GetTranslation());
				return;
			}

			// Rebuilds the culture list, so CultureInfoList, CurrentCultureInfo and
			// SetSystemRegion(string) see data only after this dialog has been opened.
			InitializeCultureInfoList();

			TimeZoneForm timeZoneDialog = new TimeZoneForm();
			if (timeZoneDialog.ShowDialog() == DialogResult.OK)
			{
				// Settings are flushed only when the dialog ends with OK.
				COMHelper.FlushRegistry();
			}
		}

        /// <summary>
        /// Virtual so derived classes can read the time zone entries from a different registry
        /// location.
        /// </summary>
        protected virtual RegistryKey OpenTimeZoneRegistryKey()
        {
            return Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Time Zones");
        }

		protected virtual void SetSystemTimeZone(int id, string timeZoneDisplayName)
		{
			// An empty name returns before the registry flush at the end.
			if (timeZoneDisplayName == string.Empty)
			{
				return;
			}

			// The lookup below uses the converted name, so "UTC+01:00 ..." is searched for as
			// "GMT+01:00 ...".
			timeZoneDisplayName = ChangeWrongZeroTimeZoneAbbreviation(timeZoneDisplayName);

			TIME_ZONE_INFORMATION curTimeZone;
			bool tzFound = GetTimeZoneInfoFromRegistry(timeZoneDisplayName, out curTimeZone);
			if (tzFound)
			{
				NativeAPI.SetTimeZoneInformation(ref curTimeZone);

				// http://msdn.microsoft.com/en-us/library/aa915328.aspx
				// To adjust the local time, an application should call the SetSystemTime function to simulate a clock change.
				// In response to this change, the operating system calls the SetTimeZoneInformation function to adjust the 
				// local time by the new current bias, and broadcasts a WM_TIMECHANGE message to top-level windows (including 
				// invisible windows) to notify them of the change in local time

				SYSTEMTIME curTime = new SYSTEMTIME();
				NativeAPI.GetSystemTime(ref curTime);
				NativeAPI.SetSystemTime(ref curTime);
			}

			// Flushed whether or not a matching time zone was found.
			COMHelper.FlushRegistry();
		}

		/// <summary>Change the time zone name 'UTC' to 'GMT'.</summary>
		protected virtual string ChangeWrongZeroTimeZoneAbbreviation(string timeZoneDisplayName)
		{
			return ReplaceUtcWithGmt(timeZoneDisplayName);
		}

		#region Replace UTC by GMT
		/// <summary>Replace UTC with GMT.</summary>
		protected string ReplaceUtcWithGmt(string timeZoneDisplayName)
		{
			const string Utc = "UTC";
			const string Gmt = "GMT";

			// Only names starting with "UTC" are changed, but Replace then changes every "UTC" in
			// the string, e.g. "UTC+02:00 UTC area" becomes "GMT+02:00 GMT area".
			if (timeZoneDisplayName.StartsWith(Utc))
			{
				return timeZoneDisplayName.Replace(Utc, Gmt);
			}
			else
			{
				return timeZoneDisplayName;
			}
		}

		protected string ReplaceGmtWithUtc(string timeZoneDisplayName)
		{
			const string Utc = "UTC";
			const string Gmt = "GMT";

			if (timeZoneDisplayName.StartsWith(Gmt))
			{
				return timeZoneDisplayName.Replace(Gmt, Utc);
			}
			else
			{
				return timeZoneDisplayName;
			}
		}
		#endregion

		/// <summary>Determines whether the specified standard name supports daylight saving time.</summary>
		private bool SupportsDaylightSavingTime(string standardName)
		{
			// The argument is matched against DisplayName, not StandardName; the first entry wins
			// and no match gives false.
			TimeZoneInfoCF tzi = Enumerable.FirstOrDefault(SystemTimeZoneInfos, t => t.DisplayName == standardName);
			
			if (tzi != null)
			{
				return tzi.SupportsDaylightSavingTime;
			}
			return false;
		}
		
		protected virtual void SetSystemRegion(string timeRegionName)
		{
			if (timeRegionName == String.Empty)
			{
				return;
			}

			// Linear search by FriendlyName in cultureInfoList, which InitializeCultureInfoList
			// must have filled; the first match is applied and no match changes nothing.
			foreach (CultureInfoWrapper cultureInfo in cultureInfoList)
			{
				if (cultureInfo.FriendlyName == timeRegionName)
				{
					SetSystemRegion(cultureInfo.CultureInfo);
					break;
				}
			}
		}

		/// <summary>Sets the region with locale id.</summary>
		protected virtual void SetSystemRegion(CultureInfo cultureInfo)
		{
			SetSystemRegion(cultureInfo.LCID);
		}

		/// <summary>Sets the region with locale id.</summary>
		private void SetSystemRegion(int lcid)
		{
			// LCID 0 is treated as "no region configured" and ignored.
			if (lcid == 0)
			{
				return;
			}

			NativeAPI.SetUserDefaultLCID((ulong)lcid);
            // Clears the current culture's cached data so later formatting picks up the new user
            // locale.
            CultureInfo.CurrentCulture.ClearCachedData();
		}

        private IList<string> GetSystemTimeZoneDisplayNames()
        {
            return SystemTimeZoneDisplayNames;
        }

        private string GetCurrentSystemTimeZoneDisplayName()
        {
            string standardName = GetCurrentTimeZoneStandardName();
            string displayName;
            // The OS reports only the standard name, which is mapped to a display name; an unknown
            // name yields an empty string.
            if (StandardNamesWithDisplayNames.TryGetValue(standardName, out displayName))
            {
                return displayName;
            }

            return string.Empty;
        }

        private IList<string> SystemTimeZoneDisplayNames
	    {
	        get
	        {
	            // Built and sorted once with TimeZoneComparer, with one entry per distinct
	            // standard name.
	            return systemTimeZoneDisplayNames ?? (systemTimeZoneDisplayNames = SortTimeZoneByDisplayName(StandardNamesWithDisplayNames.Values.ToList()));
	        }
	    }

        private IDictionary<string, string> StandardNamesWithDisplayNames
        {
            get { return standardNamesWithDisplayNames ?? (standardNamesWithDisplayNames = GetStandardNamesWithDisplayNames()); }
        }

        private IDictionary<string, string> GetStandardNamesWithDisplayNames()
        {
            var standardNamesWithDisplayNames = new Dictionary<string, string>();
            // The Where predicate runs lazily against the dictionary being filled, so when two
            // entries share a standard name only the first display name is kept.
            foreach(var tzi in SystemTimeZoneInfos.Where(t => !standardNamesWithDisplayNames.Keys.Contains(t.StandardName)))
            {
                standardNamesWithDisplayNames.Add(tzi.StandardName, tzi.DisplayName);
            }
            return standardNamesWithDisplayNames;
        }

        protected virtual IList<TimeZoneInfoCF> GetTimeZoneInfos()
        {
            List<TimeZoneInfoCF> timeZoneInfos = new List<TimeZoneInfoCF>();
            using (RegistryKey timeZoneRegistryKey = OpenTimeZoneRegistryKey())
            {
                string[] subkeyNames = timeZoneRegistryKey.GetSubKeyNames();
                for (int i = 0; i < subkeyNames.Length; i++)
                {
                    using (RegistryKey curRegSubKey = timeZoneRegistryKey.OpenSubKey(subkeyNames[i]))
                    {
                        if (curRegSubKey == null)
                        {
                            continue;
                        }

                        var displayName = curRegSubKey.GetValue("Display");
                        if (displayName == null)
                        {
                            continue;
                        }

                        string displayNameAsString = displayName.ToString();
                        // Entries with an empty display name or missing standard name are left
                        // out, so every listed entry has both names.
                        if (string.IsNullOrEmpty(displayNameAsString))
                        {
                            continue;
                        }

                        var timeZoneInformation = getTimeZoneInformation(curRegSubKey);
                        if (string.IsNullOrEmpty(timeZoneInformation.StandardName))
                        {
                            continue;
                        }

                        // In TIME_ZONE_INFORMATION a transition month of 0 means no transition, so
                        // either date being set marks the zone as observing daylight saving time.
                        bool dayLightDateWasSet = timeZoneInformation.DaylightDate.month != 0;
                        bool standardDateWasSet = timeZoneInformation.StandardDate.month != 0;
                        bool supportsDaylightSavingTime = dayLightDateWasSet || standardDateWasSet;

                        TimeZoneInfoCF tzi = new TimeZoneInfoCF
                        {
                                Id = -1,
                                DisplayName = displayNameAsString,
                                StandardName = timeZoneInformation.StandardName,
                                SupportsDaylightSavingTime = supportsDaylightSavingTime,
                        };
                        timeZoneInfos.Add(tzi);
                    }
                }
            }
            return timeZoneInfos;
        }

        private List<string> SortTimeZoneByDisplayName(IList<string> systemTimeZoneIds)
        {
            List<string> systemTimeZones = systemTimeZoneIds.ToList();
            systemTimeZones.Sort(new TimeZoneComparer());
            return systemTimeZones;
        }

	    protected virtual string GetCurrentTimeZoneStandardName()
        {
            TIME_ZONE_INFORMATION timeZoneInformation;
            NativeAPI.GetTimeZoneInformation(out timeZoneInformation);
            return timeZoneInformation.StandardName;
        }

		/// <summary>
		/// Backed by the SPI_SETWINDOWSTIMEFLAG DWORD under GDI SystemMetrics; only a stored value
		/// of 1 reads as true, and a missing key or value reads as false.
		/// </summary>
		protected virtual bool AdjustForDaylightSaving
		{
			get 
			{
				object value = null;
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"System\GDI\SystemMetrics", true))
				{
					if (key != null)
					{
						value = key.GetValue("SPI_SETWINDOWSTIMEFLAG");
					}
				}

				if (value != null && (int)value == 1)
				{
					return true;
				}

				return false;	
			}
		
			set
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"System\GDI\SystemMetrics", true))
				{
					int setValue;
					if (value)
					{
						setValue = 1;
					}
					else
					{
						setValue = 0;
				
					}

					// The setter never creates the key; if it is missing the value is silently not
					// written.
					if (key != null)
					{
						key.SetValue("SPI_SETWINDOWSTIMEFLAG", setValue, RegistryValueKind.DWord);
					}
				}
			}
		}

        /// <summary>
        /// Virtual so derived classes can supply the clock; SetSystemDateTime uses it to compare
        /// daylight saving states.
        /// </summary>
        protected virtual DateTime LocalTime
        {
			get
			{
                return DateTime.Now;
			}
        }

		#region IDateTimeEditService Members

		void IDateTimeEditService.Run()
		{
			Run();
		}

		void IDateTimeEditService.LegacyShowChangeDateTimeDialog()
		{
			ShowChangeDateTimeDialog();
		}

		void IDateTimeEditService.SetSystemDateTime(DateTime dateTime)
		{
			SetSystemDateTime(dateTime);
		}

		void IDateTimeEditService.ShowChangeTimeZoneDialog()
		{
			ShowChangeTimeZoneDialog();
		}

		void IDateTimeEditService.SetSystemTimeZone(int id, string timeZoneDisplayName)
		{
			SetSystemTimeZone(id, timeZoneDisplayName);
		}

        IList<string> IDateTimeEditService.GetSystemTimeZoneDisplayNames()
        {
            return GetSystemTimeZoneDisplayNames();
        }

	    string IDateTimeEditService.CurrentSystemTimeZoneDisplayName
	    {
	        get { return GetCurrentSystemTimeZoneDisplayName(); }
	    }

	    bool IDateTimeEditService.SupportsDaylightSavingTime(string standardName)
	    {
	        return SupportsDaylightSavingTime(standardName);
	    }

		void IDateTimeEditService.SetSystemRegion(string region)
		{
			SetSystemRegion(region);
		}

		void IDateTimeEditService.SetSystemRegion(int lcid)
		{
			SetSystemRegion(lcid);
		}
		IList<CultureInfoWrapper> IDateTimeEditService.CultureInfoList
		{
			get
			{
				return cultureInfoList;
			}
		}
		CultureInfoWrapper IDateTimeEditService.CurrentCultureInfo
		{
			get
			{
				return currentCultureInfo;
			}
		}
		string IDateTimeEditService.TimeZoneOSId
		{
			get { return GetCurrentSystemTimeZoneDisplayName(); }
			// The setter passes -1 as the id and the value as a display name, matching what the
			// getter returns.
			set { SetSystemTimeZone(-1, value); }
		}

		void IDateTimeEditService.SetRegion(CultureInfo culture, bool useUserOverride)
		{
			// The useUserOverride argument does not reach the region change; only the culture's
			// LCID is applied.
			SetSystemRegion(culture);
		}

		void IDateTimeEditService.SaveSettingsToFile()
		{
			COMHelper.FlushRegistry();
		}

		bool IDateTimeEditService.AdjustForDaylightSaving 
		{
			get { return AdjustForDaylightSaving; }
			set { AdjustForDaylightSaving = value; }
		}

        DateTime IDateTimeEditService.LocalTime
        {
        	get { return LocalTime; }
        }

		event EventHandler IDateTimeEditService.SystemTimeChanged
		{
			add { SystemTimeChanged += value; }
			remove { SystemTimeChanged -= value; }
		}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			// Stops the listener thread, which ends on its own within about one wait timeout.
			Dispose();
		}

        #endregion
    }
}
