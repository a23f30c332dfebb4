/*
 * Presents a lazily browsed OPC UA node as a tree view item whose child items are built only when
 * needed. Until a node's children are loaded, a loading placeholder stands in; expanding the item
 * reads the children on a thread-pool thread and then builds child view models on the UI thread.
 * Checking an item pushes the new state down through its created children and, unless
 * KeepStructure is set, forces unloaded children to be created, within a depth and item budget
 * that is shared by one check action. Checked state also sets or clears HasSelectedItems up the
 * parent chain. Each child subscribes its parent's notify helper to its own PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using log4net;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Controls.TreeViews;

namespace Peldevio.ApplicationFramework.Tools.OpcUa.ViewModels
{
    public class OpcUaNodeTreeViewItemsViewModel : NotifyPropertyChanged, ISimpleTreeViewItemsViewModel
    {
        /// <summary>
        /// Limits for the forced loading that a check triggers: nodes at recursion depth 20 or
        /// deeper below the checked item are not loaded, and loading stops once about 100,000 items
        /// have been counted in one check action.
        /// </summary>
        internal const int MaxAutomaticExpansionDepth = 20;
        internal const int MaxAutomaticExpansionItems = 100_000;

        private bool m_IsChecked;
        private bool m_IsExpanded;
        private bool m_IsEnabled = true;
        /// <summary>
        /// Set once SetupChildren has replaced the placeholder with real items; the pending flag
        /// below stops a second background read from starting while one is still running.
        /// </summary>
        private bool m_AreChildrenCreated;
        private bool m_AreChildrenCreationPending;
        private readonly OpcUaNodeTreeViewItemsViewModel m_Parent;
        private readonly LazyBrowseOpcUaNode m_Node;
        /// <summary>
        /// Mutable list behind the read-only observable wrapper that Children exposes, so bound
        /// views still see adds and clears.
        /// </summary>
        private readonly ObservableCollection<Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel> m_Children;
        private readonly ReadOnlyCollection<ISimpleTreeViewItemsViewModel> m_ReadonlyChildren;
        /// <summary>
        /// When true, checking does not force-load children, and a child of a checked parent stays
        /// checked and disabled.
        /// </summary>
        private readonly bool m_KeepStructure;
        private bool m_HasSelectedItem;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(OpcUaNodeTreeViewItemsViewModel));

        public OpcUaNodeTreeViewItemsViewModel(LazyBrowseOpcUaNode node, bool keepStructure = false)
            : this(node, (OpcUaNodeTreeViewItemsViewModel)null, keepStructure)
        {
        }

        /// <summary>
        /// Only SetupChildren passes a parent; the public constructor creates a root item.
        /// </summary>
        private OpcUaNodeTreeViewItemsViewModel(LazyBrowseOpcUaNode node, OpcUaNodeTreeViewItemsViewModel parent, bool keepStructure = false)
        {
            m_Node = node;
            m_Parent = parent;
            m_Children = new ObservableCollection<Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel>();
            m_ReadonlyChildren = new ReadOnlyObservableCollection<Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel>(m_Children);
            m_KeepStructure = keepStructure;
            // A node whose children are already loaded gets its items at once, and each child
            // constructor repeats this, so the whole loaded subtree is built here.
            if (!m_Node.ChildrenLoaded)
            {
                m_Children.Add((Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel)new LoadingPlaceholderViewModel(this));
            }
            else
                this.SetupChildren();
            if (m_Parent == null)
                return;
            // Property changes on this item are also raised through the parent's helper.
            this.PropertyChanged += new PropertyChangedEventHandler(m_Parent.NotifyPropertyChangedHelper.FirePropertyChanged);
        }

        /// <summary>
        /// copyCheckedState writes the parent's state straight into each child's field, with no
        /// notification or recursion; FullyCreateChildren passes false because SetIsChecked sets
        /// every child itself right afterwards.
        /// </summary>
        private void SetupChildren(bool copyCheckedState = true)
        {
            m_Children.Clear();
            using (System.Collections.Generic.IEnumerator<LazyBrowseOpcUaNode> enumerator = m_Node.Children.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    OpcUaNodeTreeViewItemsViewModel itemsViewModel = new OpcUaNodeTreeViewItemsViewModel(enumerator.Current, this, KeepStructure);
                    if (copyCheckedState)
                        itemsViewModel.m_IsChecked = m_IsChecked;
                    m_Children.Add((Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel)itemsViewModel);
                }
            }
            // Set only after the loop finishes, so an exception while reading or building children
            // leaves the item marked as not created.
            m_AreChildrenCreated = true;
        }

        public bool IsSelected
        {
            // Always false, and the setter ignores values, so the tree view can bind selection
            // without changing anything.
            get => false;
            set
            {
                //Dummy property to support binding with treeview
            }
        }

        public bool IsChecked
        {
            get => m_IsChecked;
            // Each external set gets a fresh budget, so the limits apply per check action rather
            // than over the item's lifetime.
            set => this.SetIsChecked(value, new OpcUaNodeTreeViewItemsViewModel.ForceLoadBudget(MaxAutomaticExpansionDepth, MaxAutomaticExpansionItems));
        }

        private void SetIsChecked(bool value, OpcUaNodeTreeViewItemsViewModel.ForceLoadBudget budget, int recursionDepth = 0)
        {
            // Refreshed before the early return so a KeepStructure child is disabled or enabled
            // even when its own value does not change.
            this.UpdateIsEnabled();
            // Unchecking a checked parent still reaches its KeepStructure children, because the
            // parent stores false before it recurses, so each child then sees an unchecked parent.
            if (value == m_IsChecked || KeepStructure && !value && (m_Parent != null && m_Parent.m_IsChecked))
                return;
            m_IsChecked = value;
            if (value)
                this.UpdateHasSelectedItem(true);
            // If the budget is spent, the children stay uncreated and the check stops at this
            // item.
            if (value && !KeepStructure && !m_AreChildrenCreated)
                this.FullyCreateChildren(budget, recursionDepth);
            if (m_AreChildrenCreated)
            {
                foreach (Peldevio.ApplicationFramework.Controls.TreeViews.ISimpleTreeViewItemsViewModel itemsViewModel in Children)
                {
                    if (itemsViewModel is OpcUaNodeTreeViewItemsViewModel treeViewItemsViewModel)
                        treeViewItemsViewModel.SetIsChecked(value, budget, recursionDepth + 1);
                    else
                        itemsViewModel.IsChecked = value;
                }
            }
            this.FirePropertyChanged<bool>((Expression<Func<bool>>)(() => this.IsChecked));
            if (value)
                return;
            // Runs after the children are unchecked, so the walk up finds no checked or flagged
            // items below.
            this.UpdateHasSelectedItem(false);
        }

        private void FullyCreateChildren(OpcUaNodeTreeViewItemsViewModel.ForceLoadBudget budget, int recursionDepth)
        {
            // Fails when recursionDepth is at least 20 or no items remain; the checked item itself
            // is depth 0, so its direct children are depth 1.
            if (!budget.CheckBudgetForLevel(recursionDepth))
            {
                // Only the first failure per budget is logged, even when many subtrees stop.
                budget.LogOnce(this.Name);
            }
            else
            {
                try
                {
                    System.Collections.Generic.IList<LazyBrowseOpcUaNode> children = m_Node.Children;
                    // Spent before the items are built, and the check only needs a positive
                    // remainder, so one large subtree can push the budget below zero and block all
                    // later levels.
                    budget.SpendBudget(OpcUaNodeTreeViewItemsViewModel.ComputeTotalFullyLoadedCount(children));
                    this.SetupChildren(false);
                }
                catch (Exception ex)
                {
                    // The error is logged and not rethrown; the item keeps its placeholder and the
                    // check continues with it.
                    OpcUaNodeTreeViewItemsViewModel.log.Error("Failed to browse OPC UA node children", ex);
                }
            }
        }

        /// <summary>
        /// Counts the children plus, recursively, every descendant whose parent already has loaded
        /// children, which are exactly the items the constructors will build. Example: three
        /// children, one with four loaded children and two not loaded, gives 3 + 4 = 7.
        /// </summary>
        private static int ComputeTotalFullyLoadedCount(
          System.Collections.Generic.IList<LazyBrowseOpcUaNode> children)
        {
            int totalFullyLoadedCount = children.Count;
            using (System.Collections.Generic.IEnumerator<LazyBrowseOpcUaNode> enumerator = children.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LazyBrowseOpcUaNode current = enumerator.Current;
                    if (current.ChildrenLoaded)
                        totalFullyLoadedCount += OpcUaNodeTreeViewItemsViewModel.ComputeTotalFullyLoadedCount(current.Children);
                }
            }
            return totalFullyLoadedCount;
        }

        public bool AreChildrenCreated
        {
            get => m_AreChildrenCreated;
        }

        public bool IsEnabled
        {
            get => m_IsEnabled;
            set
            {
                if (m_IsEnabled == value)
                    return;
                m_IsEnabled = value;
                this.FirePropertyChanged<bool>((Expression<Func<bool>>)(() => this.IsEnabled));
            }
        }

        public bool IsExpanded
        {
            get => m_IsExpanded;
            set
            {
                if (value != m_IsExpanded)
                {
                    m_IsExpanded = value;
                    // The first expansion of an item without children starts the read in the
                    // background; the pending flag blocks a duplicate start if it is collapsed and
                    // expanded again before that read finishes.
                    if (m_IsExpanded && !m_AreChildrenCreated && !m_AreChildrenCreationPending)
                    {
                        m_AreChildrenCreationPending = true;
                        Task.Run(new System.Action(this.BrowseChildren));
                    }
                    this.FirePropertyChanged<bool>((Expression<Func<bool>>)(() => this.IsExpanded));
                }
                if (!m_IsExpanded || m_Parent == null)
                    return;
                // Runs even when the value did not change, and recurses, so expanding a deep item
                // opens every ancestor.
                m_Parent.IsExpanded = true;
            }
        }

        public bool KeepStructure => m_KeepStructure;

        public string Name => m_Node.Name;

        public ReadOnlyCollection<ISimpleTreeViewItemsViewModel> Children => m_ReadonlyChildren;

        public ISimpleTreeViewItemsViewModel Parent => (ISimpleTreeViewItemsViewModel)m_Parent;

        public LazyBrowseOpcUaNode Node => m_Node;

        bool ISimpleTreeViewItemsViewModel.HasSelectedItems
        {
            // Plain field access with no change notification; only the parent-chain helpers below
            // write it.
            get => m_HasSelectedItem;
            set => m_HasSelectedItem = value;
        }

        private static void RunOnUIThread(System.Action action)
        {
            // Runs inline when there is no application dispatcher or the caller is already on its
            // thread; otherwise the action is queued and runs later.
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke((Delegate)action);
        }

        private void UpdateIsEnabled()
        {
            // Only KeepStructure children are affected: they are disabled while their parent is
            // checked.
            if (!KeepStructure || m_Parent == null)
                return;
            this.IsEnabled = !m_Parent.IsChecked;
        }

        /// <summary>
        /// Checking marks ancestors upward and stops at the first one already marked, because its
        /// ancestors are marked too; unchecking clears ancestors upward until one still has a
        /// flagged or checked child.
        /// </summary>
        private void UpdateHasSelectedItem(bool hasSelectedItem) => UpdateHasSelectedItemOnParentChain(
                        hasSelectedItem ? new Func<ISimpleTreeViewItemsViewModel, bool>(SetHasSelectedItem) : new Func<ISimpleTreeViewItemsViewModel, bool>(UpdateHasSelectedItemOfParentsChildren));

        private bool SetHasSelectedItem(ISimpleTreeViewItemsViewModel viewModel)
        {
            if (!viewModel.HasSelectedItems)
            {
                viewModel.HasSelectedItems = true;
                return true;
            }
            return false;
        }

        private bool UpdateHasSelectedItemOfParentsChildren(
          ISimpleTreeViewItemsViewModel viewModel)
        {
            if (viewModel.Children.Any<ISimpleTreeViewItemsViewModel>((Func<ISimpleTreeViewItemsViewModel, bool>)(child => child.HasSelectedItems)) || viewModel.Children.Any<ISimpleTreeViewItemsViewModel>((Func<ISimpleTreeViewItemsViewModel, bool>)(child => child.IsChecked)))
            {
                return false;
            }
            viewModel.HasSelectedItems = false;
            return true;
        }

        private void UpdateHasSelectedItemOnParentChain(
          Func<ISimpleTreeViewItemsViewModel, bool> action)
        {
            // Starts at the parent, so this item's own flag is not touched by its own walk.
            ISimpleTreeViewItemsViewModel parent = Parent;
            while (parent != null)
            {
                if (!action(parent))
                    break;
                parent = parent.Parent;
            }
        }

        private void BrowseChildren()
        {
            try
            {
                // Reads the children on the thread-pool thread so the load happens off the UI
                // thread; building the items happens afterwards on the UI thread.
                _ = m_Node.Children;
            }
            catch (Exception)
            {
                // The exception is dropped and only the pending flag is cleared, so collapsing and
                // expanding again retries the read.
                OpcUaNodeTreeViewItemsViewModel.RunOnUIThread(new System.Action(this.ResetPendingCreationFlag));
                return;
            }
            OpcUaNodeTreeViewItemsViewModel.RunOnUIThread(new System.Action(this.SetupChildrenOnExpand));
        }

        private void ResetPendingCreationFlag()
        {
            m_AreChildrenCreationPending = false;
        }

        private void SetupChildrenOnExpand()
        {
            try
            {
                // Checked again because a check action may have built the children while the
                // background read was running.
                if (!m_AreChildrenCreated)
                    this.SetupChildren();
            }
            catch (Exception ex)
            {
                OpcUaNodeTreeViewItemsViewModel.log.Error("Failed to create OPC UA node children on expand", ex);
            }
            finally
            {
                // Cleared even when building fails, so a later expansion can try again.
                m_AreChildrenCreationPending = false;
            }
        }

        /// <summary>
        /// One instance is passed by reference through a whole recursive SetIsChecked call, so
        /// spending in any subtree reduces what the rest can load.
        /// </summary>
        private sealed class ForceLoadBudget
        {
            private readonly int m_MaxExpansionDepth;
            private int m_MaxTotalNumberOfItems;
            private bool m_WarningLogged;

            public ForceLoadBudget(int maxExpansionDepth, int maxTotalNumberOfItems)
            {
                m_MaxExpansionDepth = maxExpansionDepth;
                m_MaxTotalNumberOfItems = maxTotalNumberOfItems;
            }

            public bool CheckBudgetForLevel(int recursionDepth)
            {
                // Example: with a limit of 20, depth 19 passes and depth 20 fails; a remainder of
                // 0 or below fails at any depth.
                return recursionDepth < m_MaxExpansionDepth && m_MaxTotalNumberOfItems > 0;
            }

            public void SpendBudget(int nodecount)
            {
                m_MaxTotalNumberOfItems -= nodecount;
            }

            public void LogOnce(string nodeName)
            {
                if (m_WarningLogged)
                    return;
                m_WarningLogged = true;
                OpcUaNodeTreeViewItemsViewModel.log.Warn(string.Format("Automatic loading below node '{0}' stopped; limits are {1} levels and {2} items.", nodeName, MaxAutomaticExpansionDepth, MaxAutomaticExpansionItems));
            }
        }
    }
}
