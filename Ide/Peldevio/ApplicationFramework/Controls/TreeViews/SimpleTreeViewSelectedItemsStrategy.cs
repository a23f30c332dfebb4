using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.TreeViews
{
    /// <summary>
    /// Picks the selected items of a tree: the checked items, walking from the root through the children that
    /// are built.
    /// </summary>
    public class SimpleTreeViewSelectedItemsStrategy
    {
        /// <summary>
        /// The checked or selected items under <paramref name="root"/> (the root included), parents before
        /// their children. Items whose children are not built yet are not opened.
        /// </summary>
        public virtual IEnumerable<ISimpleTreeViewItemsViewModel> GetSelectedItems(ISimpleTreeViewItemsViewModel root)
        {
            var pending = new Stack<ISimpleTreeViewItemsViewModel>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                ISimpleTreeViewItemsViewModel item = pending.Pop();
                if (item.IsChecked || item.IsSelected)
                {
                    yield return item;
                }

                if (!item.AreChildrenCreated)
                {
                    continue;
                }

                // Pushed in reverse, so the children come out in their own order.
                for (int index = item.Children.Count - 1; index >= 0; index--)
                {
                    pending.Push(item.Children[index]);
                }
            }
        }
    }
}
