using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    public static partial class ListBoxItemDragAndDropHighlighter
    {
        /// <summary>
        /// An item is a possible drop target while a drag that its target accepts is over it: it is
        /// the item the drag handlers last set, and the drag is on.
        /// </summary>
        private static object CoerceIsPossibleDropTarget(DependencyObject obj, object value)
        {
            return isDragOn && ReferenceEquals(obj, draggedListBoxItem);
        }
    }
}
