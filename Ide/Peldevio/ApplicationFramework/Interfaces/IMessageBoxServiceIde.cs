using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The designer's message box service: the message boxes of the runtime service, plus content
    /// with custom button texts and WPF dialogs shown over the designer.
    /// </summary>
    public interface IMessageBoxServiceIde : IMessageBoxService
    {
        /// <summary>
        /// Raised when the last open dialog has closed.
        /// </summary>
        event EventHandler LastDialogClosed;

        /// <summary>
        /// Shows content with the given buttons; buttonTexts (may be null) replaces their captions.
        /// </summary>
        PeldevioDialogResult ShowContent(object content, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, bool hideWpfWindow, ButtonTexts buttonTexts);

        /// <summary>
        /// Shows a message box; hideWpfWindow hides the open WPF window while the box is shown.
        /// </summary>
        PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultButton, bool hideWpfWindow);

        /// <summary>
        /// Shows a WPF window as a dialog over the designer; true when it was accepted.
        /// </summary>
        bool ShowWpfDialog(Window window);

        bool ShowWpfDialog(Window window, bool showInTaskBar, bool updateOwner);
    }
}
