using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database.Services;
#if VNEXT_TARGET
using GlobalsCoreAPI = Peldevio.ApplicationFramework.Interfaces.ISettings;
#else
#endif

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseBackupSdDialog : DatabaseBackupDialog
    {
        public DatabaseBackupSdDialog(bool showCancelButton) :
            base(showCancelButton)
        {
            this.IncrementFileName = false;
        }

        protected override string WaitingForCardMessage => TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
        public override string ExportPath => BackupRestoreSettings.ExportPathSD;
        public override string ExportFolder => "SD";
    }
}
