using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The power LEDs of a panel (red, green and blue, and their blinking), as the backlight service hands them out.
    /// </summary>
    public interface IPowerLeds
    {
        event EventHandler RedIntensityChanged;

        event EventHandler GreenIntensityChanged;

        event EventHandler BlueIntensityChanged;

        event EventHandler BlinkFrequencyChanged;
    }
}
