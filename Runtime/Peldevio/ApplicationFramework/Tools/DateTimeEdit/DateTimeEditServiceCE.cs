using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
	public class DateTimeEditServiceCE
		: DateTimeEditServiceCE6
	{
		protected override void SetSystemTimeZone(int id, string timeZoneDisplayName)
		{
			if (id < 0 && !String.IsNullOrEmpty(timeZoneDisplayName))
			{
				id = GetTimeZoneIdByDisplayName(timeZoneDisplayName);
			}

			if (id < 0)
			{
				return;
			}

			SYSTEMTIME systemTime = new SYSTEMTIME();
			NativeAPI.GetSystemTime(ref systemTime);

			NativeAPI.SetTimeZoneInformationByID(Convert.ToUInt32(id));

			//Call onto the system class to notify about the changed system time after the timezone changed. Normally,
			//this would have happen if we called NativeAPI.SetSystemTime first.  However, processing the next conditional
			//independently in the following fashion solves an issue where the system polling thread is
			//triggered to start running even though the timezone cache on the device still contains the old value.
			//(Until the device is rebooted)
			if (m_SystemTimeChanged != null)
			{
				m_SystemTimeChanged(this, EventArgs.Empty);
			}

			if (NativeAPI.SetSystemTime(ref systemTime))
			{
				COMHelper.FlushRegistry();
			}
		}

		protected override void ListenForSystemTimeChanged()
		{
			bool timeAdjusted;
			SYSTEMTIME firstSystemTime = new SYSTEMTIME();
			SYSTEMTIME secondSystemTime = new SYSTEMTIME();
			TimeSpan interval;

			while (m_IsSystemTimeChangedThreadRunning)
			{
				NativeAPI.GetSystemTime(ref firstSystemTime);
			    //Take samples of our time (two seconds apart). After the 2 second wait, get our current time
				//and compare them to see if a time change occurred.
				DateTime firstTime = GetDateTimeFromSystemTime(firstSystemTime);
				System.Threading.Thread.Sleep(2 * 1000);
				NativeAPI.GetSystemTime(ref secondSystemTime);
				DateTime secondTime = GetDateTimeFromSystemTime(secondSystemTime);

				interval = firstTime - secondTime;

				timeAdjusted = Math.Abs(interval.TotalMilliseconds) > 3000;

				if (timeAdjusted)
				{
					FireSystemTimeChanged();
				}
			}

			m_SystemTimeChangedThread = null;
		}

		private int GetTimeZoneIdByDisplayName(string timeZoneDisplayName)
		{
			TimeZoneInfoCF info = SystemTimeZoneInfos.FirstOrDefault(i => i.DisplayName == timeZoneDisplayName);

			if (info != null)
			{
				return info.Id;
			}
			
			return -1;
		}
	
		protected override string ChangeWrongZeroTimeZoneAbbreviation(string timeZoneDisplayName)
		{
			//Software uses GMT for 0 time zone, but PocketPC6 doesn't allow it
			//Hence replace it with UTC when getting value. It is only visible to user
			return ReplaceGmtWithUtc(timeZoneDisplayName);
		}

		protected override IList<TimeZoneInfoCF> GetTimeZoneInfos()
		{
			List<TimeZoneInfoCF> timeZoneInfos = new List<TimeZoneInfoCF>();

			IntPtr pTimeZoneInfos = IntPtr.Zero;

			int timeZoneInformationSize = Marshal.SizeOf(typeof(TIME_ZONE_INFORMATION_WITH_ID));

			UInt32 count = NativeAPI.GetTimeZoneList(IntPtr.Zero, 0);

			pTimeZoneInfos = Marshal.AllocHGlobal(Convert.ToInt32(count) * timeZoneInformationSize);

			NativeAPI.GetTimeZoneList(pTimeZoneInfos, count);

			IntPtr pCurrentTimeZoneInfo = pTimeZoneInfos;

			for (Int32 i = 0; i < count; i++)
			{
				//Dereference the pointer to the id
				TIME_ZONE_INFORMATION_WITH_ID timeZoneInformationWithId = (TIME_ZONE_INFORMATION_WITH_ID)Marshal.PtrToStructure(pCurrentTimeZoneInfo, typeof(TIME_ZONE_INFORMATION_WITH_ID));

				TimeZoneInfoCF timeZoneInfo = new TimeZoneInfoCF()
				                              	{
				                              		Id = Convert.ToInt32(timeZoneInformationWithId.Id),
				                              		DisplayName = timeZoneInformationWithId.DisplayName,
				                              		StandardName = timeZoneInformationWithId.TimeZoneInformation.StandardName,
				                              		SupportsDaylightSavingTime = timeZoneInformationWithId.TimeZoneInformation.DaylightBias != 0 || timeZoneInformationWithId.TimeZoneInformation.StandardBias != 0
				                              	};

				timeZoneInfos.Add(timeZoneInfo);

				//Increment the pointer position by the size of the time zone structure
				pCurrentTimeZoneInfo = new IntPtr(pCurrentTimeZoneInfo.ToInt64() + timeZoneInformationSize);
			}

			//Free the unmanaged struct now that we are finished with it
			Marshal.FreeHGlobal(pTimeZoneInfos);

			return timeZoneInfos;
		}

		private static DateTime GetDateTimeFromSystemTime(SYSTEMTIME systemTime)
		{
			return new DateTime(systemTime.year,
								systemTime.month,
								systemTime.day,
								systemTime.hour,
								systemTime.minute,
								systemTime.second,
								systemTime.milliseconds);
		}

		protected override bool IsLocaleSupported(int lcid)
		{
			//We do not support locales that PocketPc 6 does not natively support.
			return !UnsupportedLocales.Contains(lcid);
		}

		private readonly int[] UnsupportedLocales = new[] {
			0x47A,0x44D,0x46D,0x451,0x47E,0x141A,0x483,0x452,0x462,0x83C,
			0x484,0x468,0x42E,0x470,0x45D,0x46F,0x453,0x46E,0x454,0x481,
			0x44C,0x850,0x47C,0x43A,0x461,0x46C,0x482,0x448,0x48C,0x486,
			0x46B,0x86B,0xC6B,0x417,0x487,0x485,0x45B,0x428,0x442,0x432,
			0x85F,0x480,0x488,0x434,0x46A,0x435,0x301A,0x2C1A,0x45E,0x845,
			0x445,0x465,0x447,0x439,0x42B,0x437,0x43F,0x44B,0x457,0x44E,
			0x446,0x463,0x44F,0x45A,0x449,0x44A
		};
	}
}
