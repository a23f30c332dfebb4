/*
 * Turns a DateTime into display text for one of four formats. CreateTimeString dispatches to
 * helpers that combine the current culture's short or long date and time patterns with an optional
 * abbreviated day-name prefix. Every result except YearMonthDayTime follows the current culture's
 * patterns.
 */
using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Helper class for creating date time strings
    /// </summary>
    public static class DateTimeStringHelper
    {
		/// <summary>
		/// Format the datetime according to the specified display format
		/// </summary>
		/// <param name="dateTime">The datetime</param>
		/// <param name="displayFormat">The display format</param>
		/// <param name="showSeconds">Include seconds in the time part</param>
		/// <param name="showDayOfWeek">Include the day of week in the displayed date</param>
		public static string CreateTimeString(DateTime dateTime, Interfaces.DateTimeDisplayFormat displayFormat, bool showSeconds, bool showDayOfWeek = false)
		{
			switch (displayFormat)
			{
				case Interfaces.DateTimeDisplayFormat.DateAndTime:
					return GetDateAndTimeText(dateTime, showSeconds, showDayOfWeek);
				case Interfaces.DateTimeDisplayFormat.Date:
					return GetDateText(dateTime, showDayOfWeek);
				case Interfaces.DateTimeDisplayFormat.Time:
					// The Time format still honours showDayOfWeek, so the day name can be prefixed
					// to a time with no date.
					return GetTimeText(dateTime, showSeconds, showDayOfWeek);
				case Interfaces.DateTimeDisplayFormat.YearMonthDayTime:
					// Fixed pattern with a four-digit year, two-digit month and day and 24-hour
					// time; in .NET custom formats ':' is still replaced by the culture's time
					// separator.
					return dateTime.ToString(showSeconds ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm");
				// Unrecognised format values produce an empty string rather than an exception.
				default:
					return string.Empty;
			}
		}		

		public static string GetLocalDayOfWeek(DayOfWeek dayOfWeek)
		{
			// The name comes from the current culture, so the prefix changes with the thread's
			// culture.
			return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(dayOfWeek);
		}

		public static string GetTimeText(DateTime dateTime, bool showSeconds, bool showDayOfWeek)
		{
			// The four branches cover every showSeconds/showDayOfWeek combination: the long time
			// pattern supplies seconds and the short one omits them.
			if (showSeconds && showDayOfWeek)
				return string.Format("{0}, {1}", GetLocalDayOfWeek(dateTime.DayOfWeek), dateTime.ToLongTimeString());
			else if (showSeconds)
				return dateTime.ToLongTimeString();
			else if (showDayOfWeek)
				return string.Format("{0}, {1}", GetLocalDayOfWeek(dateTime.DayOfWeek), dateTime.ToShortTimeString());
			else
				return dateTime.ToShortTimeString();
		}

		public static string GetDateText(DateTime dateTime, bool showDayOfWeek)
		{
			if (showDayOfWeek)
				return string.Format("{0}, {1}", GetLocalDayOfWeek(dateTime.DayOfWeek), dateTime.ToShortDateString());
			else
				return dateTime.ToShortDateString();
		}

		public static string GetDateAndTimeText(DateTime dateTime, bool showSeconds, bool showDayOfWeek)
		{
			// DateTime.ToString() with no format uses the general pattern (short date plus long
			// time), which is how seconds are included here.
			if (showSeconds && showDayOfWeek)
				return string.Format("{0}, {1}", GetLocalDayOfWeek(dateTime.DayOfWeek), dateTime.ToString());
			else if (showSeconds)
				return dateTime.ToString();
			else if (showDayOfWeek)
				return string.Format("{0}, {1} {2}", GetLocalDayOfWeek(dateTime.DayOfWeek), dateTime.ToShortDateString(), dateTime.ToShortTimeString());
			else
				return string.Format("{0} {1}", dateTime.ToShortDateString(), dateTime.ToShortTimeString());
		}
    }
}
