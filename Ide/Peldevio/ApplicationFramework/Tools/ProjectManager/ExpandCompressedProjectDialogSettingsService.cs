/*
 * Reads the expand dialog's default destination folder from the user settings on each access, and
 * always allows the user to pick a different destination folder.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class ExpandCompressedProjectDialogSettingsService : IExpandCompressedProjectDialogSettingsService
    {
        private string DestinationFilePath
        {
            get
            {
                ExpandCompressedProjectSettings settings = Core.Api.Service.ServiceContainerCF.GetService<IFileSettingsService>().LoadUserSettings<ExpandCompressedProjectSettings>();
                // Returns an empty string when no settings were saved or the saved folder path is
                // null or empty, so callers never receive null.
                return (settings != null && !string.IsNullOrEmpty(settings.DestinationFolderPath))
                    ? settings.DestinationFolderPath
                    : string.Empty;
            }
        }
        bool IExpandCompressedProjectDialogSettingsService.IsDestinationFolderSelectionEnabled { get { return true; } }
        string IExpandCompressedProjectDialogSettingsService.DestinationFolderPath { get { return DestinationFilePath; } }
    }
}
