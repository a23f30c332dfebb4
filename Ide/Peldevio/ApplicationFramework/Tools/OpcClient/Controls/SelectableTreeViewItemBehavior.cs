/*
 * Exposes a TreeView's selected item as a bindable dependency property, because the tree's own
 * SelectedItem is read-only. Data flows one way: each selection change in the tree writes
 * SelectedItem, but setting SelectedItem does not change the tree's selection.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    internal class SelectableTreeViewItemBehavior : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(SelectableTreeViewItemBehavior));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }

            set { SetValue(SelectedItemProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectedItemChanged += OnSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unsubscribing here keeps the tree from holding on to this behavior after it is
            // detached.
            AssociatedObject.SelectedItemChanged -= OnSelectedItemChanged;
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = e.NewValue;
        }
    }
}
