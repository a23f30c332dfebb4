using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public partial class ItemContainerHelper<T> where T : DependencyObject
    {
        /// <summary>
        /// The nearest container above the element (the element itself not counted), going up the
        /// visual tree (the logical one for content elements) as far as the items control; null if
        /// there is none.
        /// </summary>
        protected T GetParentItemContainer(DependencyObject element)
        {
            DependencyObject current = element;
            while (current != null && current != this.ItemsControl)
            {
                current = current is Visual || current is Visual3D ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
                if (current is T container)
                {
                    return container;
                }
            }

            return null;
        }
    }
}
