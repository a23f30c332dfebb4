/*
 * Handles what happens after a project opens and when it closes, finds project items for callers,
 * and exposes the manager's events and IProjectManager members. After a project opens,
 * InitializeProjectExplorerAfterProjectOpen shows the startup screen, or, for a headless project,
 * the alarm server designer. CloseProject first asks whether to save a dirty project and then
 * stops it. DoCleanupAfterProjectClose then fires the closing and closed events, clears Project,
 * deletes temporary files and forces a garbage collection. The protected lookup methods return an
 * empty collection or null when no project is open. Events use explicit accessors over backing
 * delegate fields, and the explicit IProjectManager members forward to the class's own protected
 * or private counterparts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Controls;
using DevComponents.DotNetBar;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Storage;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Core.Api.Feature;
using Core.Api.Tools;
using Core.Component.Api;
using Core.Component.Api.Design;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using MessageBox = System.Windows.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;



namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    [Export(typeof(ITool))]
    [DependentUponAttribute(new[] { typeof(DesignerHostTool),
                                    typeof(BuildTool),
                                    typeof(ErrorListTool),
                                    typeof(TargetSynchronizerTool)
                                 })]
public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        // A project with a UI opens its startup screen. A headless project instead shows its alarm
        // server designer, but only if it is not based on a template or its template allows it.
        private void InitializeProjectExplorerAfterProjectOpen()
        {
            // check if we have a headless project
            if (!Project.IsHeadless)
            {
                this.LoadStartupScreen();
            }
            else
            {
                // A non-empty template GUID means the project comes from a template project.
                // Missing template settings count the same as settings that forbid the alarm
                // server, and in both cases nothing is shown.
                if (Project.TemplateProjectGuid != Guid.Empty)
                {
                    var templateSettings = Project.TemplateProjectSettings;
                    if (templateSettings == null || !templateSettings.PermitExtensionProjectAlarmServer)
                    {
                        return;
                    }
                }

                // First() throws InvalidOperationException if the project has no AlarmServer
                // designer item. A headless project that gets this far is therefore expected to
                // contain one.
                Project.GetDesignerProjectItems(typeof (AlarmServer)).First().Show();
            }
        }
        // Decides whether an item may be shown. Anything that is not a screen designer always may.
        // A screen designer may be shown if the ShowScreenFeature is activated; otherwise it may
        // be shown only if it is an extension screen. For example, an ordinary screen with the
        // feature inactive gives false.
        private bool CanLoadItem(IProjectItem item)
        {
            var designer = item as IScreenDesignerProjectItem;
            if (designer == null)
            {
                return true;
            }

            if (featureSecurityServiceIde.Value.IsActivated<ShowScreenFeature>())
            {
                return true;
            }

            return designer.IsExtensionScreen;
        }
        // Opens the screen named by Project.StartupScreen. It does nothing when the name is null
        // or empty, when no child has that name, or when CanLoadItem rejects the child.
        private void LoadStartupScreen()
        {
            // show startup screen
            if (string.IsNullOrEmpty(Project.StartupScreen))
            {
                return;
            }

            var child = Project.GetChild(this.Project.StartupScreen);

            // Ensure the screen exists in project
            if (child != null)
            {
                if (CanLoadItem(child))
                {
                    child.Show();
                }
            }

        }
        // Tears down the open project in a fixed order. IsProjectClosing and
        // WindowService.SuspendLayout stay true for the whole teardown and are reset only at the
        // very end.
        private void DoCleanupAfterProjectClose()
        {
            this.IsProjectClosing = true;

            WindowService.SuspendLayout = true;

            // Fired while Project still refers to the closing project, so closing handlers can
            // still reach it through the manager.
            FireProjectClosing();

            // Stops the project item factory events before the project is closed and disposed, so
            // item changes during disposal are not reported to this manager.
            DetachProjectItemFactoryEvents();

            // Project is set to null before Close and disposal. This local copy keeps the closing
            // project reachable for those calls and for the closed event.
            IProject closingProject = this.Project;
            this.Project = null;

            closingProject.Close();
            closingProject.DisposeDisposable();

            // The closed event carries the closed project explicitly, because the manager's own
            // Project is already null at this point.
            FireProjectClosed(closingProject);

            // The selection service may be absent. Passing null to SetSelectedComponents clears
            // the selection, so no component of the closed project stays selected.
            ISelectionService selectionService = this.GetServiceSafe<ISelectionService>();
            if (selectionService != null)
            {
                selectionService.SetSelectedComponents(null);
            }

            // Command states are refreshed only after Project is null, so commands see that no
            // project is open.
            RefreshCommandStates(true);

            this.DeleteTempFiles();

            // Drops the cached project information so it is not reused by the next project.
            m_ProjectInfo = null;

            projectManagerUI.ResetExportFilename();

            this.IsProjectClosing = false;
            WindowService.SuspendLayout = false;

            // The first collection queues finalizers for unreachable objects. Waiting lets those
            // finalizers run, and the second collection then reclaims the objects they released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        #region Protected static methods
        // Does nothing if the welcome screen service cannot be obtained.
        public static void ShowWelcomeScreen()
        {
            IWelcomeScreenService welcomeScreenService = ServiceContainerCF.GetServiceSafe<IWelcomeScreenService>();
            if (welcomeScreenService != null)
                welcomeScreenService.ShowWelcomeScreen();
        }
        #endregion

        #region Protected methods

        // Returns true when no project is open or the project was closed. Returns false when the
        // user cancels the save question or the requested save fails; in both cases the project
        // stays open. Example: a dirty project where the user answers No is closed without saving
        // and gives true.
        protected bool CloseProject(bool userActivated)
        {
            if (!this.IsProjectOpen)
            {
                return true;
            }

            if (Project.IsDirty)
            {
                DialogResult result = projectManagerUI.ShowSaveProjectQuestion();

                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else if (result == DialogResult.Yes)
                {
                    if (!projectMgr.SaveProject(null))
                        return false;
                }
            }

            // The project is stopped before cleanup so nothing is still running against the
            // project that is about to be disposed.
            this.StopProject();
            this.DoCleanupAfterProjectClose();

            // Show welcome screen
            if (userActivated)
            {
                ProjectManager.ShowWelcomeScreen();
            }
            return true;
        }
        // Filters all project items by type with OfType and returns a new list each call. Items
        // that are not of the requested type are skipped.
        protected virtual IList<TTypeOfProjectItem> GetProjectItems<TTypeOfProjectItem>() where TTypeOfProjectItem : IProjectItem
        {
            if (Project == null)
            {
                return Enumerable.Empty<TTypeOfProjectItem>().ToList();
            }

            return Project.GetProjectItems().OfType<TTypeOfProjectItem>().ToList();
        }
        // Returns the first item, in the project's enumeration order, that matches the predicate,
        // or null if none matches.
        protected virtual IProjectItem GetProjectItem(Func<IProjectItem,bool> predicate)
        {
            if (Project == null)
            {
                return null;
            }
            
            foreach (var projectItem in Project.GetProjectItems())
            {
                if (predicate(projectItem))
                {
                    return projectItem;
                }
            }

            return null;
        }
        // Collects every matching item into a new array. With no open project, or no match, the
        // array is empty rather than null.
        protected virtual IProjectItem[] GetProjectItems(Func<IProjectItem, bool> predicate)
        {
            var projectItems = new List<IProjectItem>();
            if (Project != null)
            {
                foreach (var projectItem in Project.GetProjectItems())
                {
                    if (predicate(projectItem))
                    {
                        projectItems.Add(projectItem);
                    }
                }
            }
            return projectItems.ToArray();
        }
        // Compares names with the string == operator, so matching is exact and case-sensitive.
        protected virtual IProjectItem GetProjectItem(string name)
        {
            return GetProjectItem(projectItem => projectItem.Name == name);
        }
        // A designer item matches only if its DesignerType equals the exact runtime type of
        // containedObject (a subclass does not count) and its ContainedObject is that object. A
        // designer item that fails either test is skipped without the general check below. Other
        // items are matched on ContainedObject alone. containedObject must not be null once a
        // designer item is reached, because GetType is called on it.
        protected virtual IProjectItem GetProjectItem(object containedObject)
        {
            if (Project == null)
            {
                return null;
            }
            
            foreach (var projectItem in Project.GetProjectItems())
            {

                if (projectItem is IDesignerProjectItem)
                {
                    var designerProjectItem = (IDesignerProjectItem) projectItem;
                    if (designerProjectItem.DesignerType != containedObject.GetType())
                    {
                        continue;
                    }

                    if (designerProjectItem.ContainedObject != containedObject)
                    {
                        continue;
                    }

                    return projectItem;
                }

                if (projectItem.ContainedObject == containedObject)
                {
                    return projectItem;
                }
            }

            return null;
        }
        // Asks the project for designer items of the given type. With no open project it returns a
        // new empty list.
        protected virtual IList<IDesignerProjectItem> GetProjectItems(Type designerType)
        {
            if (Project != null)
            {
                return Project.GetDesignerProjectItems(designerType);
            }
            return new List<IDesignerProjectItem>();
        }
        #endregion Protected methods

        /// <summary>
        /// Removes all temporary files created
        /// </summary>
        private void DeleteTempFiles()
        {
            // Flattens the file lists of every project, deletes only the files that still exist,
            // and then empties the collection. An exception from File.Delete, for example on a
            // locked file, leaves the collection uncleared.
            foreach (var file in this.m_createdFileNamesPerProject.SelectMany(fileList => fileList.Value).Where(File.Exists))
            {
                File.Delete(file);
            }
            this.m_createdFileNamesPerProject.Clear();
        }

        #region Events

        // Every event here is an explicit add/remove pair over a delegate field of this class.
        // Subscribers are stored in that field, and whatever code raises the event must invoke the
        // same field.
        private event EventHandler BuildStarted
        {
            add
            {
                m_BuildStarted += value;
            }
            remove
            {
                m_BuildStarted -= value;
            }
        }

        private event EventHandler BuildCompleted
        {
            add
            {
                m_BuildCompleted += value;
            }
            remove
            {
                m_BuildCompleted -= value;
            }
        }

        private event EventHandler<BuildFailedEventArgs> BuildFailed
        {
            add
            {
                buildFailed += value;
            }
            remove
            {
                buildFailed -= value;
            }
        }

        // The protected virtual events can be overridden by subclasses. BuildStarted,
        // BuildCompleted, BuildFailed and ProjectOpenFailed are private and so stay internal to
        // this class.
        protected virtual event EventHandler<ProjectItemFactoryEventArgs> ProjectItemAdded
        {
            add
            {
                projectItemAdd += value;
            }
            remove
            {
                projectItemAdd -= value;
            }
        }

        protected virtual event EventHandler<ProjectItemFactoryEventArgs> ProjectItemRemoved
        {
            add
            {
                projectItemDelete += value;
            }
            remove
            {
                projectItemDelete -= value;
            }
        }

        protected virtual event EventHandler ProjectCreated
        {
            add
            {
                m_ProjectCreated += value;
            }
            remove
            {
                m_ProjectCreated -= value;
            }
        }

        protected virtual event EventHandler<ActivityFailedEventArgs> ProjectExportFailed
        {
            add
            {
                m_ProjectExportFailed += value;
            }
            remove
            {
                m_ProjectExportFailed -= value;
            }
        }

        protected virtual event EventHandler ProjectLoaded
        {
            add
            {
                m_ProjectLoaded += value;
            }
            remove
            {
                m_ProjectLoaded -= value;
            }
        }

        protected virtual event EventHandler<ProjectEventArgs> ProjectOpening
        {
            add
            {
                m_ProjectOpening += value;
            }
            remove
            {
                m_ProjectOpening -= value;
            }
        }

        protected virtual event EventHandler<ProjectOpenedEventArgs> ProjectOpened
        {
            add
            {
                projectOpened += value;
            }
            remove
            {
                projectOpened -= value;
            }
        }

        protected virtual event EventHandler<ProjectOpenedEventArgs> ProjectOpenedOnCommandLine
        {
            add
            {
                m_ProjectOpenedOnCommandLine += value;
            }
            remove
            {
                m_ProjectOpenedOnCommandLine -= value;
            }
        }

        private event EventHandler<ActivityFailedEventArgs> ProjectOpenFailed
        {
            add
            {
                m_ProjectOpenFailed += value;
            }
            remove
            {
                m_ProjectOpenFailed -= value;
            }
        }

        protected virtual event EventHandler<ProjectEventArgs> ProjectClosed
        {
            add
            {
                m_ProjectClosed += value;
            }
            remove
            {
                m_ProjectClosed -= value;
            }
        }

        protected virtual event EventHandler ProjectClosing
        {
            add
            {
                projectClosing += value;
            }
            remove
            {
                projectClosing -= value;
            }
        }

        protected virtual event EventHandler ProjectStarted
        {
            add
            {
                projectRunStarted += value;
            }
            remove
            {
                projectRunStarted -= value;
            }
        }

        protected virtual event EventHandler ProjectStopped
        {
            add
            {
                projectRunFinished += value;
            }
            remove
            {
                projectRunFinished -= value;
            }
        }

        protected virtual event EventHandler ProjectSavingAs
        {
            add
            {
                m_ProjectSavingAs += value;
            }
            remove
            {
                m_ProjectSavingAs -= value;
            }
        }

        protected virtual event EventHandler ProjectSavedAs
        {
            add
            {
                m_ProjectSavedAs += value;
            }
            remove
            {
                m_ProjectSavedAs -= value;
            }
        }

        protected virtual event EventHandler ProjectSaved
        {
            add
            {
                m_ProjectSaved += value;
            }
            remove
            {
                m_ProjectSaved -= value;
            }
        }

        protected virtual event EventHandler ProjectImported
        {
            add
            {
                m_ProjectImported += value;
            }
            remove
            {
                m_ProjectImported -= value;
            }
        }

        protected virtual event EventHandler RecentProjectsListChanged
        {
            add
            {
                projectRecentsChanged += value;
            }
            remove
            {
                projectRecentsChanged -= value;
            }
        }

        protected virtual event EventHandler TargetInfoSet
        {
            add
            {
                m_TargetInfoSet += value;
            }
            remove
            {
                m_TargetInfoSet -= value;
            }
        }

        #endregion Events

        // Forwards to the protected virtual method, so an override in a subclass also applies to
        // calls made through the interface.
        [DebuggerStepThrough]
        bool IProjectManager.HasOtherDirtyProjectItems(IPeldevioDesignerHost designerHost)
        {
            return HasOtherDirtyProjectItems(designerHost);
        }

        // Reports whether anything other than the given designer's own root component needs
        // saving. Items flagged for deletion count as pending changes on their own. Otherwise any
        // dirty item whose ContainedObject differs from the host's RootComponent makes the result
        // true. Example: if only the host's root component is dirty, the result is false.
        protected virtual bool HasOtherDirtyProjectItems(IPeldevioDesignerHost designerHost)
        {
            if (HasItemsFlaggedForDeletion)
            {
                return true;
            }

            // The lookup goes through the IProjectItemFinder interface implementation rather than
            // calling the protected overload directly.
            IEnumerable<IProjectItem> otherDirtyItems = ((IProjectItemFinder)this).GetProjectItems(
                projectItem => projectItem.IsDirty && projectItem.ContainedObject != designerHost.RootComponent);
            if (otherDirtyItems.Any())
            {
                return true;
            }

            return false;
        }

        // Returns null, not an empty list, when the recent projects list has not been created.
        protected virtual List<string> RecentProjects
        {
            get
            {
                if (recentProjectsList == null)
                {
                    return null;
                }
                return recentProjectsList.FileNames;
            }
        }

        // Starts a new project with both flags false and no settings, and discards the result.
        protected virtual void NewProject()
        {
            NewProject(false, false, null);
        }

        // Same call as NewProject, but with the first flag set, and it returns NewProject's
        // result.
        protected virtual bool NewProjectUI()
        {
            return NewProject(true, false, null);
        }

        // Same call, but with the second flag set and the given settings passed through.
        protected virtual bool ImportProject(IProjectSettings projectSettings)
        {
            return NewProject(false, true, projectSettings);
        }

        #region IProjectManager Members

        // The explicit interface members below forward to the class's own members.
        // DebuggerStepThrough makes the debugger step over these one-line wrappers.
        IProject IProjectManager.Project
        {
            [DebuggerStepThrough]
            get
            {
                return this.Project;
            }
            [DebuggerStepThrough]
            set
            {
                // Setting Project through the interface assigns the class's Project property
                // directly, so any logic in that setter also runs.
                this.Project = value;
            }
        }

        List<string> IProjectManager.RecentProjects
        {
            [DebuggerStepThrough]
            get
            {
                return RecentProjects;
            }
        }

        bool IProjectManager.IsProjectOpen
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectOpen;
            }
        }

        bool IProjectManager.IsProjectDirty
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectDirty;
            }
        }

        bool IProjectManager.IsProjectPublishNeeded
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectPublishNeeded;
            }
        }

        bool IProjectManager.HasProjectBuildError
        {
            [DebuggerStepThrough]
            get
            {
                return HasProjectBuildError;
            }
        }

        ProjectActivities IProjectManager.ProjectActivity
        {
            [DebuggerStepThrough]
            get
            {
                return ProjectActivity;
            }
        }

        // Exposes the UI helper field that CloseProject and DoCleanupAfterProjectClose use for the
        // save question and for resetting the export file name.
        IProjectManagerUI IProjectManager.ProjectManagerUI
        {
            [DebuggerStepThrough]
            get
            {
                return projectManagerUI;
            }
        }

        double IProjectManager.TerminalMemorySize
        {
            [DebuggerStepThrough]
            get
            {
                return TerminalMemorySize;
            }
        }

        bool IProjectManager.IsProjectLoading
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectLoading;
            }
        }

        bool IProjectManager.IsProjectClosing
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectClosing;
            }
        }

        bool IProjectManager.IsProjectRunning
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectRunning;
            }
        }

        bool IProjectManager.IsProjectStarting
        {
            [DebuggerStepThrough]
            get
            {
                return IsProjectStarting;
            }
        }

        string IProjectManager.GenericDriverEngineVersion
        {
            [DebuggerStepThrough]
            get
            {
                return GenericDriverEngineVersion;
            }
        }

        // Uses this.Project without a null check, so a project must be open before this is called.
        [DebuggerStepThrough]
        void IProjectManager.RemoveDesigner(IDesignerProjectItem designerProjectItem)
        {
            this.Project.RemoveChildItem(designerProjectItem);
        }

        // Returns null when no child has that name or when the child is not a designer item.
        [DebuggerStepThrough]
        IDesignerProjectItem IProjectManager.GetDesigner(string name)
        {
            return this.Project.GetChild(name) as IDesignerProjectItem;
        }

        // The four-argument form passes null as the fifth argument of the class's five-parameter
        // AddNewDesigner. The three- and two-argument forms forward to class overloads of the same
        // arity.
        [DebuggerStepThrough]
        IDesignerProjectItem IProjectManager.AddNewDesigner(Type designerType, bool showDesigner, bool addToProject, string designerName)
        {
            return AddNewDesigner(designerType, showDesigner, addToProject, designerName, null);
        }

        [DebuggerStepThrough]
        IDesignerProjectItem IProjectManager.AddNewDesigner(Type designerType, bool showDesigner, bool addToProject)
        {
            return AddNewDesigner(designerType, showDesigner, addToProject);
        }

        [DebuggerStepThrough]
        IDesignerProjectItem IProjectManager.AddNewDesigner(Type designerType, bool showDesigner)
        {
            return AddNewDesigner(designerType, showDesigner);
        }

        // HasOtherDirtyProjectItems also uses this flag, where it counts as pending changes even
        // when no item is dirty.
        bool IProjectManager.HasItemsFlaggedForDeletion
        {
            [DebuggerStepThrough]
            get
            {
                return HasItemsFlaggedForDeletion;
            }
        }

        #endregion IProjectManager Members
    }
}
