/*
 * Picks a contextual menu for a project item by testing it in a fixed order, and returns a new
 * menu or null when no test matches.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Commands;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
	public static class ContextualMenuFactory
	{
		public static IDesignerContextualMenu Create<TDesignerType>(TDesignerType designerType) where TDesignerType : IProjectItem
		{
			// The first matching test wins, so a screen item or an item holding a recipe never
			// reaches the generic designer check.
			if (designerType is IScreenDesignerProjectItem)
			{
				return new ScreenDesignerProjectItemContextualMenu();
			}
			if (designerType.ContainedObject is IRecipe)
			{
				return new RecipeDesignerProjectItemContextualMenu();
			}
			if (designerType is IDesignerProjectItem)
			{
				return new DesignerProjectItemContextualMenu();
			}
			if (designerType is IProject)
			{
				return new ProjectContextualMenu();
			}
			return null;
		}
	}
}
