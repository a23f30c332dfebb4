using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// A class that can attach a text box to a keyboard so that the virtual keyboard
    /// is opened when the text box gets focus and closed when the text box loses focus.
    /// This makes sure only one text box is attached to the keyboard at a time and the class may
    /// be used by any control and its different text boxes
    /// </summary>
    public class TextBoxKeyBoardHelper
    {
        #region Fields
        // the text box currently in focus so that the virtual textbox can send its content back
        // to this text box
        private TextBox _currentTextBox;
        //an instance of a keyboard
        public KeyboardHelper keyboardHelper;
        /// <summary>
        /// the form in which the keyboard is being used. Needed to get the position of form
        /// </summary>
        private DialogForm form = null;
        #endregion
        #region Properties
        public TextBox currentTextBox
        {
            get
            {
                return this._currentTextBox;
            }
            set
            {
                this._currentTextBox = value;
            }
        }
        #endregion
        /// <summary>
        /// the textboxes of a dialog form are associated with a keyboard instance possibly created by
        /// that dialog form. hence we have the form so that we can find out the location of the form to
        /// pass it on to the keyboard. Also the keyboard object is passed.
        /// </summary>
        /// <param name="keyboardHelper"></param>
        /// <param name="form"></param>
        public TextBoxKeyBoardHelper(KeyboardHelper keyboardHelper, DialogForm form)
        {
            this.keyboardHelper = keyboardHelper;
            this.form = form;
        }
        /// <summary>
        /// The (virtual)keyboard opens on this event and hence the position of the content can be
        /// altered accorddingly. This also sets the current text box as this text box which got focus so that the
        /// event return from the keyboard can send the text back to this textbox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxGotFocusHelper(object sender, EventArgs e)
        {
            // Must be set before the keyboard opens so SetTextBackInTextBox knows which box to
            // write to.
            this.currentTextBox = ((TextBox)sender);
            KeyboardEventargs k = new KeyboardEventargs();
            // The rectangle sent to the keyboard is the whole form's client origin plus the form
            // size, not the text box's own bounds.
            k.Xposition = form.PointToScreen(Point.Empty).X;
            k.Yposition = form.PointToScreen(Point.Empty).Y;
            k.Width = form.Width;
            k.Height = form.Height;
            k.text = ((TextBox)sender).Text;
            // Subscribed on every focus; the matching -= in TextBoxLostFocusHelper removes one
            // instance because delegates to the same method and target compare equal, so focus and
            // lost focus must stay paired or handlers pile up.
            this.keyboardHelper.textChanged += new textFromKeyBoard(SetTextBackInTextBox);
            // SelectAll is deferred via a timer, so it runs after the focus handling has finished
            // instead of being undone by it.
            EventHandler textBoxSelected = delegate(Object o, EventArgs eh)
            {
                ((TextBox)sender).SelectAll();
                ((Timer)o).Dispose();
            };
            // One-shot: the tick handler disposes the timer on its first tick, roughly 40 ms
            // later.
            Timer timer = new Timer() { Interval = 40, Enabled = true };
            timer.Tick += textBoxSelected;
            this.keyboardHelper.onGotFocus(k);

        }
        /// <summary>
        /// The (virtual)keyboard process is closed when the text box loses focus.
        /// After that the text box is detached from the keyboard so that the keyboard
        /// no longer sends text back to it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBoxLostFocusHelper(object sender, EventArgs e)
        {
            KeyboardEventargs k = new KeyboardEventargs();
            
            k.Xposition = form.PointToScreen(Point.Empty).X;
            k.Yposition = form.PointToScreen(Point.Empty).Y;
            k.Width = form.Width;
            k.Height = form.Height;
            k.text = ((TextBox)sender).Text;
            keyboardHelper.onLostFocus(k);
            // Removed only after onLostFocus, because a rejected value is restored through this
            // handler during that call.
            keyboardHelper.textChanged -= new textFromKeyBoard(SetTextBackInTextBox);
            // Cleared last so a late textChanged from the keyboard is ignored by the null check in
            // SetTextBackInTextBox.
            this.currentTextBox = null;
            
        }
        /// <summary>
        /// Moves the focus to the form when tab is pressed so that the text box loses focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyValue)
            {
                // Focusing the form takes focus away from the text box, which raises its LostFocus
                // and so closes the keyboard and validates.
                case (char)Keys.Tab:
                    {
                        this.form.Focus();
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// The String 'text' becomes that of typed in virtual keyboard.
        /// </summary>
        /// <param name="text"></param>
        private void SetTextBackInTextBox(string text)
        {
            // Null while no text box has focus; text arriving then is dropped.
            if (this.currentTextBox != null)
                this.currentTextBox.Text = text;
        }
    }
}
