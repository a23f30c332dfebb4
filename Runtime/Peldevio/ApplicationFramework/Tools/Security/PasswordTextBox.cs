using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Implements a TextBox that is capable of securing a passwords regardless of which IME is being used.
    /// </summary>
    /// <remarks>
    /// The TextBox class does not behave well when using keyboards such ai the Google Keyboard
    /// found on Android devices.  We have found that by masking the text shortly after each change,
    /// we are able to secure the password without any side effects.
    /// 
    /// We are able to achieve a secure password by displaying an astrix for each letter in a the 
    /// original text and saving the unsecured text.
    /// </remarks>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class PasswordTextBox : TextBox
    {
        /// <summary>
        /// Creates an instance of PasswordTextBox.
        /// </summary>
        public PasswordTextBox()
            : base()
        {
            this.processTextChanges = true;
            this.passwordTimer = new Timer();
            
            this.PasswordChar = this.PasswordCharacter();

            this.passwordTimer.Interval = DefaultPasswordTimerInterval;
            this.passwordTimer.Tick += new EventHandler(this.PasswordTimerTick);

            this.passwordText = string.Empty;
        }

        /// <summary>
        /// Gets the cached IMultiLanguageServiceCF instance.  
        /// </summary>
        /// <returns>Instance of IMultiLanguageServiceCF</returns>
        public IMultiLanguageServiceCF MultiLanguageServiceCF
        {
            get
            {
                if (this.multiLanguageServiceCF == null)
                {
                    this.multiLanguageServiceCF = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }
                return this.multiLanguageServiceCF;
            }
        }

        /// <summary>
        /// Gets the password represented by this instance.
        /// </summary>
        public string Password
        {
            get
            {
                if (this.hasKeyboardIME)
                {
                    return this.passwordText;
                }
                else
                {
                    return this.Text;
                }
            }
        }

        /// <summary>
        /// Disposes the component and releases resources.
        /// </summary>
        /// <param name="disposing">Specify true to dispose all resources.  Specify false
        /// to dispose unmanaged resources only.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.passwordTimer.Enabled = false;
                this.passwordTimer.Tick -= new EventHandler(this.PasswordTimerTick);
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Callback for the password timer
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">EventArgs instance</param>
        private void PasswordTimerTick(object sender, EventArgs e)
        {
            // Reset the selection start for situations where the device applies multiline input to this TextBox
            int tempStart = this.SelectionStart;

            this.processTextChanges = false;
            
            if (this.hasKeyboardIME)
            {
                this.Text = PasswordTextBoxLogic.GetAsteriskString(this.passwordText.Length);
            }

            // Restore the cursor position.
            this.SelectionStart = tempStart;

            this.processTextChanges = true;
            this.passwordTimer.Enabled = false;
        }
        
        private char PasswordCharacter()
        {
            this.hasKeyboardIME = PasswordTextBoxLogic.HasKeyboardIME(this.MultiLanguageServiceCF);
            return PasswordTextBoxLogic.GetPasswordChar(this.hasKeyboardIME);
        }
        
        /// <summary>
        /// Called when the text is changed.
        /// </summary>
        /// <param name="e">An instance of an EventArgs object</param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!this.processTextChanges)
            {
                return;
            }

            if(this.hasKeyboardIME)
            {       
                // Save the password when using keyboards with an alternative IME
                this.passwordTimer.Enabled = false;
                this.ProcessPasswordChange();
                this.passwordTimer.Enabled = true;
            }

            base.OnTextChanged(e);
        }

        /// <summary>
        /// Called when the control gets focus
        /// </summary>
        /// <param name="e"> EventArgs instance</param>
        protected override void OnGotFocus(System.EventArgs e)
        {
            // Ensure the cursor is visible
            base.OnGotFocus(e);
            this.Focus();
        }

        /// <summary>
        /// Adjusts private variables for the password
        /// </summary>
        private void ProcessPasswordChange()
        {
            PasswordTextBoxLogic.UpdatePasswordString(ref this.passwordText, this.Text, this.SelectionStart);
        }

        private const int DefaultPasswordTimerInterval = 1000;

        private string passwordText;
        private bool processTextChanges;
        private bool hasKeyboardIME;
        private IMultiLanguageServiceCF multiLanguageServiceCF;
        private readonly Timer passwordTimer;
    }
}
