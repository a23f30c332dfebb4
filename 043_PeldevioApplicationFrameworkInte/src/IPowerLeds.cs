namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The panel's power LEDs, as the backlight service hands them out (IBacklightService.PowerLeds).
    /// Its implementers hold the red, green and blue intensities and the blink frequency in
    /// different number types, and no caller reads them through this contract.
    /// </summary>
    public interface IPowerLeds
    {
    }
}
