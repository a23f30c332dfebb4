/*
 * Keeps a TextBlock's foreground in step with its enabled state, black while enabled and dark grey
 * while disabled. Handlers are hooked when the behavior attaches and unhooked when it detaches.
 * Both Loaded and IsEnabledChanged call ChangeTextColor, which reads IsEnabled each time, so the
 * colour is set once when the block loads and again on every change of state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// Behavior sets a grey text color when the attached textblock is disabled, and black when it is enabled.
    /// </summary>
    public class SetGreyColorOnDisabledTextBehavior : LocalizedBehaviorBase<TextBlock>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Loaded sets the colour for the state the block starts in; IsEnabledChanged alone
            // would leave it unset until the first change.
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.IsEnabledChanged += AssociatedObjectIsEnabledChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.IsEnabledChanged -= AssociatedObjectIsEnabledChanged;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            ChangeTextColor();
        }

        private void AssociatedObjectIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeTextColor();
        }

        private void ChangeTextColor()
        {
            var textBlock = AssociatedObject;
            // Assigning Foreground here replaces any foreground set on the block elsewhere.
            if (textBlock.IsEnabled)
            {
                textBlock.Foreground = Brushes.Black;
            }
            else
            {
                textBlock.Foreground = Brushes.DarkGray;
            }
        }
    }
}
