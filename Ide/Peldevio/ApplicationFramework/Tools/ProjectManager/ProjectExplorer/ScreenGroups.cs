/*
 * Keeps an observable list of the screen groups directly under the project's root item, sorted by
 * name. The constructor gets the root from the screen-group service and subscribes to its
 * item-created and item-removed events. LoadGroups must be called to add the groups that already
 * exist; after that, created groups are added and re-sorted and removed groups are dropped. Each
 * added group receives rename, delete and add-screen menu commands, plus a rename handler that
 * re-sorts the list. Dispose detaches the handlers from the root and its groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ContextMenu;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// Sortable observable collection for screen groups that keeps alphabetical sort order.
    /// </summary>
    public class ScreenGroups : SortableObservableCollection<IScreenGroupProjectItem>, IDisposable
    {
        private readonly IProjectTreeItem screenRoot;
        private bool disposed;

        /// <summary>
        /// Default constructor for the screen groups. 
        /// </summary>
        public ScreenGroups()
        {
            // Without an open project the root is null, so no events are hooked up and
            // DisposeInternal returns early.
            screenRoot = ServiceContainerCF.GetService<IScreenGroupServiceIde>().ScreenRoot;
            if (screenRoot == null)
            {
                return;
            }
            screenRoot.ItemRemoved += ScreenRootItemRemoved;
            screenRoot.ItemCreated += ScreenRootItemCreated;
        }

        private void ScreenRootItemCreated(object sender, AddingNewEventArgs e)
        {
            // Only screen-group items are taken; other created items, such as screens, are
            // ignored.
            var created = e.NewObject as ScreenGroupProjectItem;
            if (created == null)
            {
                return;
            }
            AddContextualCommands(created);
            Add(created);
            // The item is appended and then sorted, so with "A", "C" and a new "B" the list goes
            // A, C, B and then A, B, C.
            Sort(screenGroup => screenGroup.Name);
        }

        private void ScreenRootItemRemoved(object sender, ObjectEventArgs e)
        {
            var removed = e.Object as ScreenGroupProjectItem;
            if (removed == null)
            {
                return;
            }
            // Unhooking the rename handler stops a removed group from re-sorting this collection.
            Remove(removed);
            ((IProjectTreeItem)removed).ItemRenamed -= ScreenGroupRenamed;
        }

        /// <summary>
        /// Load screen groups.
        /// </summary>
        public void LoadGroups()
        {
            ((IProjectTreeItem)screenRoot).ProjectItems.OfType<IScreenGroupProjectItem>().OrderBy(item => item.Name).Each(screenGroup =>
            {
                // The source is already ordered by name, so no Sort call is needed while loading.
                AddContextualCommands(screenGroup);
                Add(screenGroup);
            });
        }

        private void AddContextualCommands(IScreenGroupProjectItem screenGroup)
        {
            IScreenGroupProjectItem screenGroupToBeUpdated = screenGroup;
            // Menu order is rename, delete, a separator, then add screen, and each command is
            // bound to this group.
            screenGroupToBeUpdated.AddContextualCommands(new MenuCommand(TextsIde.ScreenGroupRenameTooltip, ScreenGroupsContextualCommands.RenameScreenGroup, screenGroup), new MenuCommand(TextsIde.ScreenGroupDeleteToolTip, ScreenGroupsContextualCommands.RemoveScreenGroup, screenGroup), MenuCommand.Separator, new MenuCommand(TextsIde.ScreenGroupAddScreenToGroupTooltip, ScreenGroupsContextualCommands.AddScreenInGroup, screenGroup));
            ((IProjectTreeItem)screenGroup).ItemRenamed += ScreenGroupRenamed;
        }

        /// <summary>
        /// Renaming a group can change its place in the alphabetical order, so the whole list is
        /// sorted again.
        /// </summary>
        private void ScreenGroupRenamed(object sender, EventArgs e) => Sort(screenGroup => screenGroup.Name);

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Dispose screen groups instance
        /// </summary>
        public void Dispose()
        {
            if(!disposed) DisposeInternal(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeInternal(bool disposing)
        {
            disposed = true;

            if (disposing)
            {
                if(screenRoot == null)
                    return;
                screenRoot.ItemRemoved -= ScreenRootItemRemoved;
                screenRoot.ItemCreated -= ScreenRootItemCreated;
                // Rename handlers are removed from every item still under the root, while groups
                // removed earlier were already unhooked in ScreenRootItemRemoved.
                foreach (var screenGroup in screenRoot.ProjectItems.OfType<IProjectTreeItem>())
                {
                    screenGroup.ItemRenamed -= ScreenGroupRenamed;
                }
            }
        }
    }
}
