/*
 * Holds a time zone's three int bias values with its standard and daylight SYSTEMTIME dates.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
	public struct RegTimeZoneInfo
	{
		public int Bias;
		public int StandardBias;
		public int DaylightBias;
		public SYSTEMTIME StandardDate;
		public SYSTEMTIME DaylightDate;
	}
}
