/*
 * Finds the data item shown under a point in a TreeView.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class TreeViewItemContainerHelper :ItemContainerHelper<TreeViewItem>
    {
        public TreeViewItemContainerHelper(TreeView treeView) : base(treeView) { }
        public override object GetDataObjectFromPoint(Point point)
        {
            TreeViewItem containerAtPoint = this.GetItemContainerFromPoint(point);
            if (containerAtPoint == null)
            {
                // No container under the point yields null rather than an item.
                return null;
            }
            TreeViewItem parentContainer = this.GetParentItemContainer(containerAtPoint);
            if (parentContainer != null)
            {
                // A nested container is known only to its parent's ItemContainerGenerator, so the
                // lookup goes there. The root generator covers top-level items only.
                return parentContainer.ItemContainerGenerator.ItemFromContainer((DependencyObject)containerAtPoint);
            }
            return this.ItemsControl.ItemContainerGenerator.ItemFromContainer((DependencyObject)containerAtPoint);
        }
    }
}
