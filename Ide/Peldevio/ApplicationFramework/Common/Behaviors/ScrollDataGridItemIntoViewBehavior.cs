/*
 * Scrolls a DataGrid so that its selected item is visible, both after the grid loads and after
 * each selection change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class ScrollDataGridItemIntoViewBehavior : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += this.OnSelectionChanged;
            AssociatedObject.SelectionChanged += this.OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= this.OnSelectionChanged;
            AssociatedObject.SelectionChanged -= this.OnSelectionChanged;
        }

        /// <summary>
        /// One handler serves both Loaded and SelectionChanged, because its EventArgs parameter
        /// accepts both kinds of event arguments.
        /// </summary>
        private void OnSelectionChanged(object sender, System.EventArgs e)
        {
            // we need to use the Dispatcher because the ScrollIntoView has to run after the UI was updated
            AssociatedObject.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(this.ScrollIfNecessary));
        }

        private void ScrollIfNecessary()
        {
            // When nothing is selected, whether at load time or after the selection is cleared,
            // there is nothing to scroll to.
            if (AssociatedObject.SelectedItem == null)
                return;

            AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
        }
    }
}
