/*
 * Builds the right-click menu for a screen designer item on top of the designer item menu. Init
 * fills a MenuCommandBuilder with fixed entries, then appends entries that depend on feature
 * activation, and passes the result to AddRange. Command properties create a new command object on
 * each read, and their can-execute checks consult the project manager and the feature security
 * service through lazy references. Screen group changes go through the screen group service,
 * either directly or after a group is chosen in a dialog.
 */
using System.Windows.Input;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ContextMenu;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
	public class ScreenDesignerProjectItemContextualMenu : DesignerProjectItemContextualMenu
	{
		private readonly ILazy<IScreenGroupServiceIde> screenGroupServiceIde;
		private readonly ILazy<IProjectManager> projectManager;
		private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;

		/// <summary>
		/// Resolves the three services lazily from the service container; the other constructor
		/// accepts them from the caller.
		/// </summary>
		public ScreenDesignerProjectItemContextualMenu()
			: this(ServiceContainerCF.GetServiceLazy<IScreenGroupServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
		{ }

		public ScreenDesignerProjectItemContextualMenu(ILazy<IScreenGroupServiceIde> screenGroupServiceIde, ILazy<IProjectManager> projectManager, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
		{
			this.screenGroupServiceIde = screenGroupServiceIde;
			this.projectManager = projectManager;
			this.featureSecurityServiceIde = featureSecurityServiceIde;
		}

		/// <summary>
		/// Reported as false to the base class, while Init still adds its own Add entry bound to
		/// AddCommand.
		/// </summary>
		protected override bool AddDesignerCommandIsEnabled => false;

		public override void Init(IProjectItem projectItem)
		{
			// Items that are not screen designer items get no entries from this override.
			if (projectItem is not IScreenDesignerProjectItem projectItemAsScreenDesignerProjectItem)
			{
				return;
			}

			// The base name of the designer type is formatted into the text of the Add entry.
			string designerType = DesignerProjectItem.GetBaseNameFromType(projectItemAsScreenDesignerProjectItem.DesignerType);

			MenuCommandBuilder commandBuilder = new MenuCommandBuilder(projectItemAsScreenDesignerProjectItem);

			commandBuilder.CreateMenuItem(string.Format(TextsIde.DesignerProjectItem_Add, designerType), AddCommand);
			commandBuilder.CreateMenuItem(TextsIde.RemoveFromScreenGroup, RemoveFromScreenGroup);
			commandBuilder.CreateMenuItem(TextsIde.AddToScreenGroup, AddToScreenGroup);
			commandBuilder.CreateMenuItem(TextsIde.ScreenDesignerProjectItem_SetAsStartupScreen, SetAsStartUpScreenCommand);
			commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Show, ShowCommand);
			commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Rename, RenameCommand);
			commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Delete, DeleteCommand);
			// This separator ends the fixed block; the feature-dependent entries follow, and the
			// Public toggle adds its own leading separator.
			commandBuilder.CreateSeparator();
			AddScreenPublicMenu(commandBuilder, projectItemAsScreenDesignerProjectItem);
			AddSaveAsTemplateMenu(commandBuilder);
			AddSaveAsProjectScreenTemplateMenu(commandBuilder);
			AddImportMenu(commandBuilder);

			// Entries reach the menu only here, in the order they were added to the builder.
			AddRange(commandBuilder.Commands);
		}

		/// <summary>
		/// Enabled only for an item whose group is set and differs from "Default"; a null item or
		/// null group disables it.
		/// </summary>
		public ICommand RemoveFromScreenGroup => new AutoDelegateCommand<IProjectItem>(RemoveFromScreenGroupExecute, a => a?.Group != null && !a.Group.Equals("Default"));

		/// <summary>
		/// Static because its execute method uses only a dialog and a service fetched at call time,
		/// not instance fields.
		/// </summary>
		public static ICommand AddToScreenGroup => new AutoDelegateCommand<IProjectItem>(AddToScreenGroupExecute);

		public ICommand SetAsStartUpScreenCommand => new AutoDelegateCommand<IProjectItem>(SetAsStartUpScreenExecute, SetAsStartUpScreenCanExcute);

		/// <summary>
		/// Casts the parameter to a screen item, and is disabled unless the item reports
		/// CanBeSavedAsTemplate.
		/// </summary>
		public ICommand SaveAsTemplateCommand => new DelegateCommand<IProjectItem>(a => ((IScreenDesignerProjectItem)a).CreateTemplateScreen(), CanSaveAsTemplateExecute);

		/// <summary>
		/// Enabled for any non-null item while ProjectScreenTemplateFeature is active.
		/// </summary>
		public ICommand SaveAsProjectScreenTemplateCommand => new DelegateCommand<IProjectItem>(a => ((IScreenDesignerProjectItem)a).CreateProjectTemplateScreen(), CanSaveAsProjectTemplateExecute);

		/// <summary>
		/// Flips IsPublic; the checkmark shown is the value read when the menu was built.
		/// </summary>
		public ICommand TogglePublicCommand => new DelegateCommand<IProjectItem>(a => ((IScreenDesignerProjectItem)a).IsPublic = !((IScreenDesignerProjectItem)a).IsPublic);

		/// <summary>
		/// Each override returns false for a null item or an item of another type, through the as
		/// cast and ?? false.
		/// </summary>
		protected override bool CanShow(IProjectItem projectItem) => (projectItem as IScreenDesignerProjectItem)?.IsShowable ?? false;

		protected override bool CanDelete(IProjectItem projectItem) => (projectItem as IDesignerProjectItem)?.IsDeletable ?? false;

		protected override bool CanRename(IProjectItem projectItem) => (projectItem as IScreenDesignerProjectItem)?.IsRenamable ?? false;

		private bool CanSaveAsTemplateExecute(IProjectItem a) => (a as IScreenDesignerProjectItem)?.CanBeSavedAsTemplate ?? false;

		private bool CanSaveAsProjectTemplateExecute(IProjectItem a) =>
			a != null && featureSecurityServiceIde.Value.IsActivated<ProjectScreenTemplateFeature>();

		/// <summary>
		/// The checkable Public entry and its separator appear only while ScreensPublicMenuFeature
		/// is active.
		/// </summary>
		private void AddScreenPublicMenu(MenuCommandBuilder builder, IScreenDesignerProjectItem projectItem)
		{
			if (!featureSecurityServiceIde.Value.IsActivated<ScreensPublicMenuFeature>())
				return;

			builder.CreateSeparator();
			builder.CreateMenuItem(new MenuCommand(TextsIde.ScreenDesignerProjectItem_Public, TogglePublicCommand, projectItem)
				{
					IsCheckable = true, IsChecked = projectItem.IsPublic
				});
		}

		private void AddSaveAsTemplateMenu(MenuCommandBuilder builder)
		{
			if (!featureSecurityServiceIde.Value.IsActivated<SaveAsTemplateFeature>())
				return;

			builder.CreateMenuItem(TextsIde.ScreenDesignerProjectItem_SaveScreenAsTemplate, SaveAsTemplateCommand);
		}

		private void AddSaveAsProjectScreenTemplateMenu(MenuCommandBuilder builder)
		{
			if (!featureSecurityServiceIde.Value.IsActivated<ProjectScreenTemplateFeature>())
				return;

			builder.CreateMenuItem(TextsIde.ScreenDesignerProjectItem_SaveScreenAsProjectScreenTemplate, SaveAsProjectScreenTemplateCommand);
		}

		private void AddImportMenu(MenuCommandBuilder builder)
		{
			if (!featureSecurityServiceIde.Value.IsActivated<ImportDesignersFeature>())
				return;

			builder.CreateMenuItem(TextsIde.DesignerProjectItem_Import, ImportCommand);
		}

		/// <summary>
		/// Compares the item name to the project's startup screen with ordinal, case-sensitive
		/// rules; a missing manager, project or startup screen counts as not the start screen.
		/// </summary>
		private bool IsStartScreen(IProjectItem projectItem) => projectManager?.Value?.Project?.StartupScreen?.Equals(projectItem.Name, System.StringComparison.Ordinal) ?? false;

		/// <summary>
		/// Callers must pass a screen designer item, since the direct cast throws for any other
		/// type.
		/// </summary>
		private static bool IsPopUpScreen(IProjectItem projectItem) => ((IScreenDesignerProjectItem)projectItem).IsPopUp;

		private void RemoveFromScreenGroupExecute(IProjectItem projectItem)
		{
			if (projectItem == null)
			{
				return;
			}

			// An item that is not an IProjectTreeItem reaches the service as null.
			this.screenGroupServiceIde.Value.RemoveFromScreenGroup(projectItem as IProjectTreeItem);
		}

		private void SetAsStartUpScreenExecute(IProjectItem projectItem)
		{
			// Repeats the start-screen and feature checks at run time, so nothing changes if the
			// item is already the startup screen or DisableSetAsStartupScreenFeature is active.
			if (!IsStartScreen(projectItem) && !this.featureSecurityServiceIde.Value.IsActivated<DisableSetAsStartupScreenFeature>())
			{
				this.projectManager.Value.Project.StartupScreen = projectItem.Name;
			}
		}

		private bool SetAsStartUpScreenCanExcute(IProjectItem projectItem)
		{
			if (projectItem is null)
			{
				return false;
			}
			if (!(projectItem is IScreenDesignerProjectItem))
			{
				return false;
			}
			// Example: a non-popup screen named differently from StartupScreen, with the disable
			// feature inactive, gives true; the current startup screen gives false.
			if (!IsStartScreen(projectItem) && !IsPopUpScreen(projectItem) && !this.featureSecurityServiceIde.Value.IsActivated<DisableSetAsStartupScreenFeature>())
			{
				return true;
			}

			return false;
		}

		private static void AddToScreenGroupExecute(IProjectItem projectItem)
		{
			if (projectItem == null)
			{
				return;
			}

			// For an item that is not a screen item, the dialog is set up with null.
			var dialog = new SelectScreenGroupDialog();
			dialog.Setup(projectItem as IScreenDesignerProjectItem);
			bool? result = dialog.ShowDialog();
			// Only a true result with a chosen group proceeds; a false or null result, or no
			// selected group, leaves groups unchanged.
			if (result == null || result.Value != true || dialog.SelectedGroup == null)
			{
				return;
			}

			// The service is fetched from the container here instead of the lazy field because
			// this method is static.
			ServiceContainerCF.GetService<IScreenGroupServiceIde>().AddScreenInGroup(dialog.SelectedGroup, projectItem as IScreenDesignerProjectItem);
		}

	}
}
