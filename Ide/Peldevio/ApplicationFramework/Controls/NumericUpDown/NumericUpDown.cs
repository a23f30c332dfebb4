using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Controls.NumericUpDown
{
    /// <summary>
    /// Text box for a whole number: typed digits set <see cref="Value"/>, the up and down keys step it
    /// by one, and every change raises <see cref="ValueChanged"/>.
    /// </summary>
    public class NumericUpDown : System.Windows.Controls.TextBox
    {
        #region Dependency Properties and Events

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericUpDown));

        #endregion

        #region Constructors

        public NumericUpDown()
        {
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        #endregion

        #region Properties and Events

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only digits (and a leading minus) can be typed.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char character in e.Text)
            {
                if (!char.IsDigit(character) && character != '-')
                {
                    e.Handled = true;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value += e.Key == Key.Up ? 1 : -1;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Text that reads as a number sets the value; other text leaves it as it is.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int value;
            if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value) && value != Value)
            {
                Value = value;
            }
        }

        /// <summary>
        /// On leaving, the text shows the value again.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        #endregion

        #region Private Methods

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown)d;
            string text = ((int)e.NewValue).ToString(CultureInfo.CurrentCulture);
            if (numericUpDown.Text != text)
            {
                numericUpDown.Text = text;
            }
            numericUpDown.RaiseEvent(new RoutedEventArgs(ValueChangedEvent, numericUpDown));
        }

        #endregion
    }
}
