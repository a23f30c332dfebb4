/*
 * Notification event codes with gaps: 3 to 6 and 8 have no name, so casting those ints gives
 * unnamed values.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum NOTIFICATION_EVENTS
    {
        NONE = 0,	
        TIME_CHANGE = 1,	
        SYNC_END = 2,	
        DEVICE_CHANGE = 7,	 
        RS232_DETECTED = 9, 
        RESTORE_END = 10, 
        WAKEUP = 11, 
        TZ_CHANGE = 12
    }
}
