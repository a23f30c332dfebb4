using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Commands;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// This acts as a controller for project specific services.
    /// </summary>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        private void SetDataSourceContainer(IProjectSettings projectSettings)
        {
            IDataSourceContainer[] dataSourceContainers = this.AllDataSourceContainers;

            // An empty OPC server name leaves every container untouched, including its
            // DataSourceType.
            if (string.IsNullOrEmpty(projectSettings.OPCServerName))
            {
                return;
            }
            foreach (IDataSourceContainer container in dataSourceContainers)
            {
                container.DataSourceType = projectSettings.DataSourceType;
                container.Node = projectSettings.Node;
                container.ServerName = projectSettings.OPCServerName;
            }
        }
        private void SetOPCUADataSourceContainer(IProjectSettings projectSettings)
        {
            IDataSourceContainer[] dataSourceContainers = this.AllDataSourceContainers;

            // An empty OPC UA URL leaves every container untouched, including its DataSourceType.
            if (string.IsNullOrEmpty(projectSettings.OpcUaUrl))
            {
                return;
            }
            foreach (IDataSourceContainer container in dataSourceContainers)
            {
                container.DataSourceType = projectSettings.DataSourceType;
                container.Url = projectSettings.OpcUaUrl;
            }
        }
        /// <summary>
        /// Start a progress task
        /// </summary>
        /// <param name="titleText"></param>
        private void BeginTask(string titleText)
        {
            // Only one progress task is tracked at a time, so any running task is ended before a
            // new one replaces it.
            if (progressTask != null)
            {
                progressTask.End();
            }
            var infoProgressProvider = ServiceContainerCF.GetService<IInformationProgressService>();
            progressTask = infoProgressProvider.BeginTask(titleText, false);
        }

        /// <summary>
        /// End a progress task
        /// </summary>
        private void EndTask()
        {
            // EndTask does not clear rrk, so a later BeginTask calls End on the same task again.
            if (progressTask != null)
            {
                progressTask.End();
            }
        }

        /// <summary>
		/// Gets a value that indicates whether or not any items have
		/// been flagged for deletion.
		/// </summary>
		protected virtual bool HasItemsFlaggedForDeletion
		{
			get { return _itemsToDelete.Any(); }
		}

		/// <summary>
		/// Flags a project item for deletion.
		/// </summary>
		/// <param name="projectItem">The <see cref="IProjectItem"/> instance flagged for deletion.</param>
		protected virtual void FlagForDeletion(IProjectItem projectItem)
		{
			_itemsToDelete.Add(projectItem);
		}

        /// <summary>
        /// Add a new screen and a new ambient tag group for it...
        /// </summary>
        protected virtual IScreenDesignerProjectItem AddNewScreen(string group)
        {
            return AddNewDesigner(Type.GetType(TagConstants.ScreenDesignerTypeName), false, false, null, group) as IScreenDesignerProjectItem;
        }

        /// <summary>
        /// Adds a new screen group to the project.
        /// </summary>
        /// <param name="name">The name of the new group to add to the project.</param>
        /// <returns>The new screen group.</returns>
        protected virtual IScreenGroupProjectItem AddNewScreenGroup(string name)
        {
            // SingleOrDefault throws if more than one ScreensProjectItem exists. If none exists,
            // rootItem is null and the Add below throws.
            var rootItem = project.ProjectItems.SingleOrDefault(p => p is ScreensProjectItem) as IProjectTreeItem;

            var item = ProjectItemFactory.CreateGroup<ScreenGroupProjectItem>(name) as IScreenGroupProjectItem;

            rootItem.Add(item);

            // Events are attached so that removing the group, or any child in it, reaches
            // OnProjectItemRemoved.
            AttachProjectTreeItemEvents(item as IProjectTreeItem);

            return item;
        }

        /// <summary>
        /// Adds an <see cref="IDesignerProjectItem"/> instance to the project.
        /// </summary>
        /// <param name="designerType">Type of the designer.</param>
        /// <param name="showSettingsUI">if set to <c>true</c> settings UI will be shown.</param>
        /// <returns>The new <see cref="IDesignerProjectItem"/> instance created.</returns>
        protected IDesignerProjectItem AddNewDesigner(Type designerType, bool showSettingsUI)
        {
            return AddNewDesigner(designerType, showSettingsUI, false);
        }

        /// <summary>
        /// Adds an <see cref="IDesignerProjectItem"/> instance to the project.
        /// </summary>
        /// <param name="designerType">Type of the designer.</param>
        /// <param name="showSettingsUI">if set to <c>true</c> settings UI will be shown.</param>
        /// <param name="hidden"><true> if the designer should be hidden, otherwise false.</param>
        /// <returns>The new <see cref="IDesignerProjectItem"/> instance created.</returns>
        protected IDesignerProjectItem AddNewDesigner(Type designerType, bool showSettingsUI, bool hidden)
        {
            return AddNewDesigner(designerType, showSettingsUI, hidden, null, null);
        }

        /// <summary>
        /// Adds an <see cref="IDesignerProjectItem"/> instance to the project
        /// and gives the instance the specified name
        /// </summary>
        /// <param name="designerType">Type of the designer.</param>
        /// <param name="showSettingsUI">if set to <c>true</c> settings UI will be shown.</param>
        /// <param name="hidden"><true> if the designer should be hidden, otherwise false.</param>
        /// <param name="name">the name for the designer</param>
        /// <returns>The new <see cref="IDesignerProjectItem"/> instance created.</returns>
        private IDesignerProjectItem AddNewDesigner(Type designerType, bool showSettingsUI, bool hidden, string name, string group)
        {
            // Every overload funnels through here, so the single-instance rule holds for screens,
            // data-source containers and any other designer added this way.
            if (!CanAddDesignerToProject(designerType))
                return null;

            DesignerProjectItem newDesigner = (DesignerProjectItem)ProjectItemFactory.CreateDesigner(this.Project, designerType, hidden, name);
            if (newDesigner == null)
                return null;

            IDesignerProjectItem designerProjectItem = newDesigner;

            if(!String.IsNullOrEmpty(group))
                designerProjectItem.Group = group;

            // The group is set before InitNew so that initialisation sees the group the caller
            // asked for. An empty or null group leaves the default in place.
            newDesigner.InitNew();

            if (showSettingsUI)
            {
                if (designerProjectItem.DesignerViewUI != null)
                {
                    // If initial settings UI returns false, then don't add designer!
                    if (designerProjectItem.DesignerViewUI.InitNewDesigner() == false)
                        return null;
                }
            }

            // The check is made on the Type argument itself rather than on the new instance.
            if (designerType is IScreenGroupProjectItem)
                AttachProjectTreeItemEvents(newDesigner);
            else if (newDesigner is IScreenDesignerProjectItem)
                AttachProjectItemToScreenSecurityRecord(newDesigner);


            // The item is added to the project before the added event and the project-changed
            // notification, so listeners always find it already in the project.
            Project.Add(newDesigner);
            FireProjectItemAdded(newDesigner);

            CommandFacade.Instance.FireProjectChanged();

            return newDesigner;
        }

        private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            recentProjectsList.SaveList();            
        }
        /// <summary>
        /// Attaches the project tree item events.
        /// </summary>
        private void AttachProjectTreeItemEvents(IProjectTreeItem projectTreeItem)
        {
            // Attaching walks the whole subtree, so every descendant gets the ItemRemoved handler
            // as well.
            projectTreeItem.ItemRemoved += new EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.ObjectEventArgs>(OnProjectItemRemoved);

            // attaching childrens
            foreach (var childTreeItem in projectTreeItem.Children)
            {
                AttachProjectTreeItemEvents(childTreeItem);
            }
        }
        /// <summary>
        /// Attaches the project tree item events.
        /// </summary>
        private void AttachProjectTreeItemEvents()
        {
            var treeItem = project as IProjectTreeItem;
            if (treeItem != null)
            {
                // The root's ItemRemoved handler is attached here and then again by the recursive
                // call, so the root ends up with two subscriptions.
                treeItem.ItemRemoved += OnProjectItemRemoved;
                AttachProjectTreeItemEvents(treeItem);
                ProjectItemFactory.GroupCreated += new EventHandler<ProjectItemFactoryEventArgs>(OnCreateProjectItem);
                ProjectOpened += new EventHandler<ProjectOpenedEventArgs>(OnProjectOpened);
            }
        }

        /// <summary>
        /// Detachs the project tree item events.
        /// </summary>
        private void DetachProjectTreeItemEvents(IProjectTreeItem projectTreeItem)
        {
            // Removing a new delegate instance still unsubscribes, because delegates compare by
            // target and method.
            projectTreeItem.ItemRemoved -= new EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.ObjectEventArgs>(OnProjectItemRemoved);
            foreach (var childTreeItem in projectTreeItem.Children)
            {
                DetachProjectTreeItemEvents(childTreeItem);
            }
        }

        /// <summary>
        /// Detaches the project tree item events.
        /// </summary>
        private void DetachProjectItemFactoryEvents()
        {
            var treeItem = project as IProjectTreeItem;
            if (treeItem != null)
            {
                // This detaches the handler only once per item, so the root keeps one of the two
                // subscriptions it was given.
                DetachProjectTreeItemEvents(treeItem);
                ProjectItemFactory.GroupCreated -= new EventHandler<ProjectItemFactoryEventArgs>(OnCreateProjectItem);
                ProjectOpened -= new EventHandler<ProjectOpenedEventArgs>(OnProjectOpened);
            }
        }

        /// <summary>
        /// Adds the project item.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        protected void AddProjectItem(IProjectItem projectItem)
        {
            // With no open project the item is silently dropped and no events fire.
            if (Project != null)
            {
                Project.Add(projectItem);
                FireProjectItemAdded(projectItem);
                CommandFacade.Instance.FireProjectChanged();
            }
        }

		/// <summary>
		/// Determines whether multiple instances of the specified designer
		/// type is allowed in the project.
		/// </summary>
        /// <param name="designerType">Type of the designer.</param>
		/// <returns>True if the specified designer type can be created in multiple instances, otherwise false.</returns>
        private bool CanAddDesignerToProject(Type designerType)
        {
            var typeListService = ServiceContainerCF.GetService<ITypeListService>();
            var designerInfo = typeListService.GetDesignerInfo(designerType);
            if (designerInfo != null)
            {
                if (designerInfo.Metadata.AllowMultiple == false && !DoesDesignerTypeExistInProject(designerInfo, Project) || designerInfo.Metadata.AllowMultiple == true)
                {
                    // A designer type may be added when it allows multiple copies, or when it
                    // allows one and no item of that type is found anywhere in the project tree.
                    // Because && binds tighter than ||, this reads as (single and absent) or
                    // multiple.
                    return true;
                }

                // Reaching here means only one copy is allowed and one already exists, so the
                // refusal is logged as information rather than as an error.
                log.InfoFormat(TextsIde.DesignerDoesNotAllowMultipleFormat, designerType.Name);
            }
            else
            {
                // No designer info is registered for the type, so nothing is added and the caller
                // gets null from AddNewDesigner.
                log.ErrorFormat(TextsIde.FailedToGetDesignerInfoFormat, designerType.FullName);
            }
            return false;
        }

        /// <summary>
        /// Check whether the specified type of parameter exists in the project
        /// </summary>
        /// <param name="designerInfo"></param>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        private static bool DoesDesignerTypeExistInProject(IDesignerInfo designerInfo, IProjectItem projectItem)
        {
            // The walk is depth-first and stops at the first item whose designer type matches, so
            // a match near the top of the tree returns without visiting the rest.
            var designerProjectItem = projectItem as IDesignerProjectItem;
            if (designerProjectItem != null)
            {
                if (designerProjectItem.DesignerType == designerInfo.Type)
                {
                    return true;
                }
            }

            foreach (IProjectItem child in projectItem.ProjectItems)
            {
                var result = DoesDesignerTypeExistInProject(designerInfo, child);
                if (result)
                {
                    return result;
                }
            }
            return false;
        }

        private DesignerProjectItem AddNewDataSourceContainerDesigner()
        {
            return AddNewDataSourceContainerDesigner(null);
        }

        private DesignerProjectItem AddNewDataSourceContainerDesigner(string name)
        {
            // The container is created hidden, with no group. If AddNewDesigner refuses it, for
            // example because only one copy is allowed, the result is null.
            DesignerProjectItem dataSourceProjectItem = (AddNewDesigner(Type.GetType(TagConstants.DataSourceContainerTypeName), false, true, name, null) as DesignerProjectItem);
            if (featureSecurityServiceIde.Value.IsActivated<ControllersPublicColumnFeature>())
            {
                // The first entry in AllDataSourceContainers is assumed to exist here. An empty
                // array would throw IndexOutOfRangeException.
                AllDataSourceContainers[0].IsPublic = false;
            }

            return dataSourceProjectItem;
        }
        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="uiOwner">owner of UI</param>
        /// <returns>True if successful, otherwise false.</returns>
        protected bool SaveProject(FrameworkElement uiOwner)
        {
            // The progress task is disposed on every return path, including the early returns for
            // Save As.
            using (ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.SavingProject, false, uiOwner))
            {
                if (Project != null && IsProjectDirty)
                {
                    // A forced Save As takes precedence over every other path, including a project
                    // that already has a folder.
                    if (_forceSaveAs)
                    {
                        return projectMgr.SaveProjectAs(null);
                    }
                    // A project with a folder but no file name is saved to
                    // <FolderPath>\<Name>.<FileExtension>. For example, folder C:\P with name
                    // Panel and extension peldevio gives C:\P\Panel.peldevio.
                    if (!string.IsNullOrEmpty(Project.FolderPath) && string.IsNullOrEmpty(Project.Filename))
                    {
                        string projectFilePath = Path.Combine(Project.FolderPath, Path.ChangeExtension(Project.Name, Project.FileExtension));
                        return projectMgr.SaveProjectAs(projectFilePath, null);
                    }
                    using (new Stopwatch("Saving Project"))
                    {
                        return DoSaveProject();
                    }
                }
                // A project that is not dirty, or no project at all, counts as a successful save.
                return true;
            }
        }

        /// <summary>
        /// Shows the backup project UI.
        /// </summary>
        protected virtual void ShowBackupProject()
        {
            ShowBackupProject(string.Empty);
        }

        /// <summary>
        /// Shows the backup project UI.
        /// </summary>
        protected virtual void ShowBackupProject(string defaultFilePath)
        {
            string _backupFilePath; 
            string _projectName;
            // If the dialog is cancelled, nothing is compressed and no error is shown.
            if (this.projectManagerUI.ShowBackupProjectDialog(defaultFilePath, out _backupFilePath, out _projectName) == false)
                return;
    
            try
            {
                Compress(_backupFilePath, _projectName, TextsIde.FailedToBackupProjectTitle, TextsIde.SavingProjectToCompressedFile);
            }
            catch (IOException ex)
            {
                log.Error(string.Format(CultureInfo.CurrentCulture, "Failed to backup project file to '{0}'", _backupFilePath), ex);
                System.Windows.MessageBox.Show(string.Format(TextsIde.FailedToBackupProject, ex.Message), TextsIde.FailedToBackupProjectTitle);
            }
        }

        protected virtual void ShowUpgradeAssistant()
        {
            upgradeAssistantService.Value.ShowUpgradeAssistant();
        }
    }
}
