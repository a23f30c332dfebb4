using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Database.Services
{
    /// <summary>
    /// The roots of the media the backup dialogs wait for: the USB drive and the SD card.
    /// </summary>
    public static class BackupRestoreSettings
    {
        public static string ExportPath => @"\Hard Disk";

        public static string ExportPathSD => TerminalHelper.FirstStorageCardPath;
    }
}
