using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Controls.TreeViews
{
    /// <summary>
    /// One item of a checkable tree shown by a <see cref="SimpleTreeViewViewModel"/>.
    /// </summary>
    public interface ISimpleTreeViewItemsViewModel
    {
        string Name { get; }

        ReadOnlyCollection<ISimpleTreeViewItemsViewModel> Children { get; }

        /// <summary>
        /// The parent item, or null for the root.
        /// </summary>
        ISimpleTreeViewItemsViewModel Parent { get; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        bool IsChecked { get; set; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// False while the children are not built yet (the item holds a placeholder).
        /// </summary>
        bool AreChildrenCreated { get; }

        /// <summary>
        /// True when a checked item keeps its children checked (the tree's structure is taken as it is).
        /// </summary>
        bool KeepStructure { get; }

        /// <summary>
        /// True when the item or one of its descendants is checked.
        /// </summary>
        bool HasSelectedItems { get; set; }
    }
}
