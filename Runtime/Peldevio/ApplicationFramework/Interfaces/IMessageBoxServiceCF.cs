using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Shows message boxes and hands back the answer.
    /// </summary>
    public interface IMessageBoxServiceCF
    {
        /// <summary>
        /// Occurs when a message box is shown.
        /// </summary>
        event EventHandler Shown;

        /// <summary>
        /// Occurs when a message box was closed.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Shows a message box with an OK button.
        /// </summary>
        PeldevioDialogResult Show(string text);

        /// <summary>
        /// Shows a message box with a caption and an OK button.
        /// </summary>
        PeldevioDialogResult Show(string text, string caption);

        /// <summary>
        /// Shows a message box with the given buttons; <paramref name="defaultResult"/> is the answer where no one is asked.
        /// </summary>
        PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioDialogResult defaultResult = PeldevioDialogResult.None);

        /// <summary>
        /// Shows a message box with the given buttons and icon; <paramref name="defaultResult"/> is the answer where no one is asked.
        /// </summary>
        PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultResult = PeldevioDialogResult.None);

        /// <summary>
        /// Shows a message box with the given buttons, icon and default button; <paramref name="defaultResult"/> is the answer where no one is asked.
        /// </summary>
        PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton, PeldevioDialogResult defaultResult = PeldevioDialogResult.None);

        /// <summary>
        /// Shows a message box, closed after the project's message box delay when <paramref name="useTimeout"/> is set; <paramref name="messageBoxClosedAction"/> runs once it is closed.
        /// </summary>
        void Show(string text, string caption, bool useTimeout, Action messageBoxClosedAction = null);

        /// <summary>
        /// Shows a message box, modal or not, closed after the project's message box delay when <paramref name="useTimeout"/> is set; <paramref name="messageBoxClosedAction"/> runs once it is closed.
        /// </summary>
        void Show(string text, string caption, bool useTimeout, bool modal, Action messageBoxClosedAction = null);
    }
}
