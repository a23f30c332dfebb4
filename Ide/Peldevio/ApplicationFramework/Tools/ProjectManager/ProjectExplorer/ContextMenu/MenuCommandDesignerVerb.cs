/*
 * Holds a command name, group and designer string for a menu verb; running its command resolves
 * CommandName as a type name and asks a ProjectCommands instance to add a designer of that type.
 */
using System;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Tools.Commands;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
	internal class MenuCommandDesignerVerb
	{
		private readonly ProjectCommands projectCommands;

		public string CommandName { get; }

		public string DesignerCommand { get; private set; }

		public string Group { get; private set; }

		public MenuCommandDesignerVerb(string cmd, string group, string designer)
		{
			CommandName = cmd;
			projectCommands = new ProjectCommands();
			DesignerCommand = designer;
			Group = group;
		}

		/// <summary>
		/// Each read creates a new DelegateCommand bound to CmdExec.
		/// </summary>
		public ICommand Command => new DelegateCommand(CmdExec);

		private void CmdExec() => projectCommands.AddNewDesigner(Type.GetType(CommandName));
	}
}
