/*
 * Power state bit values; none of them is 0, so default(POWER_STATE) matches no member.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum POWER_STATE
    {
        POWER_STATE_ON        = 0x00010000,
        POWER_STATE_OFF       = 0x00020000,
        POWER_STATE_SUSPEND   = 0x00200000, 
        POWER_STATE_RESET     = 0x00800000,
    }
}
