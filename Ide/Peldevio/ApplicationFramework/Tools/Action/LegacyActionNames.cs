using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// The actions the legacy action validator reports: those whose function moved to the system
    /// settings, and the print actions that still carry a legacy parameter.
    /// </summary>
    public static class LegacyActionNames
    {
        public static IEnumerable<string> getLegacyActionNames()
        {
            yield return PeldevioActionNames.OPEN_IP_SETTINGS;
            yield return PeldevioActionNames.OPEN_BACKLIGHT_SETTINGS;
            yield return PeldevioActionNames.OPEN_SET_DATE_AND_TIME;
            yield return PeldevioActionNames.PRINT_RECIPE_INFO;
            yield return PeldevioActionNames.PRINT_SCREEN;
        }
    }
}
