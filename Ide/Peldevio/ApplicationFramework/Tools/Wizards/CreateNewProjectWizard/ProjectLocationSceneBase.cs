/*
 * Wizard scene that holds a project name and a parent folder and checks them as an IValidator. The
 * constructor seeds both values from IProjectLocationService. Browsing replaces the folder.
 * Validate checks, in order, the name, the location, whether the target folder is free, and the
 * final project path. It stops at the first failure, leaving IsValid false and ErrorMessage set
 * for the wizard to read through the explicit interface members.
 */
using Core.Api.Service;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class ProjectLocationSceneBase : UserControl, IValidator
    {
        static ProjectLocationSceneBase()
        {
            // No metadata is given, so Location and ProjectName default to null and
            // IsFileSelectionEnabled to false.
            LocationProperty = DependencyProperty.Register(
                "Location",
                typeof(string),
                typeof(ProjectLocationSceneBase)
                );
            ProjectNameProperty= DependencyProperty.Register(
                "ProjectName",
                typeof(string),
                typeof(ProjectLocationSceneBase)
                );
            IsFileSelectionEnabledProperty = DependencyProperty.Register(
               "IsFileSelectionEnabled",
               typeof(bool),
               typeof(ProjectLocationSceneBase)
               );
        }

        public ProjectLocationSceneBase()
        {
            var projectLocationService = ServiceContainerCF.GetServiceSafe<IProjectLocationService>();
            // Without the service, every property keeps its default, and IsValid stays false until
            // Validate runs.
            if (projectLocationService == null)
                return;
            Location = projectLocationService.Location;
            IsValid = true;
            // The proposed name depends on Location, so Location must be assigned first.
            ProjectName = projectLocationService.ProposeProjectName(Location);
        }
        protected virtual bool IsValid { get; set; }
        protected virtual string ErrorMessage { get; set; }


        public string Location
        {
            get => (string)GetValue(LocationProperty);
            set => SetValue(LocationProperty, value);
        }

        public string ProjectName
        {
            get => (string)GetValue(ProjectNameProperty);
            set => SetValue(ProjectNameProperty, value);
        }
        public bool IsFileSelectionEnabled
        {
            get => (bool)GetValue(IsFileSelectionEnabledProperty);
            set => SetValue(IsFileSelectionEnabledProperty, value);
        }

        public IProjectManager ProjectManager
        {
            // Resolved on first read and cached; a value set from outside replaces the lookup.
            get => projectManager ??= ServiceContainerCF.GetService<IProjectManager>();
            set => projectManager = value;
        }

        protected virtual void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            var path = ShowFolderBrowserDialog();
            // A cancelled dialog returns an empty string, which leaves Location unchanged.
            if (string.IsNullOrEmpty(path))
                return;
            Location = path;
        }
        protected virtual string ShowFolderBrowserDialog()
        {
            // The dialog opens at the current Location.
            var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                SelectedPath = Location,
                ShowNewFolderButton = true
            };
            return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK
                ? dialog.SelectedPath
                : string.Empty;
        }

        protected virtual void Validate()
        {
            // Resets state so a previous failure does not linger once the inputs are fixed.
            IsValid = true;
            var message = string.Empty;
            // message is filled by the ref parameter when the name is rejected.
            if (!ProjectManager.IsValidProjectName(ProjectName, ref message))
            {
                ErrorMessage = message;
                IsValid = false;
                return;
            }
            // IsLocationValid writes its own ErrorMessage and IsValid on failure, so a plain
            // return is enough here.
            if (!IsLocationValid)
                return;

            // Example: Location "C:\Work" and ProjectName "Demo" give "C:\Work\Demo". If that
            // folder exists and holds any file or subfolder, the name is rejected; an existing
            // empty folder is allowed.
            var projectDirectory = Path.Combine(Location, ProjectName);
            if (Directory.Exists(projectDirectory)
                && (Directory.GetFiles(projectDirectory).Length != 0
                || Directory.GetDirectories(projectDirectory).Length != 0))
            {
                IsValid = false;
                ErrorMessage = TextsIde.AProjectWithSameNameAlreadyExists;
                return;
            }

            // Continuing the example, "C:\Work\Demo\Demo" is passed to the project manager for its
            // path rules.
            var projectPath = Path.Combine(projectDirectory, ProjectName);
            if (!ProjectManager.IsValidProjectPath(projectPath, ref message))
            {
                ErrorMessage = message;
                IsValid = false;
            }
        }

        /// <summary>
        /// Appends every character from invalidPathChars to the end of value, writing a backslash
        /// as "&gt;&gt;&gt;&gt;". For instance, value "Bad:" with chars 'x' and '\\' gives
        /// "Bad:x&gt;&gt;&gt;&gt;".
        /// </summary>
        string ReplaceInvalidFileChars(string value, char[] invalidPathChars)
        {
            var stringBuilder = new System.Text.StringBuilder(value);
            foreach (var invalidPathChar in invalidPathChars)
            {
                if (invalidPathChar == '\\')
                    stringBuilder.Append(">>>>");
                else
                    stringBuilder.Append(invalidPathChar);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Not a pure check: a failure also sets ErrorMessage and IsValid.
        /// </summary>
        bool IsLocationValid
        {
            get
            {
                if (string.IsNullOrEmpty(Location))
                {
                    ErrorMessage = TextsIde.LocationCanNotBeEmpty;
                    IsValid = false;
                    return false;
                }

                var invalidChars = Path.GetInvalidPathChars();
                // The location is checked against Path.GetInvalidPathChars, and the error text
                // lists those same characters.
                if (Location.Contains(invalidChars))
                {
                    IsValid = false;
                    ErrorMessage = ReplaceInvalidFileChars(TextsIde.LocationCannotContainFollowingCharacters, invalidChars);
                    return false;
                }
                return true;
            }
        }
        #region IValidator implementation
        /// <summary>
        /// Explicit members forward to the protected virtuals, so derived scenes can override the
        /// validation logic while the wizard keeps calling IValidator.
        /// </summary>
        void IValidator.Validate() => Validate();
        bool IValidator.IsValid => IsValid;
        string IValidator.ErrorMessage { get => ErrorMessage; set => ErrorMessage = value; }
        #endregion 
        public static readonly DependencyProperty LocationProperty;
        public static readonly DependencyProperty ProjectNameProperty;
        public static readonly DependencyProperty IsFileSelectionEnabledProperty;
        /// <summary>
        /// Backing field for ProjectManager, filled on first access.
        /// </summary>
        IProjectManager projectManager;
    }
}
