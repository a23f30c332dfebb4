/*
 * Variant of the audit trail backup dialog that exports to an SD card. It keeps the audit export
 * folder, adds a fixed audit backup subpath and a card-insertion prompt, and turns file-name
 * incrementing on.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Globals;


namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    public class AuditTrailBackupToSdCardDialog : AuditTrailBackupDialog
    {
        public AuditTrailBackupToSdCardDialog(bool showCancelButton, bool useAsyncCopy = false)
            : base(showCancelButton, useAsyncCopy)
        {
            // Set after the base constructor has run; the project-restore variant sets this to
            // false.
            IncrementFileName = true;
        }

        protected  override string WaitingForCardMessage
        {
            get
            {
                // Uses the same translated prompt text as the project-restore variant.
                return TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
            }
        }

        public override string ExportPath
        {
            get
            {
                // A fixed subpath that starts with a backslash, separate from the restore
                // variant's folder.
                return "\\AuditTrailBackUpFolder";
            }
        }

        
        public override string ExportFolder
        {
            get
            {
                // Returns the same folder as AuditTrailBackupDialog.ExportFolder.
                return GlobalConstants.ExportAuditFolderPath;
            }
        }
    }
}
