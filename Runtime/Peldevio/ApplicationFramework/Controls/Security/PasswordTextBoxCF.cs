/*
 * Masks password input in a text box, with two modes picked by whether the current keyboard layout
 * has an IME. Without an IME the editing box masks with '*' itself, and Password is just Text.
 * With an IME the password char is '\0', so typed characters appear in clear. TextChanged then
 * records the real characters in m_passwordString through PasswordTextBoxLogic and masks all but
 * the newest character. A one-second timer masks that last one too. The
 * m_IsOneByteCharacterForWINCE flag is cleared whenever the control rewrites Text itself, so those
 * rewrites do not re-enter the change handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Security
{
    /// <summary>
    /// A text box designed for entering passwords.
    /// The entered characters are displayed masked.
    /// If this textbox is focused, the keyboard is displayed with the password char assigned.
    /// </summary>
    public class PasswordTextBoxCF: Peldevio.ApplicationFramework.Controls.Controls.TextBox
    {
        string m_passwordString;
        string m_passwordOldString;
        bool m_IsOneByteCharacterForWINCE;
        bool m_isKeyboardIMEUsed;
        private Interfaces.IMultiLanguageServiceCF m_MultiLanguageServiceCF;
        private readonly Timer m_PasswordReplacementTimer;
        private char m_PasswordChar;

        public PasswordTextBoxCF()
        {
            // Must start true, or TextBoxCF_TextChanged ignores every user edit.
            m_IsOneByteCharacterForWINCE = true;

            // Also sets m_isKeyboardIMEUsed, which every later branch relies on.
            PasswordChar = GetPasswordChar();

            m_PasswordReplacementTimer = new Timer();
            m_PasswordReplacementTimer.Tick += TextPasswordCharTimerTimeout;

            TextChanged += TextBoxCF_TextChanged;
            m_passwordString = string.Empty;
            m_passwordOldString = string.Empty;
            // The timer starts disabled; TextBoxCF_TextChanged enables it after each IME edit, and
            // TextPasswordCharTimerTimeout fires one second after the last keystroke.
            m_PasswordReplacementTimer.Interval = 1000;
        }
        
        public Interfaces.IMultiLanguageServiceCF MultiLanguageServiceCF
        {
            get
            {
                // The result is cached only when non-null, so a missing service is looked up again
                // on the next access; HasKeyboardIME treats null as no IME.
                if (m_MultiLanguageServiceCF == null)
                {
                    m_MultiLanguageServiceCF = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }

                return m_MultiLanguageServiceCF;
            }
        }

        public String Password
        {
            get
            {
                // With an IME, Text holds mostly '*', so the real characters come from the tracked
                // string.
                return (m_isKeyboardIMEUsed) ? m_passwordString : Text;
            }
        }

        /// <summary> The PasswordTextBox is implememted the keyboard with PasswordChar set.
        /// </summary>

        protected override void ShowKeyboard()
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper != null)
            {
                var ownerForm = OwnerForm as Controls.DialogForm;
                // The keyboard is shown only when the control sits on a DialogForm and a keyboard
                // helper exists; otherwise nothing happens.
                if (ownerForm != null)
                {
                    if (!IsKeyPanel)
                    {
                        ownerForm.PlaceWithSpaceForKeyboard();
                    }

                    Rectangle textBoxInfo = new Rectangle(ownerForm.Location.X, ownerForm.Location.Y, ownerForm.Width, ownerForm.Height);
                    // Re-queries the IME state on every show, since the layout may have changed
                    // since construction; this also updates the editing box mask.
                    PasswordChar = GetPasswordChar();
                    keyboardHelper.ShowFullKeyboard(textBoxInfo, true);
                }
            }
        }

        /// <summary>
        /// Creates the internal editing textbox ready for initialization
        /// </summary>
        /// <returns>The textbox</returns>
        protected override TextBox CreateEditTextBox()
        {
            var editBox = base.CreateEditTextBox();
            editBox.Multiline = false;
            // The setter of PasswordChar also pushes the value to an existing editing box, so the
            // mask holds whichever comes first.
            editBox.PasswordChar = PasswordChar;
            return editBox;
        }

        /// <summary>
        /// Gets or sets the character used to mask the password in the editing textbox.
        /// </summary>
        public char PasswordChar
        {
            get
            {
                return m_PasswordChar;
            }
            set
            {
                m_PasswordChar = value;
                if (EditingTextBox != null)
                {
                    EditingTextBox.PasswordChar = value;
                }
            }
        }

        /// <summary>
        ///     Draws the masked text.
        /// </summary>
        protected override void DrawString(Controls.OffscreenGraphics offscreenGraphics)
        {
            string forWINCEProcessingString = string.Empty;
            if (!string.IsNullOrEmpty(Text))
            {
                if (m_isKeyboardIMEUsed)
                {
                    forWINCEProcessingString = m_passwordString; 
                }
                else
                {
                    // Counts characters to draw one mask char per character, e.g. Text "abc" gives
                    // "***"; empty or null Text draws an empty string.
                    int characterCount = 0;
                    foreach (var _ in Text)
                    {
                        ++characterCount;
                    }

                    forWINCEProcessingString = forWINCEProcessingString + new string(PasswordChar, characterCount);
                }
            }

            var brush = (SolidBrush)offscreenGraphics.CreateSolidBrush(Foreground);
            offscreenGraphics.DrawString(forWINCEProcessingString, Font, brush, GetContentRectangle(offscreenGraphics), StringFormat);
        }

        #region "Property for keyboard helper"
        /// <summary>
        ///     Gets or sets the number of characters selected in the text editing area.
        /// </summary>
        /// <value>
        ///     The number of characters selected in the editing area.
        /// </value>
        public virtual int SelectionLength
        {
            get
            {
                // Without an editing box, reads give 0 and writes are ignored.
                if (EditingTextBox != null)
                {
                    return EditingTextBox.SelectionLength;
                }

                return 0;
            }
            set
            {
                if (EditingTextBox != null)
                {
                    EditingTextBox.SelectionLength = value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the starting point of text selected in the editing area.
        /// </summary>
        /// <value>
        ///     The starting point of text selected in the editing area.
        /// </value>
        public int SelectionStart
        {
            get
            {
                if (EditingTextBox != null)
                {
                    return EditingTextBox.SelectionStart;
                }

                return 0;
            }
            set
            {
                if (EditingTextBox != null)
                {
                    EditingTextBox.SelectionStart = value;
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the timer and unhooks its handler so a pending tick cannot rewrite Text on
                // a disposed control.
                m_PasswordReplacementTimer.Enabled = false;

                m_PasswordReplacementTimer.Tick -= TextPasswordCharTimerTimeout;
            }

            base.Dispose(disposing);
        }

        private void TextPasswordCharTimerTimeout(Object sender, EventArgs e)
        {
            // Assigning Text moves the caret, so it is saved and restored around the rewrite.
            int tmpCursorIndex = SelectionStart;

            m_IsOneByteCharacterForWINCE = false;
            Text = PasswordTextBoxLogic.GetAsteriskString(m_passwordString.Length);
            // Storing the all-asterisk text lets SetPasswordMaskedString find every earlier
            // character already masked.
            m_passwordOldString = Text;
            m_IsOneByteCharacterForWINCE = true;

            SelectionStart = tmpCursorIndex;
            m_PasswordReplacementTimer.Enabled = false;
        }

        /// <summary>
        /// Gets the password char.
        /// </summary>
        private Char GetPasswordChar()
        {
            m_isKeyboardIMEUsed = PasswordTextBoxLogic.HasKeyboardIME(MultiLanguageServiceCF);
            return PasswordTextBoxLogic.GetPasswordChar(m_isKeyboardIMEUsed);
        }

        private void TextBoxCF_TextChanged(Object sender, EventArgs e)
        {
            if (!m_IsOneByteCharacterForWINCE)
            {
                return;
            }

            if (!m_isKeyboardIMEUsed)
            {
                return;
            }

            m_PasswordReplacementTimer.Enabled = false;
            // Runs before masking, while Text still holds the newest character in clear. Example:
            // tracked "ab", Text "**c", cursor 3 gives "abc".
            PasswordTextBoxLogic.UpdatePasswordString(ref m_passwordString, Text, SelectionStart);
            SetPasswordMaskedString();
            // Saved after masking, so the next edit compares against the masked text.
            m_passwordOldString = Text;
            m_PasswordReplacementTimer.Enabled = true;
        }

        private void SetPasswordMaskedString()
        {
            int tmpCursorIndex = Text.Length;
            // Counts characters not yet masked; at most one, the newest, may stay visible.
            var tmpLength = tmpCursorIndex - Text.Count(x => x == '*');

            if (tmpLength <= 1)
            {
                return;
            }

            // The first non-'*' position in the previous text is the older clear character to
            // mask. Example: old "*a", Text "*ab" gives i = 1, and Text becomes "**b".
            int i = 0;
            while (i < m_passwordOldString.Length && m_passwordOldString[i] == '*')
            {
                ++i;
            }

            if (i >= Text.Length)
            {
                return;
            }

            int tmpIndex = SelectionStart;

            // Remove and Insert each raise TextChanged, so the guard keeps both out of the
            // handler.
            m_IsOneByteCharacterForWINCE = false;
            Text = Text.Remove(i, 1);
            Text = Text.Insert(i, "*");
            m_IsOneByteCharacterForWINCE = true;

            SelectionStart = tmpIndex;
        }
    }
}
