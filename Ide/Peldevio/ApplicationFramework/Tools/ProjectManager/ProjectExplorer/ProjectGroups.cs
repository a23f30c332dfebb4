/*
 * Holds the project explorer's groups and finds or removes the view items that stand for project
 * items. Screen lookup searches only the group named "Standard", matching the underlying project
 * item's name with an ordinal comparison. Removal finds the group that holds the matching view
 * item, removes the item there, and hides the group once it is empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    public class ProjectGroups : ObservableCollection<IProjectGroupItem>
    {
        public void ExecuteIfScreenExists(object screenName, Action<IProjectScreenViewButtonItem> action)
        {
            if (screenName == null)
            {
                return;
            }

            // Any object is accepted and compared through its ToString text; a null name or an
            // unknown screen skips the action.
            IProjectScreenViewButtonItem screen = FindScreen(screenName.ToString());
            if (screen == null)
            {
                return;
            }

            action(screen);
        }
        public IProjectScreenViewButtonItem FindScreen(string name)
        {
            // SingleOrDefault returns null when no screen matches and throws when two screens
            // share a name.
            return standardRootGroupItem.Items.OfType<IProjectScreenViewButtonItem>().SingleOrDefault(a => a.UnderlyingProjectTreeItem.Name.Equals(name, StringComparison.Ordinal));
        }
        private IProjectGroupItem standardRootGroupItem => Items.SingleOrDefault(a => a.Name.Equals("Standard"));

        public void RemoveProjectItem(IProjectItem itemToRemove)
        {
            if (itemToRemove == null)
            {
                return;
            }

            // The children of a screen group go first, each through this same method, so nested
            // groups are cleared depth first before the group's own entry.
            if (itemToRemove is IScreenGroupProjectItem)
            {
                RemoveChildItemsFromGroups(itemToRemove);
            }

            // Each project item is expected to have at most one view item across all groups;
            // SingleOrDefault throws on a duplicate.
            IProjectViewItem projectTreeItem = Items.SelectMany(a => a.Items).SingleOrDefault(a => a.UnderlyingProjectTreeItem == itemToRemove);
            if (projectTreeItem == null)
            {
                return;
            }

            IProjectGroupItem underlyingGroup = Items.SingleOrDefault(a => a.Items.Contains(projectTreeItem));
            if (underlyingGroup == null)
            {
                return;
            }

            underlyingGroup.RemoveItem(projectTreeItem);
            // A group left with no items is hidden; AddItem shows it again.
            underlyingGroup.IsVisible = underlyingGroup.Items.Any();
        }

        private void RemoveChildItemsFromGroups(IProjectItem parentItem)
        {
            foreach (IProjectItem itemChild in parentItem.ProjectItems)
            {
                RemoveProjectItem(itemChild);
            }
        }

        public void AddGroup(IProjectGroupItem newGroup)
        {
            Add(newGroup);
        }
    }
}
