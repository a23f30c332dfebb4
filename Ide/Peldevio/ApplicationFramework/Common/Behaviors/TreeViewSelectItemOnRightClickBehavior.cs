/*
 * Selects the TreeViewItem that a right mouse press comes from, handling the tunneling preview
 * event on the TreeView so the selection changes before inner elements handle the press.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;


    public class TreeViewSelectItemOnRightClickBehavior : Behavior<TreeView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseRightButtonDown += AssociatedObject_PreviewMouseRightButtonDown;
        }

        void AssociatedObject_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a Source that is itself a TreeViewItem is selected; any other source leaves the
            // selection as it was.
            var item = e.Source as TreeViewItem;
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseRightButtonDown -= AssociatedObject_PreviewMouseRightButtonDown;
        }
    }
}
