/*
 * Builds the right-click menu for a project node, and the menu is itself the list of its commands.
 * Init adds nothing unless the item is an IProject. For a project it adds one "add" entry for each
 * designer type that is addable and not hidden, sorted by command text. It then adds a separator,
 * the new, open, close, save and save-as entries, and an import entry only when the import feature
 * is activated. Each action gets the project manager from the service container on first use and
 * hands the work to it.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;

#endregion

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
    public class ProjectContextualMenu : List<IMenuCommand>, IDesignerContextualMenu
    {
        /// <summary>
        /// Not readonly because the ProjectManager property fills it on first access.
        /// </summary>
        private IProjectManager projectManager;
        private readonly LocalizationHelper localization;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;

        /// <summary>
        /// Takes the feature security service from the service container; the other constructor
        /// lets a caller pass one in.
        /// </summary>
        public ProjectContextualMenu()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public ProjectContextualMenu(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            featureSecurityService = featureSecurityServiceIde;
            localization = new LocalizationHelper();
        }
        
        /// <summary>
        /// Resolved once and cached; if GetService yields null, the lookup runs again on the next
        /// access.
        /// </summary>
        private IProjectManager ProjectManager => projectManager ?? (projectManager = ServiceContainerCF.GetService<IProjectManager>());

        public void Init(IProjectItem projectItem)
        {
            // Built before the type check, but for a non-project item its commands are never
            // added, so the list stays as it was.
            var menu = new MenuCommandBuilder(projectItem);

            var project = projectItem as IProject;
            if (project == null)
                return;

            foreach (var verb in GetDesignersVerbs(project))
            {
                menu.CreateMenuItem(verb.DesignerCommand, verb.Command);
            }

            menu.CreateSeparator();

            menu.CreateMenuItem(TextsIde.ProjectManager_NewProject, NewProjectCommand);
            menu.CreateMenuItem(TextsIde.ProjectManager_OpenProject, OpenProjectCommand);
            menu.CreateMenuItem(TextsIde.ProjectManager_CloseProject, CloseProjectCommand);
            menu.CreateMenuItem(TextsIde.ProjectManager_SaveProject, SaveProjectCommand);
            menu.CreateMenuItem(TextsIde.ProjectManager_SaveProjectAs, SaveProjectAsCommand);

            // The lazy service is resolved here, so the licence check runs on each Init.
            bool isImportDesigensLicensed = featureSecurityService.Value.IsActivated<ImportDesignersFeature>();

            if (isImportDesigensLicensed)
            {
                menu.CreateSeparator();
                menu.CreateMenuItem(TextsIde.ProjectManager_Import, ImportCommand);
            }

            // Appends to the list without clearing it, so a second Init adds a second set of
            // entries.
            AddRange(menu.Commands);
        }

        private MenuCommandDesignerVerb[] GetDesignersVerbs(IProject project)
        {
            var result = new List<MenuCommandDesignerVerb>();
            var typeListService = ServiceContainerCF.GetService<ITypeListService>();

            // Skips designer types marked AlwaysHidden and those the type list service reports as
            // not addable.
            foreach (var designerInfo in project.GetDesignerTypeInfoList().Where(a => a.Metadata.AlwaysHidden == false && typeListService.IsDesignerTypeAddable(a.Type)))
            {
                var type = designerInfo.Type;
                var groupName = DesignerProjectItem.GetGroupNameFromType(type);

                var verbName = string.Format(TextsIde.AddTypeForVerbText, DesignerMetadata.GetFunctionDisplayNameFromType(type));
                result.Add(new MenuCommandDesignerVerb(type.AssemblyQualifiedName, groupName, verbName));
            }

            // Sorting by command text keeps the menu order independent of the order
            // GetDesignerTypeInfoList returns.
            return result.OrderBy(a => a.DesignerCommand).ToArray();
        }
        /// <summary>
        /// Resolves the type from CommandName with Type.GetType. Show is called only when
        /// AddNewDesigner returns an item.
        /// </summary>
        internal void HandleMenuCommand(MenuCommandDesignerVerb verb)
        {
            var newProjectItem = ProjectManager.AddNewDesigner(Type.GetType(verb.CommandName), true);
            newProjectItem?.Show();
        }

        /// <summary>
        /// Each get creates a new DelegateCommand, and null is passed as its second argument.
        /// </summary>
        public ICommand ImportCommand => new DelegateCommand(Import, null);

        public ICommand SaveProjectAsCommand => new DelegateCommand(SaveProjectAs, null);

        public ICommand SaveProjectCommand => new DelegateCommand(SaveProject, null);

        public ICommand CloseProjectCommand => new DelegateCommand(CloseProject, null);

        public ICommand OpenProjectCommand => new DelegateCommand(OpenProject, null);

        public ICommand NewProjectCommand => new DelegateCommand(NewProject, null);

        private void ShowWelcomeScreen()
        {
            ServiceContainerCF.GetService<IWelcomeScreenService>().ShowWelcomeScreen();
        }

        /// <summary>
        /// The explicit interface member forwards to the public Init, so both paths build the same
        /// menu.
        /// </summary>
        void IDesignerContextualMenu.Init(IProjectItem projectItem)
        {
            Init(projectItem);
        }

        private void Import()
        {
            ProjectManager.ImportFile();
        }

        private void SaveProjectAs()
        {
            ProjectManager.SaveProjectAs(null);
        }

        private void SaveProject()
        {
            ProjectManager.SaveProject();
        }

        private void CloseProject()
        {
            ProjectManager.CloseProject(true);
        }

        /// <summary>
        /// Shows the welcome screen only when opening fails and no project is open, so a failed
        /// open leaves a current project on screen.
        /// </summary>
        private void OpenProject()
        {
            if (ProjectManager.OpenProject())
                return;
            if (ProjectManager.IsProjectOpen)
                return;
            ServiceContainerCF.GetServiceSafe<IWelcomeScreenService>().ShowWelcomeScreen();
        }

        private void NewProject()
        {
            // NewProjectUI runs through InvokeSynchronized, and a false result falls back to the
            // welcome screen.
            PeldevioApplication.InvokeSynchronized(() =>
            {
                if (ProjectManager.NewProjectUI())
                    return;
                ShowWelcomeScreen();
            });
        }
    }
}
