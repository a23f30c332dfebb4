/*
 * Collects menu entries for one project item in the order they are added; callers add items and
 * separators, then read Commands to fill a menu.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ContextMenu;
using System.Collections.Generic;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
	public class MenuCommandBuilder
	{
		#region Private Fields

		private readonly IProjectItem projectItem;
		private readonly List<IMenuCommand> menuCommands;

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the list itself rather than a copy, so entries added after reading still appear
		/// when it is enumerated.
		/// </summary>
		public IEnumerable<IMenuCommand> Commands => menuCommands;

		#endregion

		#region Private Constructors

		private MenuCommandBuilder() => menuCommands = new List<IMenuCommand>();

		#endregion

		#region Public Constructors

		public MenuCommandBuilder(IProjectItem projectItem)
			: this()
		{
			// A null item is rejected because every text-and-command entry passes it to the
			// MenuCommand it creates.
			Assert.IsNotNull(projectItem, Texts.Resources.Global_NullParamReceived);
			this.projectItem = projectItem;
		}
		#endregion

		#region Public Methods
		public void CreateSeparator()
		{
			menuCommands.Add(MenuCommand.Separator);
		}

		public void CreateMenuItem(string text, ICommand command)
		{
			menuCommands.Add(new MenuCommand(text, command, projectItem));
		}

		/// <summary>
		/// Adds a prebuilt entry unchanged, keeping its own item and settings such as checkable
		/// state instead of the builder's item.
		/// </summary>
		public void CreateMenuItem(MenuCommand menuCommand)
		{
			menuCommands.Add(menuCommand);
		}
		#endregion
	}
}
