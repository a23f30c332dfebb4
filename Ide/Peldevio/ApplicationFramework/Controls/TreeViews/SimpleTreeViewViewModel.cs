using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Controls.TreeViews
{
    /// <summary>
    /// The view model of a dialog that shows one checkable tree and hands back the items the user chose.
    /// </summary>
    public class SimpleTreeViewViewModel
    {
        private readonly ISimpleTreeViewItemsViewModel root;
        private readonly SimpleTreeViewSelectedItemsStrategy selectedItemsStrategy;

        public SimpleTreeViewViewModel(ISimpleTreeViewItemsViewModel root, SimpleTreeViewSelectedItemsStrategy selectedItemsStrategy)
        {
            this.root = root;
            this.selectedItemsStrategy = selectedItemsStrategy;
            Items = new ReadOnlyCollection<ISimpleTreeViewItemsViewModel>(new[] { root });
        }

        /// <summary>
        /// The top level of the tree (the root item).
        /// </summary>
        public ReadOnlyCollection<ISimpleTreeViewItemsViewModel> Items { get; }

        /// <summary>
        /// True when more than one item may be chosen.
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// The items chosen; without <see cref="MultiSelect"/> at most the first one.
        /// </summary>
        public IEnumerable<ISimpleTreeViewItemsViewModel> GetSelectedItems()
        {
            IEnumerable<ISimpleTreeViewItemsViewModel> selectedItems = selectedItemsStrategy.GetSelectedItems(root);
            return MultiSelect ? selectedItems.ToList() : selectedItems.Take(1).ToList();
        }
    }
}
