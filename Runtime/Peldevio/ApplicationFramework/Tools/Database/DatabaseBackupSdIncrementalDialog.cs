using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database.Services;
#if VNEXT_TARGET
using GlobalsCoreAPI = Peldevio.ApplicationFramework.Interfaces.ISettings;
#else
#endif

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseBackupSdIncrementalDialog : DatabaseBackupDialog
    {

        public DatabaseBackupSdIncrementalDialog(bool showCancelButton) :
            base(showCancelButton)
        {
            this.IncrementFileName = true;
        }

        protected override string WaitingForCardMessage => TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
        public override string ExportPath => BackupRestoreSettings.ExportPathSD;
        public override string ExportFolder => "SDWriting";
    }
}
