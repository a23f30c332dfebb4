/*
 * Raw input device kinds: mouse 0, keyboard 1 and other HID 2.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum RawInputDeviceType : uint
    {
        RIM_TYPEMOUSE = 0,
        RIM_TYPEKEYBOARD = 1,
        RIM_TYPEHID = 2
    }
}
