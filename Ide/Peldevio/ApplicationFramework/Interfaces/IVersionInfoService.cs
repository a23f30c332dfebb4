namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides meta data for the Version Info control.
    /// </summary>
    public interface IVersionInfoService
    {
        /// <summary>
        /// Show or hide the version info on startup
        /// </summary>
        void ShowVersionInfoOnStartup();
    }
}
