using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Commands;

namespace Peldevio.ApplicationFramework.Controls.Commands
{
    /// <summary>
    /// The appearance commands (font, fill, effects) of the active designer, as the global command
    /// service hands them on.
    /// </summary>
    public static class AppearanceCommandFacade
    {
        public static AppearanceCommands Instance
        {
            get
            {
                var globalCommandService = ServiceContainerCF.GetServiceSafe<IGlobalCommandService>();
                return globalCommandService != null ? globalCommandService.AppearanceCommands as AppearanceCommands : null;
            }
        }
    }
}
