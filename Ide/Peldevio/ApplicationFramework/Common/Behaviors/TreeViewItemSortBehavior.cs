/*
 * Sorts a TreeViewItem's child items ascending by a property named through attached properties.
 * Setting AutoSort to true sorts once the item is loaded. The sort uses an ICustomComparer
 * assigned as CustomSort on the default ListCollectionView of ItemsSource when CustomSort is set,
 * or a single SortDescription otherwise. Setting AutoSort to false undoes whichever of the two is
 * active.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public static class TreeViewItemSortBehavior
    {
        /// <summary>
        /// Registered with only a change callback, so the default is false and sorting starts only
        /// when the value changes to true.
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty =
            DependencyProperty.RegisterAttached("AutoSort", typeof(bool), typeof(TreeViewItemSortBehavior),
                new UIPropertyMetadata(AutoSortPropertyChangedHandler));

        /// <summary>
        /// Read only when a sort runs; it has no callback, so changing it later does not re-sort
        /// until AutoSort changes again.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(TreeViewItemSortBehavior));

        public static readonly DependencyProperty CustomSortProperty =
            DependencyProperty.RegisterAttached("CustomSort", typeof(ICustomComparer), typeof(TreeViewItemSortBehavior));

        public static bool GetAutoSort(DependencyObject target)
        {
            return (bool)target.GetValue(AutoSortProperty);
        }

        public static void SetAutoSort(DependencyObject target, bool value)
        {
            target.SetValue(AutoSortProperty, value);
        }

        public static string GetPropertyName(DependencyObject target)
        {
            return (string)target.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName(DependencyObject target, string value)
        {
            target.SetValue(PropertyNameProperty, value);
        }

        public static ICustomComparer GetCustomSort(DependencyObject target)
        {
            return (ICustomComparer)target.GetValue(CustomSortProperty);
        }

        public static void SetCustomSort(DependencyObject target, ICustomComparer value)
        {
            target.SetValue(CustomSortProperty, value);
        }

        private static void AutoSortPropertyChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Elements other than TreeViewItem are ignored in both directions.
            if (!(sender is TreeViewItem item))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                SortItems(item);

                return;
            }

            ResetSort(item);
        }

        private static void SortItems(TreeViewItem item)
        {
            // Before load the sort is deferred to the Loaded event; HandleLoaded removes itself
            // first, so later reloads do not sort again.
            if (!item.IsLoaded)
            {
                item.Loaded += HandleLoaded;

                return;
            }

            var propertyName = GetPropertyName(item);
            // Direction is always ascending; no attached property controls it.
            var direction = ListSortDirection.Ascending;

            SortCollectionView(item, propertyName, direction);
        }

        private static void HandleLoaded(object sender, RoutedEventArgs e)
        {
            var item = (TreeViewItem)sender;
            item.Loaded -= HandleLoaded;

            SortItems(item);
        }

        private static void SortCollectionView(TreeViewItem item, string propertyName, ListSortDirection direction)
        {
            var customSort = GetCustomSort(item);

            if (customSort != null)
            {
                // The custom comparer needs ItemsSource whose default view is a
                // ListCollectionView. If that view is null or of another type, no sort is applied
                // and there is no fallback to SortDescriptions.
                var defaultView = CollectionViewSource.GetDefaultView(item.ItemsSource) as ListCollectionView;

                if (defaultView != null)
                {
                    // The comparer receives the property name and direction before it is
                    // installed, so it compares by the same key a SortDescription would.
                    customSort.PropertyName = propertyName;
                    customSort.SortDirection = direction;
                    defaultView.CustomSort = customSort;
                }
            }
            else
            {
                // Clearing first keeps exactly one description; sorting twice by Name would
                // otherwise leave two identical Name entries.
                item.Items.SortDescriptions.Clear();
                item.Items.SortDescriptions.Add(new SortDescription(propertyName, direction));
            }
        }

        private static void ResetSort(TreeViewItem item)
        {
            var defaultView = CollectionViewSource.GetDefaultView(item.ItemsSource) as ListCollectionView;

            // With no custom sort active, the SortDescription path is assumed, so its descriptions
            // are cleared. Otherwise only CustomSort is reset, and SortDescriptions are left
            // unchanged.
            if (defaultView == null || defaultView.CustomSort == null)
            {
                item.Items.SortDescriptions.Clear();

                return;
            }

            defaultView.CustomSort = null;
        }
    }
}
