/*
 * Holds four publish options for a project export and lets the user edit them in a modal dialog.
 * RequestUserPreferences first resets the options, taking ReadyToRun from the caller, then seeds
 * an ExportGapViewModel with them and shows ExportGapWindow. The view model's values are copied
 * back only when the dialog returns true. The interface members expose the default values and the
 * reset step.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal sealed class ProjectExportSettingsService : IProjectExportSettingsService
    {
        private const bool DefaultPublishReadyToRunProductionMode = true;
        private const bool DefaultPublishReadyToRunTestMode = false;
        private const bool DefaultPublishSingleFile = false;
        private const bool DefaultPublishSelfContained = true;
        private const bool DefaultPublishTrimmed = false;

        private bool _publishReadyToRun;
        private bool _publishSingleFile;
        private bool _publishSelfContained;
        private bool _publishTrimmed;

        public ProjectExportSettingsService()
        {
        }

        public bool PublishReadyToRun
        {
            get { return _publishReadyToRun; }
            private set { _publishReadyToRun = value; }
        }

        public bool PublishSingleFile
        {
            get { return _publishSingleFile; }
            private set { _publishSingleFile = value; }
        }

        public bool PublishSelfContained
        {
            get { return _publishSelfContained; }
            private set { _publishSelfContained = value; }
        }

        public bool PublishTrimmed
        {
            get { return _publishTrimmed; }
            private set { _publishTrimmed = value; }
        }

        /// <summary>
        /// Returns true when the user accepted and the properties hold the chosen values; returns
        /// false otherwise, leaving the defaults from the reset step in place.
        /// </summary>
        public bool RequestUserPreferences(bool publishReadyToRun)
        {
            SetDefaultSettingsBasedOnBuildMode(publishReadyToRun);

            ExportGapViewModel exportGapViewModel = new ExportGapViewModel(
                PublishReadyToRun,
                PublishSingleFile,
                PublishSelfContained,
                PublishTrimmed);

            bool exportGapWindowResult = true;

            ExportGapWindow exportGapWindow = new ExportGapWindow(exportGapViewModel);
            exportGapWindow.MakeMainWindowOwner();
            exportGapWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the window closes, so owner and start position must be set
            // before this call.
            bool? exportGapWindowDialogResult = exportGapWindow.ShowDialog();

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a refusal.
            if (exportGapWindowDialogResult != exportGapWindowResult)
            {
                // Action was not chosen
                return false;
            }

            // The view model was built from the reset values, so accepting an untouched dialog
            // stores those same defaults.
            PublishReadyToRun = exportGapViewModel.PublishReadyToRun;
            PublishSelfContained = exportGapViewModel.PublishSelfContained;
            PublishSingleFile = exportGapViewModel.PublishSingleFile;
            PublishTrimmed = exportGapViewModel.PublishTrimmed;
            return true;
        }

        private void SetDefaultSettingsBasedOnBuildMode(bool publishReadyToRun)
        {
            // Only ReadyToRun comes from the caller; the other three always revert to the
            // constants, discarding any earlier choice.
            PublishReadyToRun = publishReadyToRun;
            PublishSelfContained = DefaultPublishSelfContained;
            PublishSingleFile = DefaultPublishSingleFile;
            PublishTrimmed = DefaultPublishTrimmed;
        }

        #region IProjectExportSettingsService

        /// <summary>
        /// These values match the private constants above, so a changed default must be changed in
        /// both places.
        /// </summary>
        bool IProjectExportSettingsService.DefaultPublishReadyToRunTestMode => false;
        bool IProjectExportSettingsService.DefaultPublishReadyToRunProductionMode => true;
        bool IProjectExportSettingsService.DefaultPublishSingleFile => false;
        bool IProjectExportSettingsService.DefaultPublishSelfContained => true;
        bool IProjectExportSettingsService.DefaultPublishTrimmed => false;

        /// <summary>
        /// Lets callers reset the options without showing the dialog.
        /// </summary>
        void IProjectExportSettingsService.SetDefaultSettingsBasedOnBuildMode(bool publishReadyToRun)
        {
            SetDefaultSettingsBasedOnBuildMode(publishReadyToRun);
        }

        #endregion
    }
}
