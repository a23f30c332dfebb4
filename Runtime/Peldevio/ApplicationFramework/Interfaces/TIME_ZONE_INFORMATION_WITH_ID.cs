using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// One entry of the panel's time zone list (NativeAPI.GetTimeZoneList), in its native layout:
    /// the time zone's id and display name, then its record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TIME_ZONE_INFORMATION_WITH_ID
    {
        public uint Id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string DisplayName;
        public TIME_ZONE_INFORMATION TimeZoneInformation;
    }
}
