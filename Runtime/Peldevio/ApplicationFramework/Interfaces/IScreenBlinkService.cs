/*
 * Informed when a control's blink interval or blink enabled state changes, with the old and new
 * intervals.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenBlinkService
    {
        void BlinkIntervalChanged(object control, bool isBlinkEnabled, int oldBlinkInterval, int newBlinkInterval);
        void IsBlinkEnabledChanged(object control, bool isBlinkEnabled, int blinkInterval);     
    }
}
