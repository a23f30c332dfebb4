/*
 * Keeps a TextBox and a URL-holding Value in step. Attaching and every change of Value write
 * Value.ToString() into the text. Losing keyboard focus runs the text through
 * UrlValidator.CheckAndCorrectUrl and stores the result in Value, whose change callback then
 * writes it back, so the box shows the checked form.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class UrlInputFormatBehavior : LocalizedBehaviorBase<TextBox>
    {
        /// <summary>
        /// Registered as a dependency property so Value can be bound; its change callback is the
        /// path from Value to the text once attached.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value),
            typeof(object),
            typeof(UrlInputFormatBehavior),
            new FrameworkPropertyMetadata(OnValuePropertyChangedCallback));
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocus;
            // Shows a Value set before attaching, since the change callback found no TextBox at
            // that time and returned.
            SetTextBoxTextToValue();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocus;
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ValidateInput();
        }

        private static void OnValuePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ((UrlInputFormatBehavior)dependencyObject).SetTextBoxTextToValue();
        }

        private void ValidateInput()
        {
            // Before attaching, or after detaching, there is no text to validate.
            if (AssociatedObject == null)
            {
                return;
            }

            Value = UrlValidator.CheckAndCorrectUrl(AssociatedObject.Text, false, false);
        }

        private void SetTextBoxTextToValue()
        {
            var textBox = AssociatedObject;

            if (textBox == null)
            {
                return;
            }

            // A null Value leaves whatever the user typed in the box.
            if (Value == null)
            {
                return;
            }

            AssociatedObject.Text = Value.ToString();
        }
    }
}
