using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The members of <see cref="Project"/> that its other parts call and no file holds.
    /// </summary>
    public partial class Project
    {
        private const string ApplicationIconFileName = "App.ico";

        // The dependencies a new project is given; no code reads them.
        private readonly List<Dotnet> projectDependencies = new List<Dotnet>();

        /// <summary>
        /// A new project sets it to 90; no code reads it.
        /// </summary>
        internal int ExpirationWarningDays { get; set; }

        /// <summary>
        /// A new project sets it to an empty string; no code reads it.
        /// </summary>
        internal string AssemblyVersion { get; set; }

        /// <summary>
        /// The folder the referenced assemblies are copied to, the one a
        /// <see cref="ReferencedAssemblyInfo"/> finds its file in.
        /// </summary>
        private string ReferencedAssembliesDirectory => Path.Combine(FolderPath, Constants.TerminalAssemblyFolderName);

        /// <summary>
        /// The name of the mutex that marks the project as open in an IDE instance: the project's
        /// identity, so a second instance opening the same project finds it.
        /// </summary>
        private string ProjectMutexName => GetType().FullName + "." + Guid.ToString("N");

        /// <summary>
        /// A new project is made in the current version.
        /// </summary>
        internal void InitNewProject()
        {
            this.compilerVersion = Build;
        }

        /// <summary>
        /// The steps after a project file is read: the extension settings whose assemblies are
        /// not loaded are kept wrapped, those that can be are resolved, and the project is marked
        /// open in this instance.
        /// </summary>
        private void PostLoadProject(string filePath)
        {
            LoadUnsupportedExtensionSettings(filePath);
            ResolveUnsupportedExtensionSettings();
            AcquireProjectMutex();
        }

        /// <summary>
        /// Frees what the open project holds: the mutex that marks it open.
        /// </summary>
        private void CleanUp()
        {
            ReleaseProjectMutex();
        }

        /// <summary>
        /// The project declares no deprecated properties, so none has a value to carry over to
        /// the current ones before loading or saving.
        /// </summary>
        [Obsolete("Carries values of deprecated project properties over; the project has none.")]
        private void LoadDeprecatedProjectProperties()
        {
        }

        /// <summary>
        /// No project property is configured from outside the project file, so a loaded project
        /// keeps the values it was read with.
        /// </summary>
        private void SetConfigurablePropertyValues()
        {
        }

        /// <summary>
        /// A new project's folder gets the folder its referenced assemblies are copied to.
        /// </summary>
        private Task CreateInitialSolutionContentAsync()
        {
            CreateReferencedAssembliesDirectory();
            return Task.CompletedTask;
        }

        private void AddProjectDependency(Dotnet dependency)
        {
            if (!projectDependencies.Contains(dependency))
            {
                projectDependencies.Add(dependency);
            }
        }

        private void CreateReferencedAssembliesDirectory()
        {
            if (!DirectoryHelper.Exists(ReferencedAssembliesDirectory))
            {
                DirectoryHelper.CreateDirectory(ReferencedAssembliesDirectory);
            }
        }

        /// <summary>
        /// A referenced assembly is copied into the referenced assemblies folder when it is
        /// referenced (<see cref="AddReferencedAssembly"/>), so none is left to copy before a save.
        /// </summary>
        private void CopyDeployAssemblyFiles()
        {
        }

        /// <summary>
        /// The application icon kept in the project folder, or an empty string when the project
        /// has none.
        /// </summary>
        private string GetApplicationIconProjectPath()
        {
            string path = Path.Combine(FolderPath, ApplicationIconFileName);
            return File.Exists(path) ? path : string.Empty;
        }

        /// <summary>
        /// Tells the listeners that the multi-language text IDs were switched, each time the
        /// setting is assigned.
        /// </summary>
        private void AddTextCategory()
        {
            this.multiLanguageTextIDsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called before a loaded project takes a new name. The project keeps no alias of its own
        /// name (aliases belong to screens and are renamed through their cross references), so
        /// there is nothing to replace.
        /// </summary>
        private void ReplaceAliasIfRenamed()
        {
        }

        private bool doShowErrorUnsupportedSystemSettings;

        /// <summary>
        /// Gets or sets whether the build reports the unsupported system settings; stored under
        /// this name, which the system-settings conversion sets.
        /// </summary>
        public bool DoShowErrorUnsupportedSystemSettings
        {
            get => this.doShowErrorUnsupportedSystemSettings;
            set
            {
                if (this.doShowErrorUnsupportedSystemSettings == value)
                {
                    return;
                }

                this.doShowErrorUnsupportedSystemSettings = value;
                this.FireItemChanged();
            }
        }
    }
}
