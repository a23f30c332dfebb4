/*
 * Sequential Unicode struct holding Windows dynamic time zone data for marshalling; layout follows
 * field order, and the names are inline buffers of 32 or 128 characters.
 */
using System.Runtime.InteropServices;


namespace Peldevio.ApplicationFramework.Interfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DYNAMIC_TIME_ZONE_INFORMATION
    {
        public int Bias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string StandardName;
        public SYSTEMTIME StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DaylightName;
        public SYSTEMTIME DaylightDate;
        public int DaylightBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string TimeZoneKeyName;
        /// <summary>
        /// A managed bool marshals as a 4-byte Win32 BOOL by default.
        /// </summary>
        public bool DynamicDaylightTimeDisabled;
    }
}
