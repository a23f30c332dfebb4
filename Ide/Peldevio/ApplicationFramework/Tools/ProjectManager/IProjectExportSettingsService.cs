/*
 * Each publish option has a Default value and a current value, and ReadyToRun has separate
 * defaults for test and production mode. Both methods take the same production-mode flag.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Provides the settings used when exporting a project.
    /// </summary>
    public interface IProjectExportSettingsService
    {
        bool DefaultPublishReadyToRunTestMode { get; }
        bool DefaultPublishReadyToRunProductionMode { get; }
        bool PublishReadyToRun { get; }
        bool DefaultPublishSingleFile { get; }
        bool PublishSingleFile { get; }
        bool DefaultPublishSelfContained { get; }
        bool PublishSelfContained { get; }
        bool DefaultPublishTrimmed { get; }
        bool PublishTrimmed { get; }

        /// <summary>
        /// The production-mode flag selects which defaults apply when the user is asked.
        /// </summary>
        bool RequestUserPreferences(bool isProductionMode);
        void SetDefaultSettingsBasedOnBuildMode(bool isProductionMode);
    }
}
