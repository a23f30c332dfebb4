/*
 * Adapts the generic database backup dialog to the audit trail database. It supplies the audit
 * export folder, a translated dialog title and a translated copy message, and passes the
 * constructor arguments unchanged to the base dialog.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.Globals;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    public class AuditTrailBackupDialog : DatabaseBackupDialog
    {
        public AuditTrailBackupDialog(bool showCancelButton, bool useAsyncCopy = false)
            : base(showCancelButton, useAsyncCopy)
        {
        }

        /// <summary>
        /// Two derived dialogs override this folder again, one of them with a different location.
        /// </summary>
        public override string ExportFolder
        {
            get
            {
                return GlobalConstants.ExportAuditFolderPath;
            }
        }

        protected override string DialogTitle
        {
            get
            {
                // The translation is looked up on every read, so the title follows the current
                // language.
                return TextsCF.BackUpAuditTrailDatabase.GetTranslation();
            }
        }

        protected override string CopyDatabaseMessage
        {
            get
            {
                return TextsCF.AuditTrailCopy.GetTranslation();
            }
        }
    }
}
