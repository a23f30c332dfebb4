using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// Names of actions the cross reference finders and the legacy action validator look for: the
    /// names the actions' attributes give them (see ActionConstants and the action declarations).
    /// </summary>
    public static class PeldevioActionNames
    {
        /// <summary>The IP settings dialog of older panels (INetworkService.LegacyShowIpSettings).</summary>
        public const string OPEN_IP_SETTINGS = ActionConstants.ShowIpSettingsResourceKey;

        /// <summary>IBacklightService.ShowBacklightSettings.</summary>
        public const string OPEN_BACKLIGHT_SETTINGS = ActionConstants.ShowBacklightSettingsActionResourceKey;

        /// <summary>IDateTimeEditService's Set Date and Time action.</summary>
        public const string OPEN_SET_DATE_AND_TIME = ActionConstants.SetDateAndTimeActionResourceKey;

        /// <summary>No action declaration shows this name: it stands as its own name.</summary>
        public const string PRINT_RECIPE_INFO = "PRINT_RECIPE_INFO";

        /// <summary>IPrintScreenService.PrintCurrentScreen.</summary>
        public const string PRINT_SCREEN = ActionConstants.PrintScreenActionResourceKey;

        /// <summary>The global controller's Change Active Controllers action.</summary>
        public const string CHANGE_ACTIVE_CONTROLLERS = ActionConstants.ChangeActiveControllersActionResourceKey;
    }
}
