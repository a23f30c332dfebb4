/*
 * Tracks the folder where new projects are created and proposes unused project names inside it.
 * Saved settings are loaded through the file settings service from the service container the first
 * time the location is read or written, with a fresh settings object used when nothing was loaded.
 * An empty location is replaced by a brand-specific folder under My Documents. Setting the
 * location writes the settings back through the same service.
 */
using System;
using System.IO;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class ProjectLocationService : IProjectLocationService
    {
#region

        private GlobalProjectSettings globalProjectSettings = null;

        /// <summary>
        /// Cleared only after the first load, so later reads reuse the in-memory settings and never
        /// reload them from persistence.
        /// </summary>
        private bool firstTime = true;

        public ProjectLocationService()
        {
            
        }

        private void EnsureGlobalProjectSettings()
        {
            if (!firstTime)
                return;

            LoadLocation();
            // The load leaves the field null when no file settings service is available or it
            // returns null; creating an object here lets the getter and setter always assign to
            // it.
            if (globalProjectSettings == null)
                globalProjectSettings = new GlobalProjectSettings();

            firstTime = false;
        }

        /// <summary>
        /// Returns the current project location
        /// </summary>
        protected virtual string Location
        {
            get
            {
                EnsureGlobalProjectSettings();
                if (string.IsNullOrEmpty(globalProjectSettings.Location))
                {
                    // Choose default location
                    string myDocumentFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    var brandService = ServiceContainerCF.GetService<IBrandServiceIde>();
                    // The default is stored only in memory; it reaches persistence only if the
                    // setter runs later.
                    globalProjectSettings.Location = Path.Combine(myDocumentFolderPath, brandService.DefaultProjectFolderName);
                }

                return globalProjectSettings.Location;
            }
            set
            {
                // Like the getter, this loads the saved settings first, so a later get keeps
                // this value.
                EnsureGlobalProjectSettings();
                globalProjectSettings.Location = value;
                SaveLocation();
            }
        }

        /// <summary>
        /// Gets the file settings service
        /// </summary>
        protected virtual IFileSettingsService FileSettingsService
        {
            get
            {
                return ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            }
        }

        /// <summary>
        /// Saves the location to persistence
        /// </summary>
        private void SaveLocation()
        {
            IFileSettingsService fileSettingsService = FileSettingsService;

            // Without a settings service the new location lasts only for this instance.
            if (fileSettingsService != null)
            {
                fileSettingsService.SaveUserSettings(globalProjectSettings);
            }
        }

        /// <summary>
        /// Updates the location from persistence
        /// </summary>
        private void LoadLocation()
        {
            IFileSettingsService fileSettingsService = FileSettingsService;

            if (fileSettingsService != null)
            {
                globalProjectSettings = fileSettingsService.LoadUserSettings<GlobalProjectSettings>();
            }
        }

#endregion

        #region IProjectLocationService Members

        /// <summary>
        /// Returns the next available project name
        /// </summary>
        protected virtual string ProposeProjectName(string location)
        {
            // Tries Project1, Project2 and so on, returning the first name with no existing folder
            // under the location. For example, if Project1 and Project2 exist, Project3 is
            // returned. A file with that name does not block it.
            for (int i = 1; ; i++)
            {
                string projectName = "Project" + i;   
                if (!Directory.Exists(Path.Combine(location, projectName)))
                {
                    return projectName;
                }
            }
        }

        /// <summary>
        /// Returns the current project location
        /// </summary>
        string IProjectLocationService.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        /// <summary>
        /// The explicit interface members only forward to the protected virtual ones.
        /// </summary>
        string IProjectLocationService.ProposeProjectName(string location)
        {
            return ProposeProjectName(location);
        }

#endregion
    }
}
