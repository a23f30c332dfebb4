/*
 * Show and hide values, with Hide and Show as aliases of 0 and 1.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum ShowOnScreenKeyboardFlags
    {
        SIPF_OFF = 0x00000000,
        SIPF_ON = 0x00000001,
        Hide = SIPF_OFF,
        Show = SIPF_ON
    }
}
