namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Core.Controls.Api.Designer;
    using Peldevio.ApplicationFramework.Common.Designer;
    using Peldevio.ApplicationFramework.Common.Utilities;

    /// <summary>
    /// Represents a ComboBox that contains a URL.
    /// </summary>
    public class UrlComboBox : ComboBox, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Name of the URL property.
        /// </summary>
        private const string UrlName = "Url";

        /// <summary>
        /// URL to display.  This property is two-way-bound, meaning if the user
        /// changes the URL, it is updated.
        /// </summary>
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(Uri), typeof(UrlComboBox), new FrameworkPropertyMetadata(new Uri(Web.StandardPage), new PropertyChangedCallback(OnUrlChanged)));

        /// <summary>
        /// Indicates whether the URL changed.
        /// </summary>
        public static readonly DependencyProperty IsUrlChangedProperty = DependencyProperty.Register("IsUrlChanged", typeof(bool), typeof(UrlComboBox), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Indicates whether the object is initializing.
        /// </summary>
        private bool isInitializing;

        /// <summary>
        /// Gets a value indicating whether the object is initializing.
        /// </summary>
        private bool IsInitializing
        {
            get
            {
                return this.isInitializing;
            }

            set
            {
                this.isInitializing = value;
            }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Uri Url
        {
            get
            {
                return (Uri)this.GetValue(UrlProperty);
            }

            set
            {
                this.SetValue(UrlProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the URL has changed.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsUrlChanged
        {
            get
            {
                return (bool)this.GetValue(IsUrlChangedProperty);
            }

            set
            {
                this.SetValue(IsUrlChangedProperty, value);
            }
        }

        /// <summary>
        /// Raises the Initialized event.  A layout-specific version of this method.
        /// </summary>
        /// <param name="e">Passed to the base-class's OnInitialized method.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!this.IsReadOnly)
            {
                // These handlers are attached once, in OnInitialized, and only when the box is not
                // read-only. Setting IsReadOnly later does not add or remove them.
                this.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnGotKeyboardFocus);
                this.PreviewMouseDown += new MouseButtonEventHandler(this.OnPreviewMouseDown);
                this.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnLostKeyboardFocus);
            }
        }

        /// <summary>
        /// Raises the SelectionChanged event.  Overrides the base class in order to
        /// update the URL when a selection is made outside the highlighted selection box.
        /// </summary>
        /// <param name="e">A SelectionChangedEventArgs that contains the event data.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Do not do anything in design time.
            if (!PeldevioDesignerProperties.IsInDesignMode && !this.IsInitializing)
            {
                // If the URL box is highlighted, only pass the selection on
                // to the base class when something was added.
                if (this.IsSelectionBoxHighlighted)
                {
                    // When the selection box is highlighted, a selection that only removes items
                    // is swallowed entirely. Neither the base handler nor the URL update runs.
                    if (e.AddedItems.Count > 0)
                    {
                        base.OnSelectionChanged(e);
                    }

                    // The early return skips UpdateUrlAndNotifyChange, so a highlighted selection
                    // never navigates by itself.
                    return;
                }

                // A selection made outside the highlighted box navigates straight away. The
                // keyboard is then hidden because typing is no longer needed.
                base.OnSelectionChanged(e);
                this.UpdateUrlAndNotifyChange();
                this.HideOnscreenKeyboard();
            }
        }

        /// <summary>
        /// Invoked when an unhandled System.Windows.Input.Keyboard.KeyDown attached event
        /// reaches an element in its route that is derived from this class.  Allows users
        /// to navigate to another page by pressing the enter or return key.
        /// </summary>
        /// <param name="e">Data about the event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter commits whatever has been typed. The base handler runs first, so the
            // ComboBox's own key handling is already done.
            if (e.Key == Key.Enter)
            {
                this.UpdateUrlAndNotifyChange();
            }
        }

        /// <summary>
        /// Method that is called when the URL property has changed.
        /// </summary>
        /// <param name="d">UrlComboBox that the property is attached to.</param>
        /// <param name="e">Property change event args.</param>
        private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UrlComboBox webBrowser = (UrlComboBox)d;
            // A null Url clears the text.
            string newUrl = e.NewValue == null ? string.Empty : ((Uri)e.NewValue).ToString();
            // Writing Text here keeps the editable field in step when Url is set from code or a
            // binding, not only from typing.
            webBrowser.Text = newUrl;
        }

        /// <summary>
        /// Handles the <see cref="E:GotKeyboardFocus"/> event when one of the child controls gets keyboard focus.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> that contains the event data.</param>
        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // No keyboard is shown while the drop-down is open, because the user is picking from
            // the list rather than typing.
            if (this.IsDropDownOpen == false && !PeldevioDesignerProperties.IsInDesignMode)
            {
                this.ShowOnscreenKeyboard();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:LostKeyboardFocus"/> event when one of the child controls loses keyboard focus.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> that contains the event data.</param>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.HideOnscreenKeyboard();
        }

        /// <summary>
        /// Fires when an element receives a MouseButtonEventArgs event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.Input.MouseButtonEventArgs"/> that contains the event data.</param>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the arrow's border opens the drop-down, so the keyboard is hidden. A
            // press anywhere else is taken as the start of typing.
            if (sender != null)
            {
                if (IsBorderAroundArrow(e.OriginalSource as FrameworkElement))
                {
                    this.HideOnscreenKeyboard();
                }
                else
                {
                    this.ShowOnscreenKeyboard();
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the specified element is the border on the part of the ComboBox
        /// that has the arrow.
        /// </summary>
        /// <param name="fe">A <see cref="FrameworkElement"/> that is of a possible child element that this check is being a<see cref="System.Windows.Controls.Border"/>.</param>
        /// <returns><c>true</c> if the framework element is a border; <c>false</c> otherwise.</returns>
        private static bool IsBorderAroundArrow(FrameworkElement fe)
        {
            // The null check comes first because OriginalSource may not be a FrameworkElement, and
            // IsBorder dereferences its argument.
            return fe != null && IsBorder(fe) && IsBackgroundOfToggleButton(fe);
        }

        /// <summary>
        /// Signals a change of the URL and updates the Url property.
        /// </summary>
        private void UpdateUrlAndNotifyChange()
        {
            // Setting true and then false right away gives listeners bound to IsUrlChanged a
            // rising edge. The property always rests at false afterwards.
            this.IsUrlChanged = true;
            this.IsUrlChanged = false;
            // Url is updated only after the change pulse has been raised.
            this.UpdateUrl();
        }

        /// <summary>
        /// Updates the URL to what's in the text field.
        /// </summary>
        private void UpdateUrl()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            Uri newUri;
            // RelativeOrAbsolute accepts almost any text, including relative strings such as
            // "foo". Only text that fails to parse leaves Url unchanged.
            if (Uri.TryCreate(this.Text, UriKind.RelativeOrAbsolute, out newUri))
            {
                this.Url = newUri;
            }
        }

        /// <summary>
        /// Shows the operating system onscreen keyboard.
        /// </summary>
        private void ShowOnscreenKeyboard()
        {
            var keyboard = KeyboardHelperFactory.KeyboardHelper;
            if (keyboard != null)
            {
                // The keyboard is placed using the box's own screen rectangle, taken from
                // ScreenBounds.
                keyboard.ShowFullKeyboard(this.ScreenBounds);
            }
        }

        /// <summary>
        /// Hides the operating system onscreen keyboard.
        /// </summary>
        private void HideOnscreenKeyboard()
        {
            var keyboard = KeyboardHelperFactory.KeyboardHelper;
            if (keyboard != null)
            {
                keyboard.HideKeyboard();
            }
        }

        /// <summary>
        /// Gets the screen bounds to display the keyboard.
        /// </summary>
        private Rectangle ScreenBounds
        {
            get
            {
                System.Windows.Point point = this.PointToScreen(new System.Windows.Point(0, 0));
                // This uses the laid-out ActualWidth and ActualHeight, so no explicit Width or
                // Height is needed.
                System.Drawing.Size size = new System.Drawing.Size((int)this.ActualWidth, (int)this.ActualHeight);
                // Fractional positions and sizes are truncated toward zero. For example, a point
                // at 10.7 becomes 10.
                return new Rectangle((int)point.X, (int)point.Y, size.Width, size.Height);
            }
        }

        /// <summary>
        /// Returns a value indicating whether the specified element is a border.
        /// </summary>
        /// <param name="fe">A <see cref="FrameworkElement"/> that is of a possible child element that this check is
        /// being performed on.</param>
        /// <returns>Returns <c>true</c> if the framework element is a border; <c>false</c> otherwise.</returns>
        private static bool IsBorder(FrameworkElement fe)
        {
            // This is an exact type match, so classes derived from Border do not count.
            return fe.GetType() == typeof(System.Windows.Controls.Border);
        }

        /// <summary>
        /// Returns a value indicating whether the specified element is the border that's around
        /// the background of the toggle button that has the arrow.
        /// </summary>
        /// <param name="fe">A <see cref="FrameworkElement"/> to check whether it is the border
        /// around the background of the toggle button.</param>
        /// <returns><c>true</c> if the framework element is the border around the arrow;
        /// <c>false</c> otherwise.</returns>
        private static bool IsBackgroundOfToggleButton(FrameworkElement fe)
        {
            // Only a Border that a ToggleButton's template created is matched, which is the arrow
            // part of the ComboBox template.
            return fe.TemplatedParent != null && fe.TemplatedParent.GetType() == typeof(System.Windows.Controls.Primitives.ToggleButton);
        }

        /// <summary>
        /// Implements the BeginInit method of the System.ComponentModel.ISupportInitialize interface.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            // While IsInitializing is true, OnSelectionChanged ignores selection changes that come
            // from setting up items during loading.
            this.IsInitializing = true;
        }

        /// <summary>
        /// Implements the EndInit method of the System.ComponentModel.ISupportInitialize interface.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            this.IsInitializing = false;
        }
    }
}
