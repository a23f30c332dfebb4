/*
 * Pushes a TextBox's text to its binding source when Enter is released, then moves focus to the
 * next element unless the box is a RibbonTextBox. The KeyUp handler is attached on each Loaded and
 * removed through an action built with ActionExtensions.Once, which is invoked on Unloaded and on
 * detaching.
 */
using System;
using Peldevio.ApplicationFramework.Common.Extensions.System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class UpdateBindingOnEnterBehavior : LocalizedBehaviorBase<TextBox>
    {
        private Action _undoSubscriptionAction;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= OnLoaded;
            Undo();
            AssociatedObject.Unloaded -= OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A new removal action is built on every Loaded, pairing each KeyUp subscription with
            // its own removal.
            _undoSubscriptionAction = ActionExtensions.Once(UnsubscribeKeyUp, false);
            AssociatedObject.KeyUp += OnKeyUp;
        }

        private void OnUnloaded(object s, RoutedEventArgs e)
        {
            Undo();
        }

        private void UnsubscribeKeyUp()
        {
            AssociatedObject.KeyUp -= OnKeyUp;
        }

        private void Undo()
        {
            // The action is null until the first Loaded, so unloading or detaching before then
            // does nothing.
            _undoSubscriptionAction?.Invoke();
        }

        private void OnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key != Key.Enter) return;
            // The source is updated before the ribbon check, so a RibbonTextBox still commits its
            // value on Enter even though its focus stays put.
            Binding();

            var isInsideRibbon = AssociatedObject is Microsoft.Windows.Controls.Ribbon.RibbonTextBox;

            if (isInsideRibbon) return;

            AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void Binding()
        {
            AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
