/*
 * Commits a TextBox's text to its binding source whenever the box loses keyboard focus, through
 * UpdateBindingSource, which subclasses can override to change what a focus loss does.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class UpdateBindingOnLostFocusBehavior : LocalizedBehaviorBase<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocus;
        }

        protected virtual void UpdateBindingSource()
        {
            var binding = AssociatedObject.GetBindingExpression(TextBox.TextProperty);

            // A TextBox whose Text is not bound has nothing to update, so losing focus then does
            // nothing.
            if (binding == null)
            {
                return;
            }

            binding.UpdateSource();
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateBindingSource();
        }
    }
}
