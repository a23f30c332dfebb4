/*
 * Holds the four publish options for a project export and lets the user adjust them in a modal
 * dialog. RequestUserPreferences first resets the options to the defaults for the build mode and
 * seeds a view model with them. It copies the view model back only when the dialog is not
 * cancelled. The same defaults are exposed through the interface, so callers can read or reapply
 * them without showing the dialog.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal sealed class ProjectExportSettingsService : IProjectExportSettingsService
    {
        /// <summary>
        /// Only ReadyToRun differs by build mode; the single-file, self-contained and trimmed
        /// defaults are the same in both modes.
        /// </summary>
        private const bool DefaultPublishReadyToRunDev = false;
        private const bool DefaultPublishReadyToRunProd = true;
        private const bool DefaultPublishSingleFile = false;
        private const bool DefaultPublishSelfContained = true;
        private const bool DefaultPublishTrimmed = false;

        public bool PublishReadyToRun { get; private set; }
        public bool PublishSingleFile { get; private set; }
        public bool PublishSelfContained { get; private set; }
        public bool PublishTrimmed { get; private set; }

        /// <summary>
        /// Returns true to continue publishing and false to cancel. Defaults are applied before the
        /// dialog opens, so after a cancel the properties hold the defaults, not the values from an
        /// earlier call.
        /// </summary>
        public bool RequestUserPreferences(bool isReadyToRunProdMode)
        {
            SetDefaultSettingsBasedOnBuildMode(isReadyToRunProdMode);

            var vm = new ExportGapViewModel(PublishReadyToRun, PublishSingleFile, PublishSelfContained, PublishTrimmed);
            var window = new ExportGapWindow(vm);
            window.MakeMainWindowOwner();
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            var result = window.ShowDialog();

            const bool CancelPublishProcess = false;
            const bool ContinuePublishProcess = true;

            // ShowDialog returns a nullable bool, so only an explicit false counts as a cancel; a
            // null result continues and copies the view model values.
            var publishCancelled = result == CancelPublishProcess;

            if (publishCancelled)
            {
                return CancelPublishProcess;
            }
            else
            {
                PublishReadyToRun = vm.PublishReadyToRun;
                PublishSingleFile = vm.PublishSingleFile;
                PublishSelfContained = vm.PublishSelfContained;
                PublishTrimmed = vm.PublishTrimmed;

                return ContinuePublishProcess;
            }
        }

        private void SetDefaultSettingsBasedOnBuildMode(bool isReadyToRunProdMode)
        {
            // Example: passing true gives ReadyToRun true, and passing false gives ReadyToRun
            // false.
            PublishReadyToRun = isReadyToRunProdMode ? DefaultPublishReadyToRunProd : DefaultPublishReadyToRunDev;
            PublishSingleFile = DefaultPublishSingleFile;
            PublishSelfContained = DefaultPublishSelfContained;
            PublishTrimmed = DefaultPublishTrimmed;
        }

        /// <summary>
        /// The test-mode default maps to the dev constant.
        /// </summary>
        bool IProjectExportSettingsService.DefaultPublishReadyToRunTestMode => DefaultPublishReadyToRunDev;
        bool IProjectExportSettingsService.DefaultPublishReadyToRunProductionMode => DefaultPublishReadyToRunProd;
        bool IProjectExportSettingsService.DefaultPublishSingleFile => DefaultPublishSingleFile;
        bool IProjectExportSettingsService.DefaultPublishSelfContained => DefaultPublishSelfContained;
        bool IProjectExportSettingsService.DefaultPublishTrimmed => DefaultPublishTrimmed;
        void IProjectExportSettingsService.SetDefaultSettingsBasedOnBuildMode(bool isReadyToRunProdMode) => SetDefaultSettingsBasedOnBuildMode(isReadyToRunProdMode);
    }
}
