/*
 * Commands for GetRawInputDeviceInfo that select either the device name or the RID_DEVICE_INFO
 * structure.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum RawInputDeviceCommand : uint
    {
        RIDI_DEVICENAME = 0x20000007,
        RIDI_DEVICEINFO = 0x2000000b,
    }
}
