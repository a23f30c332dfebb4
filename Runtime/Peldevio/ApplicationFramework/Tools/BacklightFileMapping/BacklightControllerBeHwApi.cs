// Stand-in for the backlight functions of the panel's hardware API: this machine has no backlight, so the settings are kept here.
namespace Peldevio.ApplicationFramework.Tools.BacklightFileMapping
{
    /// <summary>
    /// The controller used when the hardware API handles the backlight (BeHwApiEx.UseBeHwApiForBacklightFunctions).
    /// </summary>
    public class BacklightControllerBeHwApi : BacklightController
    {
    }
}
