/*
 * Represents a folder-like project item with no versioned files that can move a child into another
 * group. The child is taken from this item's direct items or from the single screen group under it
 * that contains it, then reparented and tagged with the target group's name.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	using System.Collections.Generic;
	using System.Linq;

	using Peldevio.ApplicationFramework.Interfaces;

	public class GroupProjectItem : ProjectItem
	{
		public GroupProjectItem()
		{
		}

		public GroupProjectItem(string name) : base(name)
		{
		}

		protected override bool IsFolder()
		{
			return true;
		}

		protected override IList<string> GetVersionedFiles()
		{
			return new List<string>();
		}

		public void MoveChildToOtherGroup(IProjectTreeItem group, IProjectTreeItem child)
		{
			if (m_ProjectItems.Contains(child)) {
				m_ProjectItems.Remove(child);
			} else {
				ScreenGroupProjectItem screenGroup;
				// SingleOrDefault throws if more than one screen group contains the child.
				screenGroup = m_ProjectItems.OfType<ScreenGroupProjectItem>().SingleOrDefault(item => item.ProjectItems.Contains(child));
				// Moving a child into the screen group that already holds it changes nothing.
				if (IsSameGroup(group, screenGroup)) {
					return;
				}
				if (screenGroup != null) {
					screenGroup.ProjectItems.Remove(child);
				}
			}
			// A child found in neither place is still added to the target group.
			child.Parent = group;
			(group).Add(child);
			child.Group = (group).Name;
		}

		private static bool IsSameGroup(IProjectTreeItem group, ScreenGroupProjectItem screenGroup)
		{
			if (screenGroup == null) {
				return false;
			}
			return (screenGroup).Equals(group);
		}
	}
}
