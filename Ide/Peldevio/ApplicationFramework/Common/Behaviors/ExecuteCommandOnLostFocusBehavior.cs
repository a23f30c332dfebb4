/*
 * Runs the RibbonTextBox's bound Command with its CommandParameter each time the box loses
 * keyboard focus.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Windows.Controls.Ribbon;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class ExecuteCommandOnLostFocusBehavior : LocalizedBehaviorBase<RibbonTextBox>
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

        /// <summary>
        /// Does nothing when Command is null or CanExecute returns false. It is virtual, so
        /// subclasses can change what losing focus triggers.
        /// </summary>
        protected virtual void ExecuteCommand()
        {
            if (AssociatedObject.Command == null)
                return;

            if (AssociatedObject.Command.CanExecute(AssociatedObject.CommandParameter))
            {
                AssociatedObject.Command.Execute(AssociatedObject.CommandParameter);
            }
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ExecuteCommand();
        }
    }
}
