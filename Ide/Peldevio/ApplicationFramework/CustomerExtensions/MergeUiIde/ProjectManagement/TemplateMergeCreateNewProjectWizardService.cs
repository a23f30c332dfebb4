using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ViewModels;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    ///     The TemplateMergeCreateNewProjectWizardService class is a deriving of the CreateNewProjectWizardService class. The
    ///     difference being it has an implementation of selecting a Template Project in the behaviour of the WPF Window.
    /// </summary>
    public class TemplateMergeCreateNewProjectWizardService : CreateNewProjectWizardService
    {
        #region Fields

        /// <summary>
        /// Full path of the newly created project, captured before it is closed so that it can be
        /// reopened.
        /// </summary>
        private string reloadProjectFileName;
        private readonly IProjectManager projectManager;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
        /// <summary>
        /// True only while the new project is being reopened in ProjectManagerOnProjectClosed.
        /// </summary>
        private bool isCreatingNewProject;
        private TemplateProjectSelectionScene templateProjectSelectionScene;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to initialize the feature.
        /// </summary>
        public TemplateMergeCreateNewProjectWizardService()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Constructor to initialize the feature.
        /// </summary>
        public TemplateMergeCreateNewProjectWizardService(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            this.featureSecurityServiceIde = featureSecurityServiceIde;
            projectManager = ServiceContainerCF.GetService<IProjectManager>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if this service is used to create a new project or import
        /// a new project.
        /// </summary>
        public override bool IsCreatingNewProject
        {
            get { return isCreatingNewProject; }
        }

        private TemplateProjectSelectionScene TemplateProjectSelectionScene
        {
            get
            {
                // Created once, so the startup scene and its view model always come from the same
                // instance.
                if (templateProjectSelectionScene == null)
                {
                    templateProjectSelectionScene = new TemplateProjectSelectionScene { DataContext = new InstalledTemplateProjectsViewModel() };
                }

                return templateProjectSelectionScene;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets the implemented Create Wizard targets.
        /// </summary>
        /// <param name="includeHeadless"> Used to indicate if the Headless target should be included. </param>
        /// <returns> The available targets. </returns>
        public override IList<ITargetItem> GetTargets(bool includeHeadless)
        {
            IList<ITargetItem> targets;

            var templateProjectItem = new TemplateProjectItem();
            // Without the import feature, the template project is the only target. With it, the
            // template project comes first, ahead of the base targets.
            if (featureSecurityServiceIde.Value.IsActivated<InformationDesignerImportAllowedFeature>())
            {
                targets = base.GetTargets(includeHeadless);
                targets.Insert(0, templateProjectItem);
            }
            else
            {
                targets = new List<ITargetItem> { templateProjectItem };
            }

            return targets;
        }

        /// <summary>
        /// <para> Imports the template projects when importing with a target other than a terminal. </para>
        /// <para> Otherwise the project is created; for a new project it is reloaded once it has been opened. </para>
        /// </summary>
        /// <param name="isImport">   Indication if this parameter is for an import. </param>
        /// <param name="targetItem"> The current target of the project. </param>
        /// <param name="sourceFiles"> List of source files to be included in the new project. </param>
        /// <param name="createProjectFunc"> Action used to create the project. </param>
        public void UpdateProjectSettings(
            bool isImport,
            ITargetItem targetItem,
            IEnumerable<string> sourceFiles,
            Action createProjectFunc)
        {
            // Importing with any target other than a terminal only installs template projects. No
            // project is created and createProjectFunc is not called.
            if (isImport && !(targetItem is TerminalItem))
            {
                var templateProjectImport = new TemplateProjectImport();
                templateProjectImport.ImportTemplateProjects(sourceFiles, false);
                return;
            }
            
            // Only a newly created project is reopened and tagged, so imports never subscribe.
            if (isImport == false)
            {
                projectManager.ProjectOpened += ProjectManagerOnProjectOpened;
            }

            // Must run after subscribing, so that the ProjectOpened event raised for the new
            // project is caught.
            createProjectFunc();
        }

        /// <summary>
        /// The host's wizard hands over only the creation callback (it has no import location
        /// files), so it runs as a creation.
        /// </summary>
        public override void UpdateProjectSettings(Action createProjectFunc)
        {
            UpdateProjectSettings(false, null, new string[0], createProjectFunc);
        }

        /// <summary>
        /// Returns the first step in the external generator. This method is only used when not importing a project.
        /// </summary>
        /// <returns> An UIElement for the creation wizard to use to let the user select a template. </returns>
        public override object GetCreateProjectStartupScene()
        {
            return TemplateProjectSelectionScene;
        }

        /// <summary>
        /// Returns the ViewModel for the start up scene. This method is only used when not importing a project.
        /// </summary>
        /// <param name="view"> The start up scene generated by GetCreateProjectStartupScene. </param>
        /// <returns> The ViewModel bound to the view through bindings. </returns>
        public override ICreateProjectStartupViewModel GetCreateProjectStartupViewModelFromView(object view)
        {
            // Yields null when the scene's DataContext is not an
            // InstalledTemplateProjectsViewModel.
            return TemplateProjectSelectionScene.DataContext as InstalledTemplateProjectsViewModel;
        }

        private void StoreTemplateMetadataToProjectFile()
        {
            var installedTemplateProjectsViewModel =
                templateProjectSelectionScene.DataContext as InstalledTemplateProjectsViewModel;

            // Requires a selected template project in the startup scene's view model.
            projectManager.Project.TemplateProjectGuid = installedTemplateProjectsViewModel.SelectedTemplateProject.ProjectGuid;
        }


        private void ProjectManagerOnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            // Unsubscribes first, so the handler runs once per create even when the origin is not
            // New.
            projectManager.ProjectOpened -= ProjectManagerOnProjectOpened;
            if (e.ProjectOrigin != ProjectOriginEnum.New)
                return;

            // Read before CloseProject, because the path is needed for reopening after the close.
            reloadProjectFileName = Path.Combine(
                projectManager.Project.FolderPath,
                projectManager.Project.Filename);

            projectManager.SaveProject();
            projectManager.CloseProject(false);

            // The reopen happens in ProjectManagerOnProjectClosed, which also unsubscribes itself.
            projectManager.ProjectClosed += ProjectManagerOnProjectClosed;

            StoreTemplateMetadataToProjectFile();
        }

        private void ProjectManagerOnProjectClosed(object sender, EventArgs eventArgs)
        {
            projectManager.ProjectClosed -= ProjectManagerOnProjectClosed;
            // Lets listeners that handle this open see IsCreatingNewProject as true.
            isCreatingNewProject = true;

            try
            {
                projectManager.OpenProject(reloadProjectFileName);
            }
            finally
            {
                // Reset in finally, so a failed open does not leave the flag set.
                isCreatingNewProject = false;
            }
        }
        #endregion
    }
}
