/*
 * Checks a TextBox against a regular expression when the box loses keyboard focus. Matching text
 * is copied into Value. Non-matching text is replaced by Value's string form, or by an empty
 * string when Value is null, so Value holds the last accepted input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class RegexValidationBehavior : LocalizedBehaviorBase<TextBox>
    {
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value",
          typeof(object),
          typeof(RegexValidationBehavior),
          new PropertyMetadata(null));

        public static readonly DependencyProperty RegexProperty =
          DependencyProperty.Register("Regex",
          typeof(string),
          typeof(RegexValidationBehavior),
          new PropertyMetadata(null));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Regex
        {
            get { return (string)GetValue(RegexProperty); }
            set { SetValue(RegexProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.LostKeyboardFocus += this.OnRevertControlValue;
        }
        
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostKeyboardFocus -= this.OnRevertControlValue;
        }

        /// <summary>
        /// IsMatch succeeds if the pattern matches anywhere in the text unless the pattern is
        /// anchored, so "\d+" accepts "a1". The Regex is rebuilt from the property on every call.
        /// The method is virtual so a subclass can change the check.
        /// </summary>
        protected virtual void ValidateInput()
        {
            var regex = new Regex(Regex);
            if (!regex.IsMatch(AssociatedObject.Text))
                AssociatedObject.Text = Value == null ? string.Empty : Value.ToString();
            else
                Value = AssociatedObject.Text;
        }

        private void OnRevertControlValue(object sender, KeyboardFocusChangedEventArgs e)
        {
            ValidateInput();
        }
    }
}
