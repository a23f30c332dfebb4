/*
 * Turns the audit trail backup dialog into one used before a project restore. It writes into the
 * recipe backup folder under a fixed restore subpath, prompts for an SD card, and turns file-name
 * incrementing off.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Globals;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    public class AuditTrailBackupForProjectRestoreDialog : AuditTrailBackupDialog
    {
        public AuditTrailBackupForProjectRestoreDialog(bool showCancelButton, bool useAsyncCopy =false)
            : base(showCancelButton,useAsyncCopy)
        {
            // Set after the base constructor has run, so this value wins over anything the base
            // sets; the SD-card variant sets it to true instead.
            IncrementFileName = false;
        }

        protected override string WaitingForCardMessage
        {
            get
            {
                return TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
            }
        }

        public override string ExportPath
        {
            get
            {
                // A fixed subpath that starts with a backslash and differs from the SD-card
                // variant's audit backup path.
                return "\\RecipeRestoreFolder";
            }
        }

        public override string ExportFolder
        {
            get
            {
                // Replaces the audit export folder that AuditTrailBackupDialog would otherwise
                // supply.
                return GlobalConstants.BackupRecipeFolderPath;
            }
        }
    }
}
