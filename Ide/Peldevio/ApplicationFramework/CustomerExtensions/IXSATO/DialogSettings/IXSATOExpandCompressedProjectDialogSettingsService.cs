/*
 * Gives the expand-compressed-project dialog a destination folder, read once from the command line
 * service when this service is built, and keeps folder selection enabled.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DialogSettings
{
    using Interfaces;
    using ApplicationFramework.Resources.Texts;

    public class IXSATOExpandCompressedProjectDialogSettingsService : IExpandCompressedProjectDialogSettingsService
    {
        public IXSATOExpandCompressedProjectDialogSettingsService(ICommandLineService commandLineService)
        {

            // The switch argument is read only here; DestinationFolderPath returns this stored
            // value on every read.
            this._destinationFolderPath = commandLineService.GetSwitchArgumentParameter("");

            return;
        }

        bool IExpandCompressedProjectDialogSettingsService.IsDestinationFolderSelectionEnabled
        {
            get
            {

                // Enabled regardless of whether a folder came from the command line.
                return true;
            }
        }

        string IExpandCompressedProjectDialogSettingsService.DestinationFolderPath
        {
            get
            {

                return this._destinationFolderPath;
            }
        }

        private readonly string _destinationFolderPath;
    }
}
