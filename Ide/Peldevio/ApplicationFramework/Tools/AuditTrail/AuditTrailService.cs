/*
 * Adds the desktop export dialog for the audit trail on top of AuditTrailServiceCF: it asks the
 * user where to save the audit trail database file and passes the chosen folder and file name to
 * the inherited export method.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Service for management of the AuditTrail
    /// </summary>
    public class AuditTrailService : AuditTrailServiceCF
    {
        #region ctor

        public AuditTrailService()
            : base(false)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Casts the base storage to ILocallyHostedStorage to read its FileName; any other storage
        /// type throws InvalidCastException when this is accessed.
        /// </summary>
        ILocallyHostedStorage Storage { get { return (ILocallyHostedStorage)base.Storage; } }

        #endregion

        #region method

        /// <summary>
        /// Displays the exportdialog.
        /// </summary>
        protected override void ShowExportDialog(bool enableCancel)
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = FileDialogFilters.DatabaseFiles.Value;
                saveFileDialog.Title = Texts.AuditTrailSave.GetTranslation();
                // Only the current storage file name is proposed; the user picks the folder in the
                // dialog.
                saveFileDialog.FileName = System.IO.Path.GetFileName(this.Storage.FileName);

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.ExportAuditTrailDatabase(System.IO.Path.GetDirectoryName(saveFileDialog.FileName),
                                                  System.IO.Path.GetFileName(saveFileDialog.FileName),
                                                  true);
                }
                else if (!enableCancel)
                {
                    // When cancel is not allowed, the user is warned if a message box is
                    // available, and the dialog reopens recursively until a file is chosen. When
                    // enableCancel is true, cancelling returns without exporting.
                    if(this.MessageBox != null)
                        this.MessageBox.Show(TextsCF.AuditTrailCannotChooseCancel.GetTranslation(), TextsCF.AuditTrailCannotChooseCancelHeader.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Yes);

                    this.ShowExportDialog(enableCancel);
                }
            }
        }

        #endregion
    }
}
