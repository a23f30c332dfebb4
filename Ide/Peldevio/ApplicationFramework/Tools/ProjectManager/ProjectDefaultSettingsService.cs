using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project default settings service serves as a connection class to the constants
    /// for project creation
    /// </summary>
    public class ProjectDefaultSettingsService : IProjectDefaultSettingsService
    {
        /// <summary>
        /// Gets a value indicating whether the display backlight should automatically
        /// turn off after a period of inactivity.
        /// </summary>
        bool IProjectDefaultSettingsService.AutomaticallyTurnOfBacklight
        {
            // New projects default to turning the backlight off automatically.
            get { return true; }
        }
    }
}
