using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    public static partial class ListBoxItemDragAndDropHighlighter
    {
        #region Fields
        /// <summary>
        /// Read-only attached flag; it has no stored value and is recomputed by the coerce callback
        /// whenever it is invalidated.
        /// </summary>
        private static readonly DependencyPropertyKey IsPossibleDropTargetKey = DependencyProperty.RegisterAttachedReadOnly(
            "IsPossibleDropTarget",
            typeof(bool),
            typeof(ListBoxItemDragAndDropHighlighter),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null, CoerceIsPossibleDropTarget));

        /// <summary>
        /// Register the reading of the IsPossibleDropTarget attached property.
        /// </summary>
        public static readonly DependencyProperty IsPossibleDropTargetProperty = IsPossibleDropTargetKey.DependencyProperty;

        /// <summary>
        /// Shared by all list box items; at most one item is highlighted at a time.
        /// </summary>
        private static bool isDragOn;

        private static ListBoxItem draggedListBoxItem;
        #endregion

        #region Methods
        public static bool GetIsPossibleDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPossibleDropTargetProperty);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// register the callbacks for the drag and drop events.
        /// </summary>
        static ListBoxItemDragAndDropHighlighter()
        {
            // Registered with handledEventsToo set to true, so highlighting still follows the drag
            // when another handler already marked the event as handled.
            EventManager.RegisterClassHandler(typeof(ListBoxItem), UIElement.PreviewDragOverEvent, new DragEventHandler(ListBoxItem_ItemDragOver), true);
            // Enter and over share one handler, so the highlight moves as soon as the drag reaches
            // a new item.
            EventManager.RegisterClassHandler(typeof(ListBoxItem), UIElement.PreviewDragEnterEvent, new DragEventHandler(ListBoxItem_ItemDragOver), true);
            EventManager.RegisterClassHandler(typeof(ListBoxItem), UIElement.PreviewDragLeaveEvent, new DragEventHandler(ListBoxItem_ItemDragLeave), true);
            // Drop goes through the leave handler, which clears the drag state after the drop.
            EventManager.RegisterClassHandler(typeof(ListBoxItem), UIElement.DropEvent, new DragEventHandler(ListBoxItem_ItemDragLeave), true);
        }

        /// <summary>
        /// Fires as an item is dragged.
        /// </summary>
        /// <param name="sender">the item that the drag is coming from.</param>
        /// <param name="e">the drag event arguments.</param>
        private static void ListBoxItem_ItemDragOver(object sender, DragEventArgs e)
        {
            lock (IsPossibleDropTargetProperty)
            {
                // The previous item is cleared before the new one is set, so when the drag moves
                // between items, only the current item is re-evaluated with the new state.
                isDragOn = false;

                if (draggedListBoxItem != null)
                {
                    ListBoxItem lbi = draggedListBoxItem;
                    draggedListBoxItem = null;
                    // The field is nulled before invalidating, so coercion of the old item sees
                    // that it is no longer the dragged item.
                    lbi.InvalidateProperty(IsPossibleDropTargetProperty);
                }

                // The drag counts as on only when the current target accepts some effect; with
                // None the item is re-evaluated as not a drop target.
                if (e.Effects != DragDropEffects.None)
                {
                    isDragOn = true;
                }

                ListBoxItem item = sender as ListBoxItem;
                if (item != null)
                {
                    draggedListBoxItem = item;
                    item.InvalidateProperty(IsPossibleDropTargetProperty);
                }
            }
        }

        /// <summary>
        /// Fires as the item is dragged outside of the list box. This will remove the special color around
        /// the list box item.
        /// </summary>
        /// <param name="sender">item that was being dragged that is now leaving.</param>
        /// <param name="e">drag event arguments.</param>
        private static void ListBoxItem_ItemDragLeave(object sender, DragEventArgs e)
        {
            lock (IsPossibleDropTargetProperty)
            {
                // Clears the drag state and re-evaluates both the previous and the current item,
                // so neither stays highlighted.
                isDragOn = false;

                if (draggedListBoxItem != null)
                {
                    ListBoxItem lbi = draggedListBoxItem;
                    draggedListBoxItem = null;
                    lbi.InvalidateProperty(IsPossibleDropTargetProperty);
                }

                ListBoxItem item = sender as ListBoxItem;
                if (item != null)
                {
                    draggedListBoxItem = item;
                    item.InvalidateProperty(IsPossibleDropTargetProperty);
                }
            }
        }
        #endregion
    }
}
