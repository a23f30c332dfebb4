using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// This is the class a client displaces if he wants custom dialog in PeldevioSCADA.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Dialog : Window
    {

        /// <summary>
        /// ValidationErrorCountProperty
        /// </summary>
        public static readonly DependencyProperty ValidationErrorCountProperty;

        /// <summary>
        /// TitleFontProperty
        /// </summary>
        public static readonly DependencyProperty TitleFontProperty;

        /// <summary>
        /// TitleFontSizeProperty
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty;

        /// <summary>
        /// ButtonFontSizeProperty
        /// </summary>
        public static readonly DependencyProperty ButtonFontSizeProperty;

        /// <summary>
        /// ButtonFontProperty
        /// </summary>
        public static readonly DependencyProperty ButtonFontProperty;

        /// <summary>
        /// This event is fired when the Ok Button is pressed.
        /// </summary>
        public event EventHandler<CancelEventArgs> OkPressed;

        /// <summary>
        /// Dialog's constructor.
        /// </summary>
        static Dialog()
        {
            // This ties Dialog to its own default style, so a template keyed on typeof(Dialog) is
            // picked up without setting Style explicitly.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(typeof(Dialog)));
            // The error count starts at 0 and is changed only by OnValidationError.
            ValidationErrorCountProperty = DependencyProperty.Register("ValidationErrorCount", typeof(int), typeof(Dialog), new FrameworkPropertyMetadata(0));

            // The font defaults are read from ProjectUISettings once, when the type is first used.
            // Later changes to those settings do not change these defaults.
            TitleFontProperty = DependencyProperty.Register("TitleFont", typeof(FontFamily), typeof(Dialog), new FrameworkPropertyMetadata(ProjectUISettings.TitleFontFamily));

            TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(Dialog), new FrameworkPropertyMetadata(ProjectUISettings.TitleFontSize));

            ButtonFontSizeProperty = DependencyProperty.Register("ButtonFontSize", typeof(double), typeof(Dialog), new FrameworkPropertyMetadata(ProjectUISettings.FontSize));

            ButtonFontProperty = DependencyProperty.Register("ButtonFont", typeof(FontFamily), typeof(Dialog), new FrameworkPropertyMetadata(ProjectUISettings.FontFamily));
        }

        /// <summary>
        /// The standard ctor.
        /// </summary>
        public Dialog()
        {
            // The window-level FontFamily and FontSize are set in the instance constructor, so a
            // value set in XAML or by a derived class after base construction overrides them.
            FontFamily = ProjectUISettings.FontFamily;
            //Since this is a Nearest Ancestor control, we can be sure that the WPF will be looking at the Closest Ancestor. Hence this line is not conditional.
            Validation.AddErrorHandler(this, this.OnValidationError);
            
            FontSize = ProjectUISettings.FontSize;
        }

        /// <summary>
        /// Gets/sets the validation error count
        /// </summary>
        public int ValidationErrorCount
        {
            get { return (int)GetValue(ValidationErrorCountProperty); }
            set { SetValue(ValidationErrorCountProperty, value); }
        }

        /// <summary>
        /// Returns the rectangle for the Dialog Window.
        /// </summary>
        private System.Drawing.Rectangle GetDesignerWindowAsRectangle 
        {
            get
            {
                // PointToScreen needs the window to be connected to a presentation source, so
                // ShowKeyboard should be called only once the window is shown.
                var point = this.PointToScreen(new Point(0,0));
                 
                // Width and Height are the set window dimensions, and they are truncated to int.
                // When they are unset (NaN), ActualWidth and ActualHeight are used instead.
                var size = new System.Drawing.Size((int)(double.IsNaN(this.Width) ? this.ActualWidth : this.Width), (int)(double.IsNaN(this.Height) ? this.ActualHeight : this.Height));
                var rect = new System.Drawing.Rectangle((int)point.X, (int)point.Y, size.Width, size.Height);

                return rect;
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard.
        /// </summary>
        public void ShowKeyboard()
        {
            // When no keyboard helper is registered, showing and hiding the keyboard do nothing.
            var keyboard = KeyboardHelperFactory.KeyboardHelper;
            if (keyboard == null)
            {
                return;
            }

            keyboard.ShowFullKeyboard(GetDesignerWindowAsRectangle);
        }

        /// <summary>
        /// Hides the keyboard.
        /// </summary>
        public virtual void HideKeyboard()
        {
            var keyboard = KeyboardHelperFactory.KeyboardHelper;
            
            if(keyboard != null)
            keyboard.HideKeyboard();
        }
        
        /// <summary>
        /// Called when the template is applied to the Control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            this.ApplyResourcesOnWindow();
        }

        /// <summary>
        /// This event is fired when the left mouse button is pressed down on the dialog.
        /// So the window can be dragged.
        /// </summary>
        /// <param name="e">THe EventArgs.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove throws InvalidOperationException unless the left mouse button is down.
            // Calling it here, inside the left-button-down handler, meets that condition. The call
            // blocks until the button is released.
            this.DragMove();
        }

        /// <summary>
        /// This method is the eventhandler for the Textbox.GotFocus event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The EventArgs.</param>
        protected virtual void OnTextboxGotFocus(object sender,RoutedEventArgs e)
        {
            this.ShowKeyboard();
        }

        /// <summary>
        /// This method is the eventhandler for the Textbox.LostFocus event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The EventArgs.</param>
        protected virtual void OnTextboxLostFocus(object sender,RoutedEventArgs e)
        {
            this.HideKeyboard();
        }
        
        /// <summary>
        /// This method will fire the OkPressed Event.
        /// </summary>
        internal void OnOkButtonClick()
        {
            // With no subscribers the dialog always closes. With subscribers, any handler that
            // sets Cancel keeps it open. All handlers share one CancelEventArgs, so a later
            // handler sees and can overwrite an earlier handler's choice.
            if (OkPressed != null)
            {
                var eventArgs = new CancelEventArgs();
                OkPressed(this, eventArgs);

                if (eventArgs.Cancel)
                    return;
            }
            
            // Setting DialogResult is only allowed on a window opened with ShowDialog. For a
            // window opened with Show, it throws InvalidOperationException.
            DialogResult = true; //Do not call this.Close(), as the DialogResult = true function also calls Close. Calling this.Close can result in an exception being thrown.
        }

        /// <summary>
        /// Closes the dialog as cancelled (the Cancel button of the dialog style). Like OK, this
        /// sets DialogResult, which closes the window.
        /// </summary>
        internal void CloseWithCancel()
        {
            DialogResult = false;
        }

        /// <summary>
        /// This is the eventhandler for the Validation.Error event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The EventArgs.</param>
        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Each Added event is expected to be paired with a later Removed event, which keeps
            // the count equal to the number of current errors. The handler is registered on the
            // dialog itself, so it receives errors that bubble up from any descendant binding with
            // NotifyOnValidationError.
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    ValidationErrorCount += 1;
                    break;
                case ValidationErrorEventAction.Removed:
                    ValidationErrorCount -= 1;
                    break;
            }
        }
    }
}
