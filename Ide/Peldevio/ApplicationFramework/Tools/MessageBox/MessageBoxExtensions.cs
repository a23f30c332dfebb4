using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;
namespace Peldevio.ApplicationFramework.Tools.MessageBox
{
    /// <summary>
    /// Every conversion is a plain numeric cast, so each Peldevio enum member must hold the same
    /// underlying value as its Windows Forms counterpart. A value missing on the other side is
    /// passed through unchanged rather than rejected.
    /// </summary>
    public static class MessageBoxExtensions
    {
        #region Convert between System.Windows.Forms and Peldevio message box types

        /// <summary>
        /// System.Windows.Forms.DialogResult => PeldevioDialogResult
        /// </summary>
        /// <param name="dialogResult"> System.Windows.Forms DialogResult </param>
        public static PeldevioDialogResult Convert(this DialogResult dialogResult)
        {
            // Relies on PeldevioDialogResult using the same numbers as DialogResult, for example OK = 1
            // and Cancel = 2 on both sides.
            return (PeldevioDialogResult)dialogResult;
        }

        /// <summary>
        /// PeldevioDialogResult => System.Windows.Forms.DialogResult
        /// </summary>
        /// <param name="dialogResult"> PeldevioDialogResult </param>
        public static DialogResult Convert(this PeldevioDialogResult dialogResult)
        {
            return (DialogResult)dialogResult;
        }

        /// <summary>
        /// System.Windows.Forms.MessageBoxButtons => PeldevioMessageBoxButtons
        /// </summary>
        /// <param name="messageBoxButton"> System.Windows.Forms MessageBoxButtons </param>
        public static PeldevioMessageBoxButtons Convert(this MessageBoxButtons messageBoxButton)
        {
            // Relies on the button sets being declared in the same order and with the same numbers
            // in both enums.
            return (PeldevioMessageBoxButtons)messageBoxButton;
        }

        /// <summary>
        /// PeldevioMessageBoxButtons => System.Windows.Forms.MessageBoxButtons
        /// </summary>
        /// <param name="messageBoxButton"> PeldevioMessageBoxButtons </param>
        public static MessageBoxButtons Convert(this PeldevioMessageBoxButtons messageBoxButton)
        {
            return (MessageBoxButtons)messageBoxButton;
        }

        /// <summary>
        /// System.Windows.Forms.MessageBoxIcon => PeldevioMessageBoxIcon
        /// </summary>
        /// <param name="messageBoxIcon"> System.Windows.Forms MessageBoxIcon </param>
        public static PeldevioMessageBoxIcon Convert(this MessageBoxIcon messageBoxIcon)
        {
            // MessageBoxIcon members share values, for example Error and Hand are both 16, so a
            // round trip cannot tell such aliases apart.
            return (PeldevioMessageBoxIcon)messageBoxIcon;
        }

        /// <summary>
        /// PeldevioMessageBoxIcon => System.Windows.Forms.MessageBoxIcon
        /// </summary>
        /// <param name="messageBoxIcon"> PeldevioMessageBoxIcon </param>
        public static MessageBoxIcon Convert(this PeldevioMessageBoxIcon messageBoxIcon)
        {
            return (MessageBoxIcon)messageBoxIcon;
        }

        /// <summary>
        /// System.Windows.Forms.MessageBoxDefaultButton => PeldevioMessageBoxDefaultButton
        /// </summary>
        /// <param name="messageBoxDefaultButton"> System.Windows.Forms MessageBoxDefaultButton </param>
        public static PeldevioMessageBoxDefaultButton Convert(this MessageBoxDefaultButton messageBoxDefaultButton)
        {
            // The default-button values are spaced in steps of 256 (0, 256, 512), and the Peldevio enum
            // has to use that same spacing.
            return (PeldevioMessageBoxDefaultButton)messageBoxDefaultButton;
        }

        /// <summary>
        /// PeldevioMessageBoxDefaultButton => System.Windows.Forms.MessageBoxDefaultButton
        /// </summary>
        /// <param name="messageBoxDefaultButton"> PeldevioMessageBoxDefaultButton </param>
        public static MessageBoxDefaultButton Convert(this PeldevioMessageBoxDefaultButton messageBoxDefaultButton)
        {
            return (MessageBoxDefaultButton)messageBoxDefaultButton;
        }

        #endregion
    }
}
