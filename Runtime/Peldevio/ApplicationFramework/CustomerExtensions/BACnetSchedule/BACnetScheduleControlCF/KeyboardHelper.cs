#region Imports

using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Remoting;
#endregion

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// A class that helps in the usage of keyboard for a text box
    /// When the text box gets focus it opens a process in which a virtual keyboard is shown. The keyboard process
    /// is closed as soon as the text box loses focus 
    /// </summary>
    public class KeyboardHelper
    {
        #region Events
        public event textFromKeyBoard textChanged;
        public event validateText validateText;
        #endregion
        #region Fields
        /// <summary>
        /// The process in which the keyboard app is running with the text box and its
        /// specific position and height and width
        /// </summary>
        private Process keyboardProcess = null;
        /// <summary>
        /// stores if the original text is sent back to the text box when the typed text
        /// is not valid
        /// </summary>
        private bool isPriority = false;
        /// <summary>
        ///  stores the text the text box had when it got focus
        /// </summary>
        public string _CurrentText;
        private TextBox dummy;
        /// <summary>
        /// UseAlphaNumericKeyboard - the alphanumeric keyboard layout is used instead of the numeric one
        /// </summary>
        private bool _useAlphaNumericKeyboard = false;

        #endregion
        #region Property

        public bool UseAlphaNumericKeyboard
        {
            get
            {
                return _useAlphaNumericKeyboard;
            }

            set
            {
                _useAlphaNumericKeyboard = value;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes with the priority property
        /// </summary>
        /// <param name="isPriority"></param>
        public KeyboardHelper(bool isPriority)
        {
            // When false, rejected input is left in the text box; only validation runs.
            this.isPriority = isPriority;
            dummy = new TextBox();
        }
        #endregion
        #region Methods
        /// <summary>
        /// The function is called when the text board has got focus so it starts opening a new
        /// process in which a virtual keyboard is displayed. The keyboard is sent the position
        /// and dimension of the text box so that it displays itself on scren accordingly.
        /// </summary>
        /// <param name="e"></param>
        public void onGotFocus(EventArgs e)
        {
            // The cast throws InvalidCastException unless the caller passes a KeyboardEventargs,
            // so the EventArgs parameter type is looser than what is accepted.
            KeyboardEventargs k = (KeyboardEventargs)e;
            // The RECT argument is left,top,right,bottom, not a size: x=100, y=50, width=400,
            // height=300 gives "100,50,500,350".
            string closeToTextBox = string.Format("{0},{1},{2},{3}", k.Xposition, k.Yposition, (k.Xposition + k.Width), (k.Yposition + k.Height));
            if (this.UseAlphaNumericKeyboard)
            {
                // Each focus starts a new process and overwrites the reference, so the previous
                // one can only be killed if onLostFocus ran in between.
                keyboardProcess = Process.Start("\\FlashDrive\\Project\\onscreenkeyboardce.exe", "LAYOUT=US" + " RECT=" + closeToTextBox);
            }
            else
            {
                keyboardProcess = Process.Start("\\FlashDrive\\Project\\onscreenkeyboardce.exe", "LAYOUT=Numeric" + " RECT=" + closeToTextBox);
            }
            // Saved after the process starts, so it is the text present when focus arrived and is
            // what onLostFocus restores on a rejected value.
            _CurrentText = k.text;
        }
        /// <summary>
        /// The function is called when the text box has lost focus. It closes the
        /// keyboard process if it is still running and raises the validate text event.
        /// If the text is not valid and this object has priority the text the text box had
        /// when it got focus is sent back through the text changed event.
        /// </summary>
        /// <param name="e"></param>
        public void onLostFocus(EventArgs e)
        {
            KeyboardEventargs k = (KeyboardEventargs)e;
            // Throws NullReferenceException if this runs before any onGotFocus, because
            // keyboardProcess starts out null.
            if (!keyboardProcess.HasExited)
                keyboardProcess.Kill();
            // validate the content in the text box
            if (validateText != null)
            {
                // The text passed here is the text box's current content at lost focus, not
                // _CurrentText.
                if (!validateText(k.text))
                {
                    //if this object gets priority then the original text is set back in the text box
                    if (isPriority)
                    {
                        // Raised without a null check, so a priority instance whose validation
                        // fails needs at least one textChanged subscriber or this throws.
                        textChanged(_CurrentText);
                    }

                }

            }
        }
        #endregion

    }

    /// <summary>
    /// defines the parameters to be sent to the keyboard process
    /// </summary>
    public class KeyboardEventargs : EventArgs
    {
        /// <summary>
        /// starting point of the rectangle in which the virtual keyboard
        /// is to be displayed
        /// </summary>
        public int Xposition, Yposition;
        /// <summary>
        /// the text in the text argument
        /// </summary>
        public string text;
        /// <summary>
        /// width and height of the text box
        /// </summary>
        public int Width, Height;

    }
}
