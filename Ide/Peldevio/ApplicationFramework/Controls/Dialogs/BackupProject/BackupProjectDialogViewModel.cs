using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.BackupProject
{
    /// <summary>
    /// What the backup question before a project conversion or a target change shows.
    /// </summary>
    public class BackupProjectDialogViewModel
    {
        public BackupProjectDialogViewModel()
        {
        }

        public BackupProjectDialogViewModel(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// The project file the question is about; null when none was given.
        /// </summary>
        public string FilePath { get; }

        public string DialogTitle { get; set; }

        public string InformationDescription { get; set; }

        public string ProjectBackupRecommendedDescription { get; set; }

        public bool ShowAdditionalInformation { get; set; }

        public string AdditionalInformationText { get; set; }

        public IList<IConversionNotification> ConversionNotifications { get; set; }
    }
}
