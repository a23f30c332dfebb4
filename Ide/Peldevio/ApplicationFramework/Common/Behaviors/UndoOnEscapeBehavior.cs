/*
 * Lets Escape in a TextBox discard edits that have not yet reached the binding source: each
 * KeyDown with Escape re-reads the bound value into Text through UpdateTarget.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class UndoOnEscapeBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += OnKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= OnKeyDown;
        }

        protected virtual void UpdateBindingTarget(KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key != Key.Escape) return;

            // Without a binding on Text the call is skipped and Escape has no effect.
            AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
        }

        private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            UpdateBindingTarget(keyEventArgs);
        }
    }
}
