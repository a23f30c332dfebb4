/*
 * Builds and maintains the project explorer's grouped list of item buttons from the project tree
 * held by the project manager. The constructor subscribes to project manager, target-change and
 * user-idle events, then calls InitProject. InitProject wires per-project handlers, rebuilds the
 * groups and walks the tree recursively, creating one button per visible leaf item inside a group
 * picked from the item's type. Item changes and template screen changes are queued rather than
 * redrawn at once, and each user-idle event advances the queue by one InvokeNext call. Unloading
 * clears the queue, detaches handlers, disposes the groups and swaps in an empty ProjectGroups; a
 * later ProjectOpened runs InitProject again.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Controls;
using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    public class ProjectExplorerViewModel : NotifyPropertyChanged
    {
        private readonly IProjectManager _projectManager;
        /// <summary>
        /// Root tree item of the current project, set in InitProject and reset to null on unload.
        /// </summary>
        private IProjectTreeItem _project;
        /// <summary>
        /// Screen root from the screen group service; the ItemCreated handler is attached and
        /// detached only while it is non-null.
        /// </summary>
        private IProjectTreeItem _screenRoot;
        /// <summary>
        /// Holds tree items waiting for a thumbnail refresh; its callback is OnProjectItemUpdate,
        /// so children of a queued item are refreshed with it.
        /// </summary>
        private readonly ProjectItemUpdateQueue _delayedViewUpdateQueue;
        private readonly IEventBrokerService _eventBrokerService;
        private ProjectGroups _projectGroups;
        private static readonly ILog log = LogManager.GetLogger(typeof(ProjectExplorerViewModel));
        /// <summary>
        /// Commands for the project root's menu, rebuilt by InitProject and emptied on unload.
        /// </summary>
        private readonly ObservableCollection<IMenuCommand> _contextualCommands;

        public ObservableCollection<IMenuCommand> ProjectContextualCommands => _contextualCommands;

        /// <summary>
        /// The queue, the group set and the command collection are created before InitProject
        /// because InitProject clears and refills both the groups and the commands.
        /// </summary>
        public ProjectExplorerViewModel()
        {
            _eventBrokerService = ServiceContainerCF.GetService<IEventBrokerService>();
            _eventBrokerService.Subscribe<TargetChangedEvent, TargetChangedEventArgs>((a) => { OnTargetChanged(a); });

            _projectManager = ServiceContainerCF.GetService<IProjectManager>();
            _projectManager.ProjectOpened += OnProjectLoaded;
            _projectManager.ProjectClosed += OnProjectUnloaded;
            _projectManager.ProjectItemRemoved += OnProjectItemRemoved;

            _delayedViewUpdateQueue = new ProjectItemUpdateQueue((p) => OnProjectItemUpdate(p));
            FunctionGroups = new ProjectGroups();
            _contextualCommands = new ObservableCollection<IMenuCommand>();
            ServiceContainerCF.GetService<IApplicationService>().UserIdle += OnUserIdle;
            _projectManager.ProjectClosing += OnProjectClosing;

            InitProject();
        }

        /// <summary>
        /// The setter raises a change notification so bindings pick up the new set that unload
        /// assigns; ResetGroups instead clears the existing set in place.
        /// </summary>
        public ProjectGroups FunctionGroups
        {
            get
            {
                return _projectGroups;
            }
            set
            {
                _projectGroups = value;
                FirePropertyChanged("FunctionGroups");
            }
        }

        /// <summary>
        /// Requires _projectManager.Project to be non-null, since it is dereferenced here and again
        /// in CreateGroups. ProjectItemAdded and GroupCreated are attached on each call and
        /// detached in OnProjectUnloaded, so each open/close cycle stays balanced.
        /// </summary>
        private void InitProject()
        {
            ProjectItemFactory.Instance.GroupCreated += OnGroupCreated;

            _projectManager.ProjectItemAdded += OnProjectItemAdded;

            _project =_projectManager.Project as IProjectTreeItem;
            _screenRoot = ServiceContainerCF.GetService<IScreenGroupServiceIde>().ScreenRoot;

            _projectManager.Project.StartupObjectChanged += OnStartupScreenChanged;

            if (_screenRoot != null)
                _screenRoot.ItemCreated += OnProjectItemCreated;

            ResetGroups();

            // Clearing first keeps commands from an earlier project from piling up when
            // InitProject runs again.
            ProjectContextualCommands.Clear();
            IDesignerContextualMenu contextualMenu = ContextualMenuFactory.Create(_project);
            contextualMenu.Init(_project);
            ProjectContextualCommands.AddRange(contextualMenu);
        }

        /// <summary>
        /// The screens group is found by its localized display name; a headless project has none,
        /// so nothing happens. Otherwise every button in it gets its image redrawn at once, not
        /// through the queue. SingleOrDefault throws if two groups share that display name.
        /// </summary>
        private void OnTargetChanged(TargetChangedEventArgs obj)
        {
            var projectGroup = FunctionGroups.SingleOrDefault(a => a.DisplayName.Equals(TextsIde.ScreensExplorerBarGroupName));
            if (projectGroup == null)
                return;
            projectGroup.Items.OfType<IProjectViewButtonItem>().ToArray().Each(UpdateView);
        }

        /// <summary>
        /// Queues the sender instead of redrawing, so a burst of changes is handled in idle time;
        /// the cast requires the sender to be a tree item.
        /// </summary>
        private void OnProjectItemAdditionalDataChanged(object sender, EventArgs e)
        {
            _delayedViewUpdateQueue.Enqueue((IProjectTreeItem)sender);
        }

        /// <summary>
        /// Only detaches handlers from the removed item and, for a screen group, from its direct
        /// tree-item children; buttons are removed elsewhere.
        /// </summary>
        private void OnProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            if (!(e.ProjectItem is IProjectTreeItem projectTreeItem))
                return;
            if (e.ProjectItem is IScreenGroupProjectItem)
                e.ProjectItem.ProjectItems.OfType<IProjectTreeItem>().Each(RemoveItemHandlers);
            projectTreeItem.ItemChanged -= OnProjectItemAdditionalDataChanged;
            projectTreeItem.ItemRemoved -= OnProjectItemRemoved;
        }

        /// <summary>
        /// Each idle notification advances the refresh queue by one step, spreading thumbnail work
        /// over idle periods.
        /// </summary>
        private void OnUserIdle(object sender, EventArgs e)
        {
            _delayedViewUpdateQueue.InvokeNext();
        }

        private void OnProjectLoaded(object sender, ProjectOpenedEventArgs e)
        {
            InitProject();
        }

        private void OnProjectItemAdded(object sender, ProjectItemFactoryEventArgs e)
        {
            AddProjectItem((IProjectTreeItem)e.ProjectItem);
        }

        /// <summary>
        /// The startup handler is detached here, while the project is still reachable, because
        /// OnProjectUnloaded does not touch it.
        /// </summary>
        private void OnProjectClosing(object sender, EventArgs e)
        {
            _projectManager.Project.StartupObjectChanged -= OnStartupScreenChanged;
        }

        /// <summary>
        /// ExecuteIfScreenExists runs the action only when a screen with that value is found, so
        /// the new startup screen is marked and the old one unmarked.
        /// </summary>
        private void OnStartupScreenChanged(object sender, Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs args)
        {
            FunctionGroups.ExecuteIfScreenExists(args.NewValue, scrn => scrn.IsStartupScreen = true);
            FunctionGroups.ExecuteIfScreenExists(args.OldValue, scrn => scrn.IsStartupScreen = false);
        }

        private void OnProjectUnloaded(object sender, EventArgs e)
        {
            // Clearing the queue first keeps pending refreshes from running against a closed
            // project.
            _delayedViewUpdateQueue.Clear();

            _projectManager.ProjectItemAdded -= OnProjectItemAdded;
            _projectManager.ProjectItemRemoved -= OnProjectItemRemoved;

            if (_screenRoot != null)
                _screenRoot.ItemCreated -= OnProjectItemCreated;

            ProjectItemFactory.Instance.GroupCreated -= OnGroupCreated;

            _project = null;
            _screenRoot = null;
            ProjectContextualCommands.Clear();

            FunctionGroups.Each(g => g.DisposeDisposable());
            FunctionGroups = new ProjectGroups();
        }

        private void OnGroupCreated(object sender, ProjectItemFactoryEventArgs e)
        {
            AddProjectItem((IProjectTreeItem)e.ProjectItem);
        }

        /// <summary>
        /// Headless projects get no Screens group; the Functions group is always created. Name is a
        /// fixed key while the display name comes from localized text.
        /// </summary>
        private void CreateGroups()
        {
            if (!_projectManager.Project.IsHeadless)
                CreateGroup<ProjectScreenGroupItem>("Screens", TextsIde.ScreensExplorerBarGroupName);
            CreateGroup<ProjectGroupItem>("Functions", TextsIde.FunctionsExplorerBarGroupName);
        }

        /// <summary>
        /// The new() constraint lets one method build either group type; the group is registered in
        /// FunctionGroups before being returned.
        /// </summary>
        private IProjectGroupItem CreateGroup<T>(string name, string displayName) where T : IProjectGroupItem, new()
        {
            IProjectGroupItem group;
            var groupItem = new T();
            groupItem.Name = name;
            groupItem.DisplayName = displayName;
            group = groupItem;

            FunctionGroups.AddGroup(group);

            return group;
        }

        /// <summary>
        /// Only screen group items get handlers here; any other new object is ignored.
        /// </summary>
        private void OnProjectItemCreated(object sender, AddingNewEventArgs e)
        {
            if (!IsScreenRootProjectTreeItem(e.NewObject))
                return;
            ((IProjectTreeItem)e.NewObject).ItemRemoved += OnProjectItemRemoved;
            ((IProjectTreeItem)e.NewObject).ItemChanged += OnProjectItemAdditionalDataChanged;
        }

        private static bool IsScreenRootProjectTreeItem(object item)
        {
            return item is IScreenGroupProjectItem;
        }

        private void ResetGroups()
        {
            FunctionGroups.Clear();
            CreateGroups();
            AddProjectItem(_project);
        }

        private IProjectGroupItem GetProjectTreeItemView(string groupName)
        {
            IProjectGroupItem group = null;
            // The screens and functions groups are looked up by their fixed Name because their
            // DisplayName comes from localized text. Every other group is created with name and
            // display name equal, so for those a match on DisplayName is enough.
            if (groupName == "Screens" || groupName == "Functions")
                group = FunctionGroups.SingleOrDefault(g => g.Name.Equals(groupName, StringComparison.OrdinalIgnoreCase));
            else
                group = FunctionGroups.SingleOrDefault(g => g.DisplayName.Equals(groupName, StringComparison.OrdinalIgnoreCase));

            // An unknown group is created on demand with name and display name equal. Example: a
            // group name "Logic" with no match yields a new group "Logic"/"Logic", which later
            // lookups find by display name.
            return group ?? CreateGroup<ProjectGroupItem>(groupName, groupName);
        }

        /// <summary>
        /// Screen designer items always go to Screens; other items use the group name from their
        /// designer type, falling back to Functions when it is null or empty.
        /// </summary>
        private string GetGroupName(IDesignerProjectItem item)
        {
            if (item is IScreenDesignerProjectItem)
                return "Screens";
            var groupName = DesignerProjectItem.GetGroupNameFromType(item.DesignerType);
            return String.IsNullOrEmpty(groupName) ? "Functions" : groupName;
        }

        private string GetDisplayNameForProjectTreeItem(IProjectTreeItem newItem)
        {
            if(newItem is IScreenDesignerProjectItem)
                return newItem.Name;
            var displayName = DesignerMetadata.GetFunctionDisplayNameFromType(newItem.ContainedObject.GetType());
            // The metadata display name is used only for items that do not allow multiple instances,
            // and only when that name is non-empty. Otherwise the item's own name is shown.
            return !newItem.AllowMultiple && !String.IsNullOrEmpty(displayName) ? displayName : newItem.Name;
        }

        /// <summary>
        /// A blank font name falls back to the regular icon font; otherwise the base URI string
        /// must parse, since new Uri throws on null or malformed input.
        /// </summary>
        private FontFamily CreateFontFamily(IDesignerProjectItem item)
        {
            if (String.IsNullOrWhiteSpace(item.FontFamilyName))
                // Fallback font family         
                return FontIconFamilies.FluentSystemIconsRegular;
            return new FontFamily(new Uri(item.FontFamilyBaseUriString), item.FontFamilyName);
        }

        private void OnProjectItemRemoved(object sender, ObjectEventArgs e)
        {
            RemoveProjectItem(e.Object);
        }
        
        /// <summary>
        /// Unsubscribing TemplateScreenChanged pairs with the subscription made in AddProjectItem
        /// for screen items.
        /// </summary>
        private void RemoveProjectItem(object item)
        {
            FunctionGroups.RemoveProjectItem(item as IProjectItem);
            
            if(item is IScreenDesignerProjectItem)
                ((IScreenDesignerProjectItem)item).TemplateScreenChanged-=OnTemplateChanged;
        }

        /// <summary>
        /// A template change is queued the same way as an item change.
        /// </summary>
        void OnTemplateChanged(object sender, EventArgs e)
        {
            _delayedViewUpdateQueue.Enqueue((IProjectTreeItem)sender);
        }

        /// <summary>
        /// Adds all project tree items recursively to UI.
        /// </summary>
        /// <param name="projectTreeItem">Project tree item</param>
        protected virtual void AddProjectItem(IProjectTreeItem projectTreeItem)
        {
            // Handlers go on every item, including the project root, containers and invisible
            // items, before any filtering.
            projectTreeItem.ItemRemoved += OnProjectItemRemoved;
            projectTreeItem.ItemChanged += OnProjectItemAdditionalDataChanged;

            // Project and group items are containers: their children are added recursively and
            // they get no button of their own.
            if (projectTreeItem is Project || projectTreeItem is GroupProjectItem)
            {
                foreach (var childItem in projectTreeItem.Children)
                {
                    AddProjectItem(childItem);
                }
                return;
            }

            // Invisible leaf items keep their handlers but get no button.
            if (!projectTreeItem.IsVisible())
                return;

            ProjectViewButtonItem viewButtonItem;

            if (projectTreeItem is IScreenDesignerProjectItem)
            {
                viewButtonItem = new ProjectScreenViewButtonItem();

                ((IScreenDesignerProjectItem)projectTreeItem).TemplateScreenChanged+=OnTemplateChanged;
                ((ProjectScreenViewButtonItem)viewButtonItem).IsStartupScreen = IsStartupScreen(projectTreeItem.Name);
            }
            else
                viewButtonItem = new ProjectViewButtonItem();

            var contextMenu = ContextualMenuFactory.Create(projectTreeItem);
            if(contextMenu!=null)
            {
                contextMenu.Init(projectTreeItem);
                viewButtonItem.ContextualCommands = new ObservableCollection<IMenuCommand>(contextMenu);
            }

            // Only designer items are placed in a group; for any other item the button is built
            // and redrawn but not added to any group.
            var designerItem = projectTreeItem as IDesignerProjectItem;
            if(designerItem != null)
            {
                viewButtonItem.FontIcon = designerItem.FontIcon;
                viewButtonItem.FontFamily = CreateFontFamily(designerItem);
                GetProjectTreeItemView(GetGroupName(designerItem)).AddItem(viewButtonItem);
                viewButtonItem.ThumbnailSize = designerItem.ThumbnailSize;
            }

            viewButtonItem.ImageCreator = ((IProjectItem)projectTreeItem).CreateThumbnail;
            viewButtonItem.Text = GetDisplayNameForProjectTreeItem(projectTreeItem);
            viewButtonItem.UnderlyingProjectTreeItem = projectTreeItem;

            // The first image is drawn immediately rather than queued.
            UpdateView(viewButtonItem);
        }

        /// <summary>
        /// Case-insensitive match, so "MainScreen" and "mainscreen" both count; a null
        /// StartupScreen throws.
        /// </summary>
        private bool IsStartupScreen(string name)
        {
            return _projectManager.Project.StartupScreen.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// While the project is loading nothing is refreshed for this call. Otherwise designer
        /// items are redrawn and all descendants are visited recursively.
        /// </summary>
        private void OnProjectItemUpdate(IProjectTreeItem projectTreeItem)
        {
            if (_projectManager.IsProjectLoading)
                return;

            if (projectTreeItem is IDesignerProjectItem)
                UpdateView(FindProjectViewButtonItem(projectTreeItem));

            foreach (var childItem in projectTreeItem.Children)
                OnProjectItemUpdate(childItem);
        }

        private void UpdateView(IProjectViewButtonItem viewButtonItem)
        {
            // Null is tolerated because FindProjectViewButtonItem returns null when no button
            // matches.
            if (viewButtonItem == null)
                return;

            try
            {
                // Failures are logged and swallowed so one bad thumbnail does not stop the loop in
                // OnTargetChanged or the recursion in OnProjectItemUpdate.
                viewButtonItem.UpdateImage();
            }
            catch(Exception ex)
            {
                log.Error(String.Format("Project view for '{0}' designer could not be updated.", viewButtonItem.Text), ex);
            }
        }

        /// <summary>
        /// Matches buttons by reference to their underlying tree item and takes the first hit in
        /// group order; the loop variable holds a button, not a group. Returns null when nothing
        /// matches.
        /// </summary>
        private IProjectViewButtonItem FindProjectViewButtonItem(IProjectTreeItem projectTreeItem)
        {
            IProjectViewButtonItem foundItem = null;

            foreach (var group in FunctionGroups.SelectMany(g => g.Items.Where(item => item.UnderlyingProjectTreeItem == projectTreeItem)))
            {
                foundItem = group as IProjectViewButtonItem;
                break;
            }

            return foundItem;
        }

        /// <summary>
        /// Applied to the children of a removed screen group so they stop sending change and
        /// removal events.
        /// </summary>
        void RemoveItemHandlers(IProjectTreeItem item)
        {
            item.ItemChanged -= OnProjectItemAdditionalDataChanged;
            item.ItemRemoved -= OnProjectItemRemoved;
        }

    }
}
