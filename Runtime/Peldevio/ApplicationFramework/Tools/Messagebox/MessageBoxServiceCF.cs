using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Settings;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
    /// <summary>
    /// Defines the <see cref="MessageBoxServiceCF"/> class
    /// </summary>
    public class MessageBoxServiceCF : IMessageBoxServiceCF
    {
        #region Event

        /// <summary>
        /// Defines the Shown
        /// </summary>
        private EventHandler shownHandler; 
        /// <summary>
        /// Defines the Closed
        /// </summary>
        private EventHandler closedHandler; 
        #region Public Events

        /// <summary>
        /// Occurs when message box is shown
        /// </summary>
        /// <returns>Nothing.</returns>
        event EventHandler IMessageBoxServiceCF.Shown
        {
            add { shownHandler += value; }
            remove { shownHandler -= value; }
        }

        /// <summary>
        /// Occurs when message box was closed
        /// </summary>
        /// <returns>Nothing.</returns>
        event EventHandler IMessageBoxServiceCF.Closed
        {
            add { closedHandler += value; }
            remove { closedHandler -= value; }
        }

        #endregion Public Events

        #endregion Event

        #region Public Methods

        /// <summary>
        /// Displays a message box synchronized with main UI thread
        /// </summary>
        /// <param name="text">displayed messagebox text</param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult Show(string text)
        {
            return (PeldevioDialogResult)PeldevioApplication.InvokeSynchronized(new ShowDelegate(InternalShow), text);
        }

        /// <summary>
        /// Displays a message box synchronized with main UI thread
        /// This overload of PeldevioMessageBox.Show displays MessageBoxButton.OK
        /// </summary>
        /// <param name="text">displayed messagebox text</param>
        /// <param name="caption">displayed message caption</param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult Show(string text, string caption)
        {
            return Show(text, caption, PeldevioMessageBoxButtons.OK);
        }

        /// <summary>
        /// Displays a message box synchronized with main UI thread
        /// This overload of PeldevioMessageBox.Show displays the specified message box buttons
        /// </summary>
        /// <param name="text">displayed messagebox text</param>
        /// <param name="caption">displayed message caption</param>
        /// <param name="buttons">displayed message buttons</param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, PeldevioMessageBoxIcon.None, PeldevioMessageBoxDefaultButton.None);
        }

        /// <summary>
        /// Displays a message box synchronized with main UI thread
        /// This overload of PeldevioMessageBox.Show displays the specified message box buttons and icon
        /// </summary>
        /// <param name="text">displayed messagebox text</param>
        /// <param name="caption">displayed message caption</param>
        /// <param name="buttons">displayed message buttons</param>
        /// <param name="icon">displayed message icon</param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon, PeldevioMessageBoxDefaultButton.None);
        }

        /// <summary>
        /// Displays a message box synchronized with main UI thread
        /// This overload of PeldevioMessageBox.Show displays the specified message box buttons, icon and default button
        /// </summary>
        /// <param name="text">displayed messagebox text</param>
        /// <param name="caption">displayed message caption</param>
        /// <param name="buttons">displayed message buttons</param>
        /// <param name="icon">displayed message icon</param>
        /// <param name="defaultButton">displayed message default button</param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton)
        {
            return InternalSyncronizedShow(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Internal function for displaying PeldevioMessageBox
        /// This function has always to be called synchronized with the Main UI Thread
        /// </summary>
        /// <param name="text">Text to display</param>
        /// <param name="caption">Caption of MessageBox</param>
        /// <param name="buttons">Which pre defined buttons to display</param>
        /// <param name="icon">Which pre defined icon to display</param>
        /// <param name="defaultButton">Which pre defined button to clicked as default button</param>
        /// <returns>Result of the dialogbox</returns>
        protected PeldevioDialogResult InternalSyncronizedShow(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton)
        {
            return (PeldevioDialogResult)PeldevioApplication.InvokeSynchronized(new SynchronizedShowDelegate(InternalShow), text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="useTimeout">The useTimeout<see cref="bool"/></param>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        private PeldevioDialogResult Show(string text, string caption, bool useTimeout, Action messageBoxClosedAction = null)
        {
            return (PeldevioDialogResult)PeldevioApplication.InvokeSynchronized(new TimedShowDelegate(InternalShow), text, caption, useTimeout, false, messageBoxClosedAction);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="useTimeout">The useTimeout<see cref="bool"/></param>
        /// <param name="modal">The modal<see cref="bool"/></param>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        private void Show(string text, string caption, bool useTimeout, bool modal, Action messageBoxClosedAction = null)
        {
            PeldevioApplication.InvokeSynchronized(new TimedShowDelegate(InternalShow), text, caption, useTimeout, modal, messageBoxClosedAction);
        }

        /// <summary>
        /// Fires the Shown event
        /// </summary>
        /// <returns>Nothing.</returns>
        protected void FireShown()
        {
            if (shownHandler != null) { shownHandler(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Fires the Closed event
        /// </summary>
        /// <returns>Nothing.</returns>
        protected void FireClosed()
        {
            if (closedHandler != null) { closedHandler(this, EventArgs.Empty); }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The InternalShow
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult InternalShow(string text)
        {
            try
            {
                FireShown();
                MessageBoxCF messageBox = new MessageBoxCF(text);
                return (PeldevioDialogResult)messageBox.ShowDialog();
            }
            finally
            {
                FireClosed();
            }
        }

        /// <summary>
        /// The InternalShow
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="buttons">The buttons<see cref="PeldevioMessageBoxButtons"/></param>
        /// <param name="icon">The icon<see cref="PeldevioMessageBoxIcon"/></param>
        /// <param name="defaultButton">The defaultButton<see cref="PeldevioMessageBoxDefaultButton"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult InternalShow(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton)
        {
            try
            {
                FireShown();
                MessageBoxCF messageBox = new MessageBoxCF(text, caption, (MessageBoxButtons)buttons, (MessageBoxIcon)icon, (MessageBoxDefaultButton)defaultButton);
                return (PeldevioDialogResult)messageBox.ShowDialog();
            }
            finally
            {
                FireClosed();
            }
        }

        /// <summary>
        /// The InternalShow
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="useTimeout">The useTimeout<see cref="bool"/></param>
        /// <param name="modal">The modal<see cref="bool"/></param>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        protected virtual PeldevioDialogResult InternalShow(string text, string caption, bool useTimeout, bool modal, Action messageBoxClosedAction = null)
        {
            int timeoutMs = 0;

            if (useTimeout)
            {
                timeoutMs = (int)ProjectUISettingsCF.MessageBoxDelay.TotalMilliseconds;
            }

            MessageBoxCF messageBox = new MessageBoxCF(text, caption, timeoutMs);

            try
            {
                FireShown();
                if (modal)
                {
                    messageBox.ShowDialogWithActiveWindowOwner();
                    if (messageBoxClosedAction is object) { messageBoxClosedAction(); }
                }
                else
                {
                    if (!(messageBoxClosedAction is null))
                    {
                        messageBox.FormClosed += (a, b) => { messageBoxClosedAction(); };
                    }
                    messageBox.FormClosed += (a, b) => { FireClosed(); };
                    messageBox.ShowWithActiveWindowOwner();
                }
            }
            finally
            {
                if (modal) { FireClosed(); }
            }

            return PeldevioDialogResult.Yes;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text)
        {
            return Show(text);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption)
        {
            return Show(text, caption);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="buttons">The buttons<see cref="PeldevioMessageBoxButtons"/></param>
        /// <param name="defaultButton">The defaultButton<see cref="PeldevioDialogResult"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioDialogResult defaultButton)
        {
            return Show(text, caption, buttons);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="buttons">The buttons<see cref="PeldevioMessageBoxButtons"/></param>
        /// <param name="icon">The icon<see cref="PeldevioMessageBoxIcon"/></param>
        /// <param name="defaultButton">The defaultButton<see cref="PeldevioDialogResult"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultButton)
        {
            return Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="buttons">The buttons<see cref="PeldevioMessageBoxButtons"/></param>
        /// <param name="icon">The icon<see cref="PeldevioMessageBoxIcon"/></param>
        /// <param name="defaultButton">The defaultButton<see cref="PeldevioMessageBoxDefaultButton"/></param>
        /// <param name="defaultResult">The defaultResult<see cref="PeldevioDialogResult"/></param>
        /// <returns>The <see cref="PeldevioDialogResult"/></returns>
        PeldevioDialogResult IMessageBoxServiceCF.Show(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton, PeldevioDialogResult defaultResult)
        {
            return Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="useTimeout">The useTimeout<see cref="bool"/></param>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        void IMessageBoxServiceCF.Show(string text, string caption, bool useTimeout, Action messageBoxClosedAction)
        {
            Show(text, caption, useTimeout, messageBoxClosedAction);
        }

        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="useTimeout">The useTimeout<see cref="bool"/></param>
        /// <param name="modal">The modal<see cref="bool"/></param>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        void IMessageBoxServiceCF.Show(string text, string caption, bool useTimeout, bool modal, Action messageBoxClosedAction)
        {
            Show(text, caption, useTimeout, modal, messageBoxClosedAction);
        }

        #endregion Private Methods

        #region Private Delegates

        /// <summary>
        /// Returns <see cref="PeldevioDialogResult"/>
        /// </summary>
        private delegate PeldevioDialogResult ShowDelegate(string text);

        /// <summary>
        /// Returns <see cref="PeldevioDialogResult"/>
        /// </summary>
        private delegate PeldevioDialogResult SynchronizedShowDelegate(string text, string caption, PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton);

        /// <summary>
        /// Returns <see cref="PeldevioDialogResult"/>
        /// </summary>
        /// <param name="messageBoxClosedAction">The messageBoxClosedAction<see cref="Action"/></param>
        private delegate PeldevioDialogResult TimedShowDelegate(string text, string caption, bool useTimeout, bool modal, Action messageBoxClosedAction = null);

        #endregion Private Delegates
    }
}
