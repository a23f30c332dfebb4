using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    // Retrieves information about Template Projects in the expected location.
    public class TemplateProjectInformationProvider : ITemplateProjectInformationProvider
    {
        #region ITemplateProjectInformationProvider members

        /// <inheritdoc />
        public event EventHandler<TemplateProjectEventArgs> NewTemplateProjectData;

        /// <inheritdoc />
        public ITemplateProjectInformation GetTemplateProjectInformation(String zipFileName, Boolean fullInformation)
        {
            // A bad path or an unreadable archive gives null here instead of throwing. Any other
            // exception type still reaches the caller.
            try
            {
                return new TemplateProjectInformation(zipFileName, fullInformation);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ITemplateProjectInformation> GetTemplateProjects(Boolean fullInformation)
        {
            var projectFiles = GetTemplateProjectFiles();
            IList<ITemplateProjectInformation> projects = new List<ITemplateProjectInformation>();
            for (var fileIndex = 0; fileIndex < projectFiles.Length; ++fileIndex)
            {
                var projectFile = projectFiles[fileIndex];
                // Nothing is caught here, so one unreadable archive makes the whole call throw. A
                // caller that needs one file at a time should use GetTemplateProjectInformation.
                projects.Add(new TemplateProjectInformation(projectFile.FullName, fullInformation));
            }

            return projects.AsEnumerable();
        }

        /// <inheritdoc />
        public void PopulateTemplateProjects()
        {
            var projectFiles = GetTemplateProjectFiles();
            for (var fileIndex = 0; fileIndex < projectFiles.Length; ++fileIndex)
            {
                // This builds light information only (fullInformation false). Each handler gets
                // one event per file, in turn, before the next file is read.
                var project = new TemplateProjectInformation(projectFiles[fileIndex].FullName, false);
                OnNewTemplateProjectData(this, new TemplateProjectEventArgs(project));
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// Constructs a new Template Project information provider for the specified directory.
        /// </summary>
        /// <param name="templateMergePath">a provider of the located of the directory in which Template
        ///     Projects reside</param>
        public TemplateProjectInformationProvider(TemplateMergePathProvider templateMergePath)
        {
            // DirectoryInfo does not check that the folder exists. A missing folder only shows up
            // later, when GetFiles throws.
            m_OurDirectory = new DirectoryInfo(templateMergePath.TemplateProjectsFolderPath);
        }

        /// <summary>
        /// Constructs a new Template Project information provider for the standard directory.
        /// </summary>
        public TemplateProjectInformationProvider() : this(new TemplateMergePathProvider())
        {
        }

        #endregion

        #region private members

        private readonly DirectoryInfo m_OurDirectory;

        // helper method to retrieve the list of file objects with the expected extension
        private FileInfo[] GetTemplateProjectFiles()
        {
            // The pattern is "*" followed by the template extension. Only files directly in the
            // folder are listed, not its subfolders.
            return m_OurDirectory.GetFiles($@"*{TemplateMergePathProvider.TemplateProjectExtension}");
        }

        private void OnNewTemplateProjectData(Object sender, TemplateProjectEventArgs eventArgs)
        {
            // The delegate is copied to a local first, so a handler unsubscribing between the null
            // check and Invoke cannot cause a null call.
            var invokable = NewTemplateProjectData;
            invokable?.Invoke(sender, eventArgs);
        }

        #endregion
    }
}
