/*
 * Holds two contracts for project export. The settings service gives defaults and current values
 * for ReadyToRun, single-file, self-contained and trimmed publishing, and only ReadyToRun has
 * separate test and production defaults. It can set defaults by build mode or ask the user,
 * returning a bool. The exporter writes a project to a folder asynchronously and returns a string.
 */
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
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
        bool RequestUserPreferences(bool isProductionMode);
        void SetDefaultSettingsBasedOnBuildMode(bool isProductionMode);
    }
    public interface IProjectExporter
    {
        Task<string> ExportProjectAsync(
            string targetPath,
            string toFolder,
            string applicationName,
            string executableName,
            ISystemRequirements systemRequirements);
    }
}
