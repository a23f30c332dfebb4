using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// SelectedTreeViewItemBehavior is a Behavior&lt;TreeView&gt; that controls the workings of the Project Explorer TreeView SelectedItem binding.
    /// </summary>
    /// <remarks>
    /// There are two primary uses for this Behavior. One is to provide the two-way databinding for SelectedItem, the other is to provide the solution for getting the
    /// most recently selected TreeViewItem to expand itself.
    /// </remarks>
    public class SelectedTreeViewItemBehavior : Behavior<TreeView>
    {
        /// <summary>
        /// Identifies the SelectedItemProperty Dependency Property used within this TreeView Behavior.
        /// </summary>
        /// <remarks>
        /// This Dependency Property mimics the normal Dependency Property for SelectedItem that is provided by Microsoft. Unfortunately for us, the Microsoft property is
        /// read-only (and thus not able to be bound to from the Project Explorer). The difficulty, of course, is that trying to bind to a read-only property causes
        /// errors and thus we cannot bind that way.
        /// </remarks>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                "SelectedItem",
                typeof(object),
                typeof(SelectedTreeViewItemBehavior),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedTreeViewItemBehavior.OnSelectedItemChanged));

        /// <summary>
        /// Identifies the IsBroughtIntoViewWhenSelectedProperty Dependency Property used within this TreeView Behavior.
        /// </summary>
        /// <remarks>
        /// This Dependency Property indicates whether the given TreeViewItem that is currently selected should cause itself to be scrolled into view.
        /// </remarks>
        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
            DependencyProperty.RegisterAttached(
                "IsBroughtIntoViewWhenSelected",
                typeof(bool),
                typeof(SelectedTreeViewItemBehavior),
                new FrameworkPropertyMetadata(SelectedTreeViewItemBehavior.OnIsBroughtIntoViewWhenSelectedChanged));

        /// <summary>
        /// Gets the IsBroughtIntoViewWhenSelectedProperty value for the target DependencyObject (see below <see cref="TreeViewItem"/>).
        /// </summary>
        /// <param name="target">
        /// TreeViewItem for which to retrieve the value.
        /// </param>
        /// <returns>
        /// Value of IsBroughtIntoViewWhenSelected, possibly <see langword="true"/>
        /// or <see langword="false"/>.
        /// </returns>
        public static bool GetIsBroughtIntoViewWhenSelected(DependencyObject target)
        {
            return (bool)target.GetValue(SelectedTreeViewItemBehavior.IsBroughtIntoViewWhenSelectedProperty);
        }

        /// <summary>
        /// Sets the IsBroughtIntoViewWhenSelectedProperty value for the target DependencyObject (see below <see cref="TreeViewItem"/>).
        /// </summary>
        /// <param name="target">
        /// TreeViewItem for which to set the value.
        /// </param>
        /// <param name="value">
        /// Value to set.
        /// </param>
        public static void SetIsBroughtIntoViewWhenSelected(DependencyObject target, bool value)
        {
            target.SetValue(SelectedTreeViewItemBehavior.IsBroughtIntoViewWhenSelectedProperty, value);
        }

        /// <summary>
        /// Gets or sets the SelectedItemProperty DependencyProperty value for the TreeView.
        /// </summary>
        /// <value>
        /// <see cref="object"/> that represents the currently selected object in the TreeView.
        /// </value>
        public object SelectedItem
        {
            // Unlike TreeView.SelectedItem, this property is writable, so it can be bound two-way
            // from the view model.
            get
            {
                return (object)this.GetValue(SelectedTreeViewItemBehavior.SelectedItemProperty);
            }

            set
            {
                this.SetValue(SelectedTreeViewItemBehavior.SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Behavior Attached Method to hook up event handlers.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.DispatchedComboBox_Loaded;
            this.AssociatedObject.SelectedItemChanged += this.OnAssociatedObjectSelectedItemChanged;
        }

        /// <summary>
        /// Behavior Detaching Method to unhook event handlers.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Loaded -= this.DispatchedComboBox_Loaded;
            this.AssociatedObject.SelectedItemChanged -= this.OnAssociatedObjectSelectedItemChanged;
        }

        /// <summary>
        /// TreeView Loaded Event Handler.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event Arguments.</param>
        /// <remarks>
        /// When the AssociatedObject (TreeView) is loaded, this event handler is fired; it simply suggests to the TreeView that the SelectedItemProperty should be updated to
        /// reflect the currently selected TreeViewItem.
        /// </remarks>
        private void DispatchedComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, a bound item that is not yet marked selected is selected, so the tree
            // reflects a value set before it was shown.
            if (this.SelectedItem is ITreeViewItem selectedTreeViewItem && !selectedTreeViewItem.IsSelected)
            {
                selectedTreeViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// SelectedTreeViewItem DependencyPropertyChange handler.
        /// </summary>
        /// <param name="target">
        /// TreeView whose SelectedItem property has changed.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        /// <remarks>
        /// When the SelectedItemProperty is changed within the TreeView (causing the owning control (target's DataContext) to update the two-way bound property underlying), we
        /// must perform the following actions:
        /// (1) Unselect the old TreeViewItem (if there is one);
        /// (2) Select the new TreeViewItem.
        /// These operations are required for the functionality of bringing the selected item into view when the TreeView is collapsed and expanded (otherwise, functionality for
        /// expanding the selected item would not work).
        /// There are a few instances where the new TreeViewItem would potentially be set to null (like new project creation, or project closing, or the project beginning).
        /// </remarks>
        private static void OnSelectedItemChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the old item first keeps only one item flagged as selected when the bound
            // value is replaced from outside the tree.
            ITreeViewItem oldTreeViewItem = e.OldValue as ITreeViewItem;
            if (oldTreeViewItem != null)
            {
                oldTreeViewItem.IsSelected = false;
            }

            // A null new value, for example when no project is open, just leaves nothing selected.
            ITreeViewItem newTreeViewItem = e.NewValue as ITreeViewItem;
            if (newTreeViewItem != null)
            {
                newTreeViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// IsBroughtIntoViewWhenSelected Dependency Property changed handler.
        /// </summary>
        /// <param name="depObj">
        /// Dependency Object whose IsBroughIntoViewWhenSelected Dependency Property value has changed.
        /// </param>
        /// <param name="e">
        /// DependencyPropertyChangedEventArgs object that contains information about the dependency property that has changed.
        /// </param>
        /// <remarks>
        /// Updates the IsSelected Dependency Property for the currently selected TreeViewItem and thus brings that item into view.
        /// </remarks>
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // The attached property only has an effect on TreeViewItem; on any other element it is
            // ignored.
            if (depObj is not TreeViewItem item)
            {
                return;
            }

            // Setting true twice would subscribe twice, while setting false removes one
            // subscription, so values should alternate.
            if ((bool)e.NewValue)
            {
                item.Selected += SelectedTreeViewItemBehavior.OnTreeViewItemSelected;
            }
            else
            {
                item.Selected -= SelectedTreeViewItemBehavior.OnTreeViewItemSelected;
            }
        }

        /// <summary>
        /// OnTreeViewItemSelected method to bring item into view when selected.
        /// </summary>
        /// <param name="sender">Sender object causing event.</param>
        /// <param name="e">Routed event arguments.</param>
        private static void OnTreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // Selected is a routed event that bubbles through parent items; only the item actually
            // selected handles it, so ancestors do not scroll over it.
            if (sender != e.OriginalSource)
            {
                return;
            }

            if (e.OriginalSource is TreeViewItem item)
            {
                item.BringIntoView();
            }
        }

        /// <summary>
        /// Update SelectedItem Dependency Property event handler.
        /// </summary>
        /// <param name="sender">
        /// Sender object causing the event.
        /// </param>
        /// <param name="e">
        /// Routed Event Arguments
        /// </param>
        private void OnAssociatedObjectSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Without an ItemsSource the selection is not pushed into the binding, so trees filled
            // directly with items leave SelectedItem unchanged.
            if (this.AssociatedObject.ItemsSource != null)
            {
                // Writing here fires OnSelectedItemChanged, which sets IsSelected on the same
                // items again; because the values already match, this does not loop.
                this.SelectedItem = e.NewValue;
            }
        }
    }
}
