namespace Peldevio.ApplicationFramework.Tools.SilentMode
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Message box service that shows nothing and returns the requested default results.
    /// </summary>
    public sealed class SilentMessageBoxService : IMessageBoxServiceIde, IMessageBoxService, IMessageBoxServiceCF
    {
        /// <summary>
        /// Occurs when a message box is shown.
        /// </summary>
        private EventHandler _shown;

        /// <summary>
        /// Occurs when a message box is closed.
        /// </summary>
        private EventHandler _closed;

        /// <summary>
        /// Occurs when the whole stack of message boxes is empty
        /// </summary>
        private EventHandler _lastDialogClosed;

        /// <summary>
        /// Shows nothing and returns the given default result.
        /// </summary>
        /// <param name="title">Title of the dialog</param>
        /// <param name="text">Text of the dialog</param>
        /// <param name="buttons">Buttons of the dialog</param>
        /// <param name="icon">Icon of the dialog</param>
        /// <param name="defaultResult">Result of the Dialog is forwarded</param>
        /// <returns> result of the dialog</returns>
        private PeldevioDialogResult ShowSilent(string title, string text, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultResult)
        {
            // Every argument except defaultResult is ignored. Nothing is displayed and no events
            // are raised, so the caller alone decides the answer through defaultResult.
            return defaultResult;
        }

        #region IMessageBoxService members

        /// <summary>
        /// Shows the content internally
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="detailText">The message text.</param>
        /// <param name="buttons">The buttons to display in the dialog.</param>
        /// <param name="dialogIcon">The dialog icon.</param>
        /// <returns>Message box result.</returns>
        PeldevioDialogResult IMessageBoxService.ShowContent(object owner, string detailText, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon dialogIcon)
        {
            // This interface offers no way to pass a preset result, so the answer is always OK,
            // whatever buttons were requested. For example, a request with Yes and No buttons
            // still returns OK here.
            return this.ShowSilent(string.Empty, detailText, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }

        #endregion

        #region IMessageBoxServiceIde Member

        /// <summary>
        /// Shows the content internally
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="detailText">The message text.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="dialogIcon">The dialog icon.</param>
        /// <param name="showAgain">Show "Do not show this message again" button.</param>
        /// <param name="customButtonTexts">The custom button texts.</param>
        /// <returns>Message box result.</returns>
        PeldevioDialogResult IMessageBoxServiceIde.ShowContent(object owner, string detailText, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon dialogIcon, bool showAgain, ButtonTexts customButtonTexts)
        {
            // This always returns OK. The showAgain option and any custom button texts are
            // ignored.
            return this.ShowSilent(string.Empty, detailText, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Gets the default formatted text of the MessageBox text.
        /// </summary>
        /// <param name="detailMessageText">The detail message text.</param>
        /// <returns>Always <see langword="null"/>.</returns>
        TextBlock IMessageBoxService.GetDefaultFormattedText(string detailMessageText)
        {
            // Callers must handle null, because no formatted text block is built in silent mode.
            return null;
        }

        /// <summary>
        /// Does not show the <paramref name="window"/>.
        /// </summary>
        /// <param name="window">The dialog to show.</param>
        /// <returns>The Result of the window.</returns>
        bool IMessageBoxServiceIde.ShowWpfDialog(Window window)
        {
            // The window is never shown, and false is returned as its result.
            return false;
        }

        /// <summary>
        /// Does not show the <paramref name="window"/>.
        /// </summary>
        /// <param name="window">The dialog to show.</param>
        /// <param name="showAsModalDialog">
        /// If <see langword="true"/>, the <paramref name="window"/> would be shown as a modal dialog.
        /// </param>
        /// <param name="useShowDialog">
        /// If <see langword="true"/>, the <paramref name="window"/> would be shown using
        /// <see cref="System.Windows.Window.ShowDialog()"/>.
        /// </param>
        /// <returns>
        /// The value of <paramref name="useShowDialog"/>.
        /// </returns>
        bool IMessageBoxServiceIde.ShowWpfDialog(Window window, bool showAsModalDialog, bool useShowDialog)
        {
            // The window is never shown. The result simply echoes useShowDialog, so it is true
            // only when the caller asked for ShowDialog.
            return useShowDialog;
        }

        #endregion IMessageBoxServiceIde Member

        #region IMessageBoxServiceCF members

        /// <summary>
        /// Displays a message box that has a message, title bar caption, 
        /// and OK as the default button and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <returns>One of the <see cref="PeldevioDialogResult"/> values.</returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text)
        {
            // With no silentResult available, the answer is fixed at OK.
            return this.ShowSilent(string.Empty, text, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, 
        /// and OK as the default button and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <returns>Returns the default <see cref="PeldevioDialogResult"/> value.</returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption)
        {
            // The caption is passed on as an empty string and the answer is fixed at OK. The
            // caption is unused anyway, because ShowSilent ignores its title.
            return this.ShowSilent(string.Empty, text, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, 
        /// and OK as the default button and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the <see cref="PeldevioMessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
        /// <param name="silentResult">The <see cref="PeldevioDialogResult">Dialog-result</see> which should be returned (simulation of its pressing)</param>
        /// <returns>Returns the <see cref="PeldevioDialogResult"/> value.</returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioDialogResult silentResult)
        {
            // The caller's silentResult is returned unchanged. It is not checked against buttons,
            // so, for example, Yes can be returned for an OK-only box.
            return this.ShowSilent(caption, text, buttons, PeldevioMessageBoxIcon.None, silentResult);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, button and icon, 
        /// and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the <see cref="PeldevioMessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the <see cref="PeldevioMessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
        /// <param name="silentResult">The <see cref="PeldevioDialogResult">Dialog-result</see> which should be returned (simulation of its pressing)</param>
        /// <returns>Returns the <see cref="PeldevioDialogResult"/> value.</returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult silentResult)
        {
            return this.ShowSilent(caption, text, buttons, icon, silentResult);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, buttons, icon, 
        /// and default the default button and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the <see cref="PeldevioMessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the <see cref="PeldevioMessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">Specifies the Default button on the message box.</param>
        /// <param name="silentResult">The <see cref="PeldevioDialogResult">Dialog-result</see> which should be returned (simulation of its pressing)</param>
        /// <returns>Returns the <see cref="PeldevioDialogResult"/> value.</returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton, PeldevioDialogResult silentResult)
        {
            // The defaultButton argument is not used to choose the answer; only silentResult
            // decides it.
            return this.ShowSilent(caption, text, buttons, icon, silentResult);
        }

        /// <summary>
        /// Displays a message box that has a message, title bar caption, buttons, icon, an option for "Do not show this message again" 
        /// and returns a <see cref="PeldevioDialogResult"/> value.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the <see cref="PeldevioMessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the <see cref="PeldevioMessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
        /// <param name="silentResult">The <see cref="PeldevioDialogResult">Dialog-result</see> which should be returned (simulation of its pressing)</param>
        /// <param name="showDoNotShowAgainButton">If set to <see langword="true"/>, [show do not show again button].</param>
        /// <returns>Returns the <see cref="PeldevioDialogResult"/> value.</returns>
        PeldevioDialogResult IMessageBoxServiceIde.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult silentResult, bool showDoNotShowAgainButton)
        {
            // showDoNotShowAgainButton is ignored, and silentResult is returned as is.
            return this.ShowSilent(caption, text, buttons, icon, silentResult);
        }

        /// <summary>
        /// Displays a message box that has a message and title bar caption.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="showAgainKey">The action belonging to the "show again" option.</param>
        /// <param name="showInFront">If set to <see langword="true"/> the dialog will be shown in front of
        /// all other dialogs.</param>
        void IMessageBoxServiceCF.Show(string text, string caption, bool showInFront, Action showAgainKey)
        {
            // showInFront is ignored, and the showAgainKey action is never invoked.
            this.ShowSilent(caption, text, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Displays a message box that has a message and title bar caption.
        /// </summary>
        /// <param name="text">A <see cref="String"/> that specifies the text to display in the message box.</param>
        /// <param name="caption">A <see cref="String"/> that specifies the text to display in the title bar of the message box.</param>
        /// <param name="showInFront">If set to <see langword="true"/> the dialog will be shown in front of
        /// all other dialogs.</param>
        /// <param name="showSuppressMessageCheckbox">If set to <see langword="true"/> the SuppressMessage checkbox is shown.</param>
        /// <param name="suppressMessageCallBack">The action to execute when pressing the SuppressMessage button.</param>
        void IMessageBoxServiceCF.Show(string text, string caption, bool showInFront, bool showSuppressMessageCheckbox, Action suppressMessageCallBack)
        {
            // The suppressMessageCallBack is never invoked, so the message is never recorded as
            // suppressed.
            this.ShowSilent(caption, text, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.None, PeldevioDialogResult.OK);
        }
            
        #endregion

        #region IMessageBoxServiceIde Events

        /// <summary>
        /// Occurs when a message box is shown.
        /// </summary>
        event EventHandler IMessageBoxServiceCF.Shown
        {
            add
            {
                // Handlers are stored, but nothing in this class ever raises the Shown event.
                this._shown += value;
            }
            remove
            {
                this._shown -= value;
            }
        }

        /// <summary>
        /// Occurs when a message box is closed.
        /// </summary>
        event EventHandler IMessageBoxServiceCF.Closed
        {
            add
            {
                // Handlers are stored, but nothing in this class ever raises the Closed event.
                this._closed += value;
            }
            remove
            {
                this._closed -= value;
            }
        }

        /// <summary>
        /// Occurs when the whole stack of message boxes is empty.
        /// </summary>
        event EventHandler IMessageBoxServiceIde.LastDialogClosed
        {
            add
            {
                // Handlers are stored, but nothing in this class ever raises the LastDialogClosed
                // event, because no dialog stack exists in silent mode.
                this._lastDialogClosed += value;
            }
            remove
            {
                this._lastDialogClosed -= value;
            }
        }

        #endregion
    }
}
