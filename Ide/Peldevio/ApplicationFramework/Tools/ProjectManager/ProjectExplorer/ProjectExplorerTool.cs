/*
 * Creates the project explorer tool window and serves as the IDE's screen-group service, exported
 * as an ITool. Init fetches the project manager, subscribes to its closing event and creates the
 * ProjectCommands helper, so the group operations below depend on Init having run first. The
 * explicit IScreenGroupServiceIde members forward to protected virtual methods, which either
 * delegate to ProjectCommands or move items between groups directly. Adding or renaming a group
 * first passes a project-wide name check that shows a warning and aborts when the name is taken.
 * The root item is looked up lazily and forgotten when the project closes, and disposing removes
 * the closing handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Commands;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer;
using Core.Api.Service;
using Core.Api.Tools;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
	/// <summary>
	/// Tool responsible for managing the Project Tree UI
	/// </summary>
	[Export(typeof(ITool))]
    public class ProjectExplorerTool : ToolBaseIde, IScreenGroupServiceIde, IDisposable
    {
        /// <summary>
        /// Assigned in Init; until then it is null, so the add and delete operations cannot run
        /// before Init.
        /// </summary>
        private ProjectCommands projectCommands;
        /// <summary>
        /// Cache behind ScreenRoot: null until the first successful lookup, and reset to null
        /// whenever the project closes.
        /// </summary>
        private IProjectTreeItem screenRoot;
        private IProjectManager projectManager;

        /// <summary>
        /// Null means no group is selected, which makes AddScreenInCurrentSelectedGroup add the
        /// screen at the root instead.
        /// </summary>
        private IScreenGroupProjectItem selectedScreenGroup;
        private bool disposed;

        // ReSharper disable once MemberCanBeProtected.Global
        protected virtual IScreenGroupProjectItem SelectedScreenGroup
        {
            get => selectedScreenGroup;
            set => selectedScreenGroup = value;
        }

        /// <summary>
        /// Clearing the cache makes the next ScreenRoot read search the newly loaded project
        /// instead of returning an item from the closed one.
        /// </summary>
        private void ProjectClosing(object sender, EventArgs e)
        {
            screenRoot = null;
        }

        // ReSharper disable once MemberCanBeProtected.Global
        protected IProjectTreeItem ScreenRoot
        {
            get
            {
                if (screenRoot == null)
                {
                    // SingleOrDefault gives null when no top-level item has the root name and
                    // throws if several do; a null result is not cached, so the search repeats on
                    // every read until the root exists.
                    screenRoot = (projectManager.Project.ProjectItems.SingleOrDefault(item => item.Name.Equals(TextsIde.RootNewProjectName)) as IProjectTreeItem);
                }

                return screenRoot;
            }
        }

        #region Init & Dispose
        // ReSharper disable once MemberCanBeProtected.Global
        protected override void Init()
        {
            base.Init();

            //Get project manager service and register Project closing event
            projectManager = ServiceContainerCF.GetService<IProjectManager>();
            // This handler is removed again in DisposeInternal.
            projectManager.ProjectClosing += ProjectClosing;

            //Initialize project commands instance
            projectCommands = new ProjectCommands();

            IWindowServiceIde windowService = GetService<IWindowServiceIde>();
            
            // A factory is passed instead of a view instance, and the window is keyed by this
            // tool's Name.
            windowService.CreateToolWindow(() => new ProjectExplorerView(), Name, TextsIde.ProjectExplorerTitle, null, true);
        }

        /// <summary>
        /// Registers service supported by this tool
        /// </summary>
        // ReSharper disable once MemberCanBeProtected.Global
        protected override void RegisterServices()
        {
            // Services supported by this module
            base.RegisterServices();
            RegisterService(typeof(IScreenGroupServiceIde));
            // A fresh ScreenCacheSetupService instance is created and registered here alongside
            // the screen-group service.
            RegisterService<IScreenCacheSetupService>(new global::Peldevio.ApplicationFramework.Tools.Screen.ScreenCacheSetup.ScreenCacheSetupService());
        }
        #endregion


        #region ScreenGroup management
        /// <summary>
        ///     Renames a screen group
        /// </summary>
        /// <param name="screenGroup">ScreenGroup that must be renamed</param>
        /// <param name="name">New name</param>
        protected virtual void RenameScreenGroup(IScreenGroupProjectItem screenGroup, string name)
        {
			// The item is looked up by the group's current name, so this must happen before the
			// rename changes it.
			IProjectItem renamedObject = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(item => item.Name.Equals(screenGroup.Name));
            // Uniqueness is checked against the new name; when it already exists in the project,
            // nothing is renamed.
            InvokeIfNameIsUnique(() =>
                                 {
                                     renamedObject.Name = name;
                                     // Children record their group by name, and
                                     // RemoveFromScreenGroup finds a child's group by matching
                                     // that name, so every child is updated to keep the link after
                                     // the rename.
                                     renamedObject.ProjectItems.Each(item => item.Group = name);
                                 }, name);
        }

        /// <summary>
        ///     Adds a screen in the selected screen group, or at the root when no group is selected
        /// </summary>
        protected virtual void AddScreenInCurrentSelectedGroup()
        {
            // With no group selected the screen goes to the root; with group "Main" selected it is
            // created inside "Main".
            if (SelectedScreenGroup == null)
            {
                projectCommands.AddScreenAtRoot();
                return;
            }

            projectCommands.AddNewScreen(SelectedScreenGroup);
        }


        /// <summary>
        ///     Adds a screen group
        /// </summary>
        // ReSharper disable once MemberCanBeProtected.Global
        protected virtual void AddScreenGroup(IScreenGroupProjectItem screenGroup)
        {
            InvokeIfNameIsUnique(() => projectCommands.AddNewScreenGroup(screenGroup), screenGroup.Name);
        }

        /// <summary>
        /// Runs the action only when the project reports no item with that name; otherwise it shows
        /// the "already exists" warning and returns without running it.
        /// </summary>
        private void InvokeIfNameIsUnique(System.Action action, string name)
        {
            if (projectManager.Project.NameExists(projectManager.Project, name))
            {
                ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.ScreenGroupAlreadyExistsMessage,
                                                                            TextsIde.ScreenGroupAlreadyExistsCaption,
                                                                            PeldevioMessageBoxButtons.OK,
                                                                            PeldevioMessageBoxIcon.Warning,
                                                                            PeldevioDialogResult.OK);
                return;
            }

            action();
        }

        /// <summary>
        ///     Adds a child screen to a screen group
        /// </summary>
        protected virtual void AddScreenInGroup(IScreenGroupProjectItem screenGroup)
		{
			// Creates a new screen in the group, unlike the two-argument overload, which moves an
			// existing screen.
			projectCommands.AddNewScreen(screenGroup);
        }

        /// <summary>
        ///     Adds a child screen to a screen group
        /// </summary>
        protected virtual void AddScreenInGroup(IScreenGroupProjectItem screenGroup, IScreenDesignerProjectItem screen)
		{
			// The screen already exists and is moved out of its current parent group into this
			// one.
			screenGroup.MoveChildFromParentGroup(screen);
        }


        /// <summary>
        ///     Deletes a screen group
        /// </summary>
        /// <remarks>
        ///     The method executes the ProjectCommands.DeleteProjectItem() command.
        /// </remarks>
        // ReSharper disable once MemberCanBeProtected.Global
        protected virtual void RemoveScreenGroup(IScreenGroupProjectItem screenGroup)
        {
			projectCommands.DeleteProjectItem(screenGroup);
        }
        #endregion

        #region Interface

        void IScreenGroupServiceIde.AddScreenInGroup(IScreenGroupProjectItem screenGroup)
        {
            AddScreenInGroup(screenGroup);
        }

        void IScreenGroupServiceIde.RemoveFromScreenGroup(IProjectTreeItem item)
        {
            // Items without a group, or whose group is the tree-nodes entry, are not inside a
            // screen group, so there is nothing to move.
            if (item.Group == null || item.Group.Equals(ProjectStrings.TreeNodes))
            {
                return;
            }
            // The owning group is found by matching the item's Group name against all screen
            // groups; SingleOrDefault would throw if two groups shared that name.
            var group = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItems<IScreenGroupProjectItem>().SingleOrDefault(screen => screen.Name.Equals(item.Group));
            if (group == null)
            {
                return;
            }
            // The item is moved out of the group into the group's parent.
            group.MoveChildToParent(item);
        }

        void IScreenGroupServiceIde.AddScreenGroup(IScreenGroupProjectItem screenGroup)
        {
            AddScreenGroup(screenGroup);
        }

        void IScreenGroupServiceIde.AddScreenInGroup(IScreenGroupProjectItem group, IScreenDesignerProjectItem screen)
        {
            AddScreenInGroup(group, screen);
        }

        void IScreenGroupServiceIde.RemoveScreenGroup(IScreenGroupProjectItem screenGroup)
        {
            RemoveScreenGroup(screenGroup);
        }

        void IScreenGroupServiceIde.AddScreenInCurrentSelectedGroup()
        {
            AddScreenInCurrentSelectedGroup();
        }

        void IScreenGroupServiceIde.RenameScreenGroup(IScreenGroupProjectItem screenGroup, string name)
        {
            RenameScreenGroup(screenGroup, name);
        }

        IProjectTreeItem IScreenGroupServiceIde.ScreenRoot => ScreenRoot;

        IScreenGroupProjectItem IScreenGroupServiceIde.SelectedScreenGroup
        {
            get { return SelectedScreenGroup;}
            set { SelectedScreenGroup = value;}
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion

        public void Dispose()
        {
			// The flag makes repeated Dispose calls unsubscribe only once.
			if(!disposed) DisposeInternal(true);
            GC.SuppressFinalize(this);
        }
        private void DisposeInternal(bool disposing)
        {
			// The flag is set before unsubscribing, so a second call skips this method entirely.
			disposed = true;

			if (disposing)
			{
				if (projectManager != null) projectManager.ProjectClosing -= ProjectClosing;
			}
		}
    }
}
