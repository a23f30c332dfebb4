/*
 * Gives keyboard focus to the ListBox itself when the right mouse button goes down over it, using
 * the tunneling preview event so this runs before inner elements see the press; the selection is
 * not changed.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;


    public class SelectListBoxOnRightClickBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseRightButtonDown += AssociatedObject_PreviewMouseRightButtonDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseRightButtonDown -= AssociatedObject_PreviewMouseRightButtonDown;
        }

        void AssociatedObject_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            AssociatedObject.Focus();
        }
    }
}
