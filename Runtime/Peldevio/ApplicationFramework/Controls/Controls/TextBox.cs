using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Component.Api;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// This class is an advance wrapper to the standard textbox. With this class, You are able to specify different backgroud 
    /// colors and gradients on the textbox
    /// </summary>
    [ScriptAdapter(typeof(TextBoxCFAdapter))]
    public class TextBox : TextBase, INotifyPropertyChanged
    {
        private EventHandler mGotFocus;
        private EventHandler mLostFocus;
        private KeyEventHandler mKeyDown;
        private KeyPressEventHandler mKeyPress;
        private EventHandler mTextChanged;
        private EventHandler mHidingKeyboard;

        #region Protected members
        /// <summary>
        /// Indicates whether background of textbox control needs to be rerendered
        /// </summary>
        protected bool m_RerenderBackground;
        #endregion
        private System.Windows.Forms.TextBox mEditingTextBox;

        private PropertyChangedEventHandler mPropertyChanged;

        private bool mReadOnly;
        private bool m_Transparent;
        private double m_OriginalWidth;
        private double m_OriginalHeight;
        private bool mIsNumeric;
        private string mKeyPadInitialText;
        private Bitmap mCachedTextBoxBackgroundBitmap;
        private bool mKeyboardUpdatePending;

        public event EventHandler GotFocus
        {
            add { mGotFocus += value; }
            remove { mGotFocus -= value; }
        }

        public event EventHandler LostFocus
        {
            add { mLostFocus += value; }
            remove { mLostFocus -= value; }
        }

        public event KeyEventHandler KeyDown
        {
            add { mKeyDown += value; }
            remove { mKeyDown -= value; }
        }

        public event KeyPressEventHandler KeyPress
        {
            add { mKeyPress += value; }
            remove { mKeyPress -= value; }
        }

        public event EventHandler TextChanged
        {
            add { mTextChanged += value; }
            remove { mTextChanged -= value; }
        }

        public event EventHandler HidingKeyboard
        {
            add { mHidingKeyboard += value; }
            remove { mHidingKeyboard -= value; }
        }

        /// <summary>
        /// This method sets some default properties.
        /// Align text to left at default.
        /// </summary>
        public TextBox()
        {
            //set default properties
            TextHorizontalAlignment = "Left";
            TextVerticalAlignment = "Top";
            mReadOnly = false;
        }

        /// <summary>
        /// Gets or sets the default padding for text area.
        /// </summary>
        public ThicknessCF Padding { get; set; }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public override string Text
        {
            get
            {
                // While the edit box is shown, it holds the live text and the painted base text
                // may be stale, so reads and writes go through it.
                if (mEditingTextBox != null && mEditingTextBox.Visible)
                    return mEditingTextBox.Text;

                return base.Text;
            }

            set
            {
                if (mEditingTextBox != null && mEditingTextBox.Visible)
                    mEditingTextBox.Text = value;

                // base.Text is always written, so the painted text stays in step even when the
                // edit box is hidden.
                base.Text = value;
            }
        }

        /// <summary>
        /// Indicates whether only numeric characters are allowed
        /// </summary>
        [DefaultValue(false)]
        public bool IsNumeric
        {
            get
            {
                return mIsNumeric;
            }
            set
            {
                if (mIsNumeric == value)
                    return;

                mIsNumeric = value;
            }
        }

        /// <summary>
        /// Indicates whether the control should be transparent
        /// </summary>
        [PeldevioDefaultValue(false)]
        public bool Transparent
        {
            get
            {
                return m_Transparent;
            }
            set
            {
                m_Transparent = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a String that is the currently selected text.
        /// </summary>	
        public string SelectedText
        {
            get
            {
                if (mEditingTextBox != null && mEditingTextBox.Visible)
                    return mEditingTextBox.SelectedText;
                else
                    return string.Empty;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return mReadOnly;
            }
            set
            {
                mReadOnly = value;

                if (mEditingTextBox == null)
                    return;

                mEditingTextBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets whether the visible edit box has the focus.
        /// </summary>
        public bool Focused
        {
            get
            {
                if (mEditingTextBox != null && mEditingTextBox.Visible)
                    return mEditingTextBox.Focused;
                else
                    return false;
            }
        }

        /// <summary>
        /// Indicates whether the textbox is of its original size
        /// </summary>
        public bool IsOriginalSize
        {
            get
            {
                return Width == m_OriginalWidth &&
                       Height == m_OriginalHeight;
            }
        }

        /// <summary>
        /// Indicates whether or not this component can get focus, and whether or not a keyboard will be shown for a particular component.
        /// </summary>
        public override bool Maneuverable
        {
            get
            {
                // Access is checked on every read, so a change in rights takes effect without
                // re-creating the control.
                bool hasRights = ServiceContainerCF.GetService<ISecurityServiceCF>().IsAccessGranted(this, OwnerForm);

                if ((!hasRights) || (!Visible) || (!Enabled) || ReadOnly)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The text box control that is used when the user tabs
        /// </summary>
        protected System.Windows.Forms.TextBox EditingTextBox
        {
            get { return mEditingTextBox; }
        }

        public void Focus()
        {
            if (!EnsureEditTextBoxCreatedAndUpdated())
                return;

            mEditingTextBox.Focus();
        }

        /// <summary>
        /// This method paints the graphics
        /// </summary>
        /// <param name="offscreenGraphics">The graphics to paint on</param>
        public override void OnPaint(OffscreenGraphics offscreenGraphics)
        {
            if (!Visible)
                return;

            base.OnPaint(offscreenGraphics);

            // When Transparent is set, no background, bevel or border is drawn; only the text is.
            if (!Transparent)
            {
                if (IsBackgroundTransparent())
                {
                    DrawBevel(offscreenGraphics);
                    DrawBorder(offscreenGraphics);
                }
                else
                {
                    DrawBackground(offscreenGraphics);
                }
            }

            DrawString(offscreenGraphics);
        }

        /// <summary>
        /// Selects all text in the text box
        /// </summary>
        public void SelectAll()
        {
            if (mEditingTextBox != null && mEditingTextBox.Visible)
                mEditingTextBox.SelectAll();
        }

        /// <summary>
        /// Handles the mouse down event
        /// </summary>
        /// <param name="e">Event arguments</param>
        public override void OnMouseDown(MouseEventArgs e)
        {
            HandleOnMouseDown(e);
        }

        /// <summary>
        /// Draws the text
        /// </summary>
        /// <param name="offscreenGraphics">The graphics to use</param>
        protected virtual void DrawString(OffscreenGraphics offscreenGraphics)
        {
            offscreenGraphics.DrawString(Text,
                Font,
                offscreenGraphics.CreateSolidBrush(Foreground),
                GetContentRectangle(offscreenGraphics),
                StringFormat,
                WordWrap);
        }

        /// <summary>
        /// Called whenever a element of State which affects background rendering changes.
        /// Overridden to invalidate cached TextBox background.
        /// </summary>
        protected override void OnAffectsBackgroundRendering()
        {
            mCachedTextBoxBackgroundBitmap = null;

            // After a size, colour or border change the open edit box is moved and recoloured so
            // it still covers the painted area.
            if (Focused)
                UpdateEditBoxLayout(mEditingTextBox);
        }

        /// <summary>
        /// Keeps track of when the width and height are set initially so we can check the width and height against this value later. 
        /// </summary>
        protected override void EndInit()
        {
            // Taken before base.EndInit so IsOriginalSize compares against the designed size.
            m_OriginalWidth = Width;
            m_OriginalHeight = Height;
            base.EndInit();
        }

        /// <summary>
        /// This method sets the value to the textbox and updates 
        /// the underlying adapter property.
        /// </summary>
        /// <param name="value">The value to be set to the textbox</param>
        protected virtual void SetValue(string value)
        {
            SetTextFromEditText(value);
        }

        /// <summary>
        /// Handles OnMouseDown event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleOnMouseDown(MouseEventArgs e)
        {
            if (EnsureEditTextBoxCreatedAndUpdated())
                mEditingTextBox.Focus();

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Makes sure the edit box is correctly created and updated
        /// </summary>
        /// <returns>Indicates whether the control has been created</returns>
        protected bool EnsureEditTextBoxCreatedAndUpdated()
        {
            // No edit box is created or shown for a read-only or disabled control; callers treat
            // false as "do not focus".
            if (ReadOnly || !Enabled)
                return false;

            // The text is captured before any edit box is created or shown. The Text getter
            // returns the edit box's contents once it is visible, so reading it later would read
            // the box's own stale text.
            string text = Text;
            bool created = false;

            if (mEditingTextBox == null)
            {
                mEditingTextBox = CreateEditTextBox();
                // The edit box is a native control placed on the owner form over this self-drawn
                // control, not a child of it, so its position is set in form coordinates by
                // UpdateEditBoxLayout.
                OwnerForm.Controls.Add(mEditingTextBox);
                created = true;
            }
            else if (!mEditingTextBox.Visible)
            {
                UpdateEditBoxLayout(mEditingTextBox);
                mEditingTextBox.Visible = true;
            }

            //to make sure that we have correct font info to show
            //otherwise we may get some ugly result
            if (!mEditingTextBox.Font.Equals(Font))
                mEditingTextBox.Font = Font;

            mEditingTextBox.Text = text;
            // Puts the caret after the last character so typing appends rather than overwriting.
            mEditingTextBox.SelectionStart = mEditingTextBox.Text.Length;

            // Handlers are attached only on first creation. Attaching them again on each show
            // would raise every event several times.
            if (created)
                AttachEditBoxHandlers();

            return true;
        }

        /// <summary>
        /// Creates an instance of a text box (different types for different target platforms)
        /// </summary>
        /// <returns>A new input text box</returns>
        protected virtual System.Windows.Forms.TextBox CreateEditTextBox()
        {
            var inputTextBox = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IInputTextBox>();

            inputTextBox.FilterCharacter += FilterCharacter;

            // We need to update the type of the textbox here instead of assuming everything is the standard textbox
            // CF Windows Forms only has the "regular" (non-Input/Richt/Extended) TextBox
            var editTextBox = inputTextBox as System.Windows.Forms.TextBox;
            // The factory result must also be a Windows Forms TextBox, because it is added to the
            // form and driven through that type.
            if (editTextBox == null)
                throw new ArgumentException("InputTextBox is not a TextBox!");

            //this is very important
            //otherwise if the textboxbase is created as
            //single line mode, no matter what font size you set
            //it just show the first row which uses one row
            editTextBox.Multiline = true;
            editTextBox.WordWrap = WordWrap;
            // The box takes this control's name and tab index, so form-level navigation sees it in
            // the same place.
            editTextBox.Name = Name;
            UpdateEditBoxLayout(editTextBox);
            editTextBox.TabIndex = TabIndex;
            editTextBox.Font = Font;
            editTextBox.BorderStyle = BorderStyle.None;
            editTextBox.TextAlign = m_TextHorizontalAlignment;

            return editTextBox;
        }

        /// <summary>
        /// Handles the case where the textbox is validating
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleTextBoxValidating(CancelEventArgs e)
        {
            //no-op, child class can override this method to do more
        }

        /// <summary>
        /// Handles OnKeyPress event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleOnKeyPress(KeyPressEventArgs e)
        {
            if (IsNumeric)
            {
                // Character code 8 is backspace. It is let through without raising KeyPress so
                // numeric fields can still delete.
                if (e.KeyChar == 8)//Allow backspace
                    return;

                // Non-digit characters are swallowed by setting Handled. Only accepted characters
                // raise KeyPress to subscribers.
                if (!char.IsNumber(e.KeyChar))
                    e.Handled = true;
                else
                    FireKeyPress(e);
            }
            else
                FireKeyPress(e);
        }

        /// <summary>
        /// Handles OnTextBoxGotFocus event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleOnTextBoxGotFocus(EventArgs e)
        {
            ShowKeyboard();
            FireGotFocus();
        }

        /// <summary>
        /// Shows keyboard
        /// </summary>
        protected virtual void ShowKeyboard()
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper == null)
                return;

            if (IsNumeric)
                keyboardHelper.ShowNumericKeyboard(Rectangle);
            else
                keyboardHelper.ShowFullKeyboard(Rectangle);
        }

        /// <summary>
        /// Hides keyboard
        /// </summary>
        protected virtual void HideKeyboard()
        {
            // HidingKeyboard is raised before the helper check, so subscribers are told even when
            // no keyboard helper exists.
            mHidingKeyboard.Fire(this, new EventArgs());

            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper == null)
                return;

            keyboardHelper.HideKeyboard();
        }

        /// <summary>
        /// Handles OnTextBoxKeyDown event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleOnTextBoxKeyDown(KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            if (key == Keys.Enter)
            {
                // In a multiline box a plain Enter stays in the box and re-shows the keyboard.
                // Ctrl+Enter, or Enter in a single-line box, commits the text and closes the
                // editor.
                if (MultiLine && !e.Control)
                {
                    ShowKeyboard();
                    return;
                }

                SetValue(mEditingTextBox.Text);
                Hide(true);
                return;
            }

            // Escape hides the box without calling SetValue. The lost-focus path that follows
            // still copies the edit text through CancelEdit.
            if (key == Keys.Escape)
                Hide(true);
        }

        /// <summary>
        /// Focuses the parent of the edit text box control
        /// </summary>
        protected virtual void FocusParent()
        {
            mEditingTextBox.Parent.Focus();
        }

        /// <summary>
        /// Handles the filtering of input characters
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void HandleCharacterInput(FilterCharacterEventArgs e)
        {
            //no-op, child class can override this method to do more
        }


        /// <summary>
        /// Takes over the text of the edit box
        /// </summary>
        protected virtual void CancelEdit()
        {
            // Despite its name this commits the current edit box text. It runs on lost focus, so
            // leaving the box keeps what was typed.
            if (mEditingTextBox != null && mEditingTextBox.Visible)
                SetTextFromEditText(mEditingTextBox.Text);
        }

        /// <summary>
        /// Hides the textbox
        /// </summary>
        /// <param name="focusParent">Focus the parent after hiding the textbox</param>
        protected void Hide(bool focusParent = false)
        {
            if (mEditingTextBox != null)
                mEditingTextBox.Visible = false;

            HideKeyboard();

            if (focusParent)
                FocusParent();
        }

        /// <summary>
        /// Fires OnGotFocus event
        /// </summary>
        protected virtual void FireGotFocus()
        {
            mGotFocus?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires OnLostFocus event
        /// </summary>
        protected virtual void FireLostFocus()
        {
            mLostFocus?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires OnKeyDown event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void FireKeyDown(KeyEventArgs e)
        {
            mKeyDown?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the correct PropertyChanged event if it has been subscribed to by someone.
        /// </summary>
        /// <param name="property">The name of the property that has been changed.</param>
        protected virtual void FirePropertyChanged(string property)
        {
            if (mPropertyChanged == null)
                return;

            mPropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="disposing">The value indicates if the dispose mode</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CleanResources();

            base.Dispose(disposing);
        }
        #region 私有方法

        /// <summary>
        /// Draws the background to the specified graphics. Checks a cache if it can use a cached image instead.
        /// </summary>
        /// <param name="offscreenGraphics">Graphics to draw the background to</param>
        private void DrawBackground(OffscreenGraphics offscreenGraphics)
        {
            // Two bitmap builders are used depending on whether the control still has its size
            // from EndInit. Both share one cache field, cleared by OnAffectsBackgroundRendering or
            // the rerender flag.
            if (IsOriginalSize)
            {
                if (mCachedTextBoxBackgroundBitmap == null || m_RerenderBackground)
                {
                    mCachedTextBoxBackgroundBitmap = offscreenGraphics.CreateCachedTextBoxBackgroundBitmap(Width,
                                                                                              Height,
                                                                                              Background,
                                                                                              BorderColor,
                                                                                              BorderThickness,
                                                                                              BeveledBorders);
                    m_RerenderBackground = false;
                }

                offscreenGraphics.DrawImageAccountingForTransparentBorder(mCachedTextBoxBackgroundBitmap, Left, Top, BorderColor, BorderThickness);
            }

            else
            {
                if (mCachedTextBoxBackgroundBitmap == null || m_RerenderBackground)
                {
                    mCachedTextBoxBackgroundBitmap = offscreenGraphics.CreateTextBoxBackgroundBitmap(Width,
                                                                                         Height,
                                                                                         Background,
                                                                                         BorderColor,
                                                                                         BorderThickness,
                                                                                         BeveledBorders);
                    m_RerenderBackground = false;
                }

                offscreenGraphics.DrawImageAccountingForTransparentBorder(mCachedTextBoxBackgroundBitmap, Left, Top, BorderColor, BorderThickness);
            }
        }

        private bool IsBackgroundTransparent()
        {
            if (Background == null)
                return false;

            // Only the start colour's alpha is tested. A fully transparent start colour counts as
            // a transparent background, and then only the bevel and border are drawn.
            if (Background.StartColor.A != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Sets the passed text as the current text.
        /// </summary>
        /// <param name="value"></param>
        private void SetTextFromEditText(string value)
        {
            Text = value;
        }

        /// <summary>
        /// Gets the character index at the caret position of the edit box
        /// </summary>
        private int GetCaretPos()
        {
            Point caretPos = new Point();

            INativeAPI service = ServiceContainerCF.GetService<INativeAPI>();

            uint EM_CHARFROMPOS = 0x00d7;

            // Get the position of the caret

            service.GetCaretPos(ref caretPos);

            // GetCaretPos reports the caret at (-20000, -20000) when it cannot give a usable
            // position; the caller then falls back to the selection bounds of the edit box, so -1
            // must stay the "no caret" result.
            if (caretPos.X == -20000 && caretPos.Y == -20000)
                return -1;

            IntPtr ptr = service.SendMessage(mEditingTextBox.Handle, EM_CHARFROMPOS, IntPtr.Zero, new IntPtr(MakeLParam(caretPos)));

            // EM_CHARFROMPOS returns the character index in the low 16 bits of the result, so only
            // those bits are kept. For example a result of 0x00030005 yields index 5.
            return (int)ptr & 65535;
        }
        #endregion

        #region Event Handlers
        private void FilterCharacter(object sender, FilterCharacterEventArgs e)
        {
            HandleCharacterInput(e);
        }

        private void StdTextBox_Validating(object sender, CancelEventArgs e)
        {
            HandleTextBoxValidating(e);
        }

        private void StdTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            HandleOnKeyPress(e);
        }

        /// <summary>
        /// CancelEdit must run before Hide: once the box is invisible, CancelEdit's visibility
        /// check fails and the typed text would be lost.
        /// </summary>
        private void HandleEditBoxLostFocus(EventArgs e)
        {
            CancelEdit();
            Hide();
            FireLostFocus();
        }

        private void UpdateValue()
        {
            if (mEditingTextBox != null && mEditingTextBox.Visible)
                SetValue(mEditingTextBox.Text);

            Hide();
        }

        private void FireKeyPress(KeyPressEventArgs e)
        {
            mKeyPress?.Invoke(this, e);
        }

        private void FireTextChangedEvent()
        {
            mTextChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        private void CleanResources()
        {
            DetachEditBoxHandlers();

            // FilterCharacter was hooked through IInputTextBox in CreateEditTextBox, so it is
            // removed through the same interface.
            var currentValue = mEditingTextBox as IInputTextBox;
            if (currentValue != null)
                currentValue.FilterCharacter -= FilterCharacter;

            if (mCachedTextBoxBackgroundBitmap != null)
            {
                mCachedTextBoxBackgroundBitmap.Dispose();
                mCachedTextBoxBackgroundBitmap = null;
            }

            // Hide is called without focusing the parent, because the form may already be tearing
            // down.
            Hide();
        }

        private void StdTextBox_GotFocus(object sender, EventArgs e)
        {
            HandleOnTextBoxGotFocus(e);
        }

        private void StdTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            HandleOnTextBoxKeyDown(e);
            FireKeyDown(e);
            UpdateKeyboardEditText();
        }

        private void StdTextBox_TextChanged(object sender, EventArgs e)
        {
            FireTextChangedEvent();

            if (Focused)
                UpdateKeyboardEditText();
        }

        private void StdTextBox_LostFocus(object sender, EventArgs e)
        {
            HandleEditBoxLostFocus(e);
        }

        /// <summary>
        /// Passes the text and the caret position of the edit box to the keyboard
        /// </summary>
        private void UpdateKeyboardEditText()
        {
            // Coalesces bursts of key and text events into a single posted update. The flag is
            // cleared at the start of the posted work, so a change made while that work runs posts
            // a fresh update.
            if (mKeyboardUpdatePending)
                return;

            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper == null)
                return;

            mKeyboardUpdatePending = true;

            // Posted with BeginInvoke so it runs after the edit box has processed the current key
            // or text change. Reading the caret and text here would otherwise give the state from
            // before the keystroke.
            mEditingTextBox.BeginInvoke(new Action(() =>
            {
                mKeyboardUpdatePending = false;

                int caretIndex = GetCaretPos();

                if (caretIndex == -1)
                {
                    keyboardHelper.SetEditText(mEditingTextBox.Text,
                        mEditingTextBox.SelectionStart,
                        mEditingTextBox.SelectionStart + mEditingTextBox.SelectionLength);
                }
                else
                {
                    // The caret sits at one end of the selection. When it is at SelectionStart the
                    // selection runs forward from the caret; otherwise the caret is at the far end
                    // and the length is negated, so the keyboard gets caret and anchor in the
                    // right order.
                    int selectionLength = caretIndex == mEditingTextBox.SelectionStart
                        ? mEditingTextBox.SelectionLength
                        : -mEditingTextBox.SelectionLength;

                    keyboardHelper.SetEditText(mEditingTextBox.Text, caretIndex, caretIndex + selectionLength);
                }
            }));
        }

        /// <summary>
        /// Attaches the needed event handlers to the standard textbox control
        /// </summary>
        private void AttachEditBoxHandlers()
        {
            if (mEditingTextBox == null)
                return;

            mEditingTextBox.Validating += StdTextBox_Validating;
            mEditingTextBox.GotFocus += StdTextBox_GotFocus;
            mEditingTextBox.LostFocus += StdTextBox_LostFocus;
            mEditingTextBox.KeyDown += StdTextBox_KeyDown;
            mEditingTextBox.KeyPress += StdTextBox_KeyPress;
            mEditingTextBox.TextChanged += StdTextBox_TextChanged;
        }

        /// <summary>
        /// Detaches the event handlers added in AttachEditBoxHandlers
        /// </summary>
        private void DetachEditBoxHandlers()
        {
            if (mEditingTextBox == null)
                return;

            mEditingTextBox.Validating -= StdTextBox_Validating;
            mEditingTextBox.GotFocus -= StdTextBox_GotFocus;
            mEditingTextBox.LostFocus -= StdTextBox_LostFocus;
            mEditingTextBox.KeyDown -= StdTextBox_KeyDown;
            mEditingTextBox.KeyPress -= StdTextBox_KeyPress;
            mEditingTextBox.TextChanged -= StdTextBox_TextChanged;
        }

        private void UpdateEditBoxLayout(System.Windows.Forms.TextBox editTextBox)
        {
            editTextBox.Top = Top + (int)BorderThickness.Top;
            editTextBox.Left = Left + (int)BorderThickness.Left;
            editTextBox.Height = Height - (int)(BorderThickness.Top + BorderThickness.Bottom);

            // Only a negative combined vertical padding changes the height, and it enlarges the
            // box. For example Top + Bottom = -4 adds 4 pixels.
            if (Padding != null && Padding.Top + Padding.Bottom < 0)
                editTextBox.Height -= (int)(Padding.Top + Padding.Bottom);

            editTextBox.Width = Width - (int)(BorderThickness.Left + BorderThickness.Right);

            // The edit box can show only one solid colour, so a gradient background is shown as
            // its start colour.
            if (Background != null)
                editTextBox.BackColor = Background.StartColor;

            editTextBox.ForeColor = Foreground;
        }

        private static int MakeLParam(Point p)
        {
            // Packs the point into an LPARAM with Y in the high word and X in the low word. X is
            // masked to 16 bits so that a negative X does not spread its sign bits into Y. For
            // example (X=10, Y=3) gives 0x0003000A.
            return ((p.Y << 16) | (p.X & 65535));
        }
        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Event that is fired when a property has changed.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }
        #endregion
        /// <summary>
        /// Gets if we are in KeyPanel mode.
        /// </summary>
        protected override bool KeyPanelIsEditable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if we can be selected by the keypanel.
        /// </summary>
        protected override bool KeyPanelIsSelectable
        {
            get { return this.Maneuverable; }
        }

        /// <summary>
        /// Gets if we are currently being edited by the KeyPanel
        /// </summary>
        protected override bool KeyPanelEditFocused
        {
            get
            {
                // The edit box is created on demand. If it still cannot be created, because the
                // control is read-only or disabled, this reports not focused.
                if (mEditingTextBox == null && !KeyPanelEnsureEditControlExists())
                    return false;

                return mEditingTextBox.Focused;
            }
        }

        /// <summary>
        /// Starts the editing of this component.
        /// </summary>
        protected override void KeyPanelStartEdit()
        {
            // Editing starts only in key panel edit mode, and only once. A second call while the
            // box has focus keeps the current selection and initial text.
            if (!KeyPanelInEditMode)
                return;

            if (KeyPanelEditFocused)
                return;

            if (mEditingTextBox == null && !this.KeyPanelEnsureEditControlExists())
                return;

            mEditingTextBox.Text = Text;
            mEditingTextBox.Visible = true;
            mEditingTextBox.Enabled = true;
            mEditingTextBox.Focus();

            mEditingTextBox.SelectAll();

            // Saved so that KeyPanelCancelEdit can restore the text from before editing began.
            mKeyPadInitialText = Text;
        }

        /// <summary>
        /// Ends the editing of this component.
        /// </summary>
        protected override void KeyPanelEndEdit()
        {
            UpdateValue();
        }

        /// <summary>
        /// Cancels the editing of this component.
        /// </summary>
        protected override void KeyPanelCancelEdit()
        {
            // Only the edit box text is restored; the edit stays open, and the value is committed
            // later by KeyPanelEndEdit or on lost focus.
            mEditingTextBox.Text = mKeyPadInitialText;
        }

        /// <summary>
        /// Ensures that the edit control is prepared to be edited.
        /// </summary>
        /// <returns>True is the control exists.</returns>
        protected override bool KeyPanelEnsureEditControlExists()
        {
            EnsureEditTextBoxCreatedAndUpdated();
            return (mEditingTextBox != null);
        }
    }
}
