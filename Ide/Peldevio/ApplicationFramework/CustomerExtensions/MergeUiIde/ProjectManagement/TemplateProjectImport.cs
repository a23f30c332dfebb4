using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary> Import behavior for custom template projects. </summary>
    /// <remarks>
    /// <para> Can handle importing new template zip files from a file dialog. </para>
    /// <para> The import logic is split into tasks, to allow for better testing. </para>
    /// </remarks>
    public sealed class TemplateProjectImport
    {
        /// <summary> Exception thrown for pure information. Semi-expected with user interaction. </summary>
        private class ImportException : Exception
        {
            private readonly bool isFatal;

            /// <summary> Creates a new instance. </summary>
            public ImportException (string message, Exception innerException = null, bool fatal = false)
                : base (message, innerException)
            {
                isFatal = fatal;
            }

            /// <summary> If <c>true</c>, stop the process. </summary>
            public bool IsFatal { get { return isFatal; } }
        }

        private readonly IMessageBoxServiceIde m_MessageBoxService;
        private readonly FileHelper m_FileHelper;
        private readonly ITemplateProjectInformationProvider m_TemplateProjectInfoProvider;
        private readonly TemplateMergePathProvider m_TemplateMergePath;

        public TemplateProjectImport (
            IMessageBoxServiceIde messageBoxService, 
            ITemplateProjectInformationProvider templateProjectInfoProvider, 
            FileHelper fileHelper, 
            TemplateMergePathProvider templateMergePath)
        {
            m_MessageBoxService = messageBoxService;
            m_FileHelper = fileHelper;
            m_TemplateProjectInfoProvider = templateProjectInfoProvider;
            m_TemplateMergePath = templateMergePath;
        }

        /// <summary> Creates a new instance. </summary>
        public TemplateProjectImport()
            : this (
                Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>(), // I18N-OFF
                new TemplateProjectInformationProvider(), 
                new FileHelper(),
                new TemplateMergePathProvider())
        {
        }

        /// <summary> Imports the chosen template projects into the customer folder. </summary>
        public void ImportTemplateProjects (IEnumerable<string> filesToImport, bool autoReplaceFiles = false)
        {
            // This is read once per batch and then updated after each copy, so a later file in the
            // same batch with the same GUID is treated as a replacement of the one just imported.
            Dictionary<Guid, ITemplateProjectInformation> existingProjects = GetExistingTemplateProjects();

            int successes = 0;
            int totalFilesCount = 0;
            var status = new StringBuilder();
            // A skipped file lets the loop continue. A fatal outcome stops it, and the files after
            // it are neither attempted nor counted.
            foreach (string fileToImport in filesToImport)
            {
                totalFilesCount++;

                ImportOutcome outcome = ImportProject (fileToImport, s => status.AppendLine (string.Format ("\t{0}", s)), existingProjects, autoReplaceFiles);
                if (outcome == ImportOutcome.Imported)
                    successes++;
                else if (outcome == ImportOutcome.Failed)
                    break;
            }

            // Show result
            string resultMessage = string.Format (MergeUiTextsIde.TemplateProjectImport_Success, successes);
            PeldevioMessageBoxIcon icon;
            // An empty input gives 0 == 0 and so reports success with the information icon.
            if (successes == totalFilesCount)
                icon = PeldevioMessageBoxIcon.Information; // Success
            else
            {
                // Add error info.
                var builder = new StringBuilder();
                // The failure count covers skipped files plus the file that aborted the batch. It
                // does not include files that were never attempted.
                builder.AppendLine (string.Format (MergeUiTextsIde.TemplateProjectImport_Failures, totalFilesCount - successes));
                builder.AppendLine (status.ToString());
                builder.Append (resultMessage);
                resultMessage = builder.ToString();

                icon = PeldevioMessageBoxIcon.Warning; // Attention
            }

            m_MessageBoxService.Show (resultMessage, MergeUiTextsIde.TemplateProjectImport_ImportResult, PeldevioMessageBoxButtons.OK, icon, PeldevioDialogResult.OK);
        }

        private Dictionary<Guid, ITemplateProjectInformation> GetExistingTemplateProjects()
        {
            IEnumerable<ITemplateProjectInformation> existingProjectsAccess = m_TemplateProjectInfoProvider.GetTemplateProjects (false);
            var existingProjects = new Dictionary<Guid, ITemplateProjectInformation>();
            foreach (ITemplateProjectInformation existingProject in existingProjectsAccess)
            {
                // Invalid existing projects are left out, so they never trigger a replace prompt
                // or get deleted. If two entries share a GUID, the last one wins.
                if (!existingProject.IsValidProject)
                    continue;

                existingProjects[existingProject.ProjectGuid] = existingProject;
            }
            return existingProjects;
        }

        /// <summary>
        /// Imports the project in the given zip file.
        /// The import result is written to the given status callback.
        /// </summary>
        private ImportOutcome ImportProject (string projectZipFilePath, Action<string> statusCallback, Dictionary<Guid, ITemplateProjectInformation> existingProjects, bool autoReplaceFiles)
        {
            ITemplateProjectInformation projectInformation;
            try
            {
                // Validation comes first, so nothing is deleted for a bad file. The old project is
                // deleted before copying, so its file no longer blocks the target name.
                projectInformation = GetProjectInformation (projectZipFilePath);
                DeleteExistingProject (projectInformation.ProjectGuid, projectInformation.ProjectName, projectZipFilePath, existingProjects, autoReplaceFiles);
                CopyZipFileToTargetFolder (projectZipFilePath, projectInformation.ProjectGuid, existingProjects, projectInformation.ProjectName, autoReplaceFiles);
            }
            catch (ImportException ex)
            {
                statusCallback (ex.Message);
                // Only ImportException is caught here. Any other exception leaves the whole batch
                // without a result message.
                return ex.IsFatal ? ImportOutcome.Failed : ImportOutcome.Skipped;
            }
            return ImportOutcome.Imported;
        }

        /// <summary>
        /// Gets the information of the project to import.
        /// 
        /// Will throw if the project version or original project guid is not as expected.
        /// </summary>
        private ITemplateProjectInformation GetProjectInformation (string projectZipFilePath)
        {
            ITemplateProjectInformation projectInformation = m_TemplateProjectInfoProvider.GetTemplateProjectInformation (projectZipFilePath, true);
            if (projectInformation == null)
            {
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_InvalidFile, projectZipFilePath));
            }

            if (!projectInformation.HasProjectVersion || !projectInformation.IsValidProjectVersion)
            {
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_InvalidTemplateVersion, projectZipFilePath));
            }

            if (!projectInformation.IsValidProject)
            {
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_InvalidSourceProject, projectZipFilePath));
            }

            // A template project may not itself be based on another template.
            if (projectInformation.TemplateProjectGuid != Guid.Empty)
            {
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_ProjectMayNotHaveTemplate, projectZipFilePath));
            }

            return projectInformation;
        }

        /// <summary> Attempts to copy the zip file to the target folder. May throw <see cref="ImportException"/> if something goes wrong. </summary>
        private void CopyZipFileToTargetFolder (string projectZipFilePath, Guid projectGuid, Dictionary<Guid, ITemplateProjectInformation> existingProjects, string projectName, bool autoReplaceFiles)
        {
            try
            {
                var fileInfo = new FileInfo (projectZipFilePath);
                // The source file name is tried first. If that is taken, the GUID is prefixed, for
                // example "<guid>_Line.zip". If both names exist, the user must agree to
                // overwrite.
                string templateFileName = Path.Combine (m_TemplateMergePath.TemplateProjectsFolderPath, fileInfo.Name);

                // If something with the given file name exists in the target folder, try to find a unique name
                if (m_FileHelper.Exists (templateFileName))
                {
                    templateFileName = Path.Combine (m_TemplateMergePath.TemplateProjectsFolderPath,
                        projectGuid + @"_" + fileInfo.Name);
                }

                // If something that matches the pattern exists, ask before overwriting.
                if (m_FileHelper.Exists (templateFileName))
                    TryReplaceFile (projectName, projectZipFilePath, templateFileName, autoReplaceFiles);

                m_FileHelper.Copy (projectZipFilePath, templateFileName);

                // Update existing projects to avoid attempting to copy the source once again.
                existingProjects[projectGuid] = GetProjectInformation (templateFileName);
            }
            catch (Exception ex)
            {
                // Every failure in this method, including an exception thrown from the replace
                // dialog, is reported as a non-fatal copy failure for this file.
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_FailCopy, projectZipFilePath), ex);
            }
        }

        /// <summary> Deletes the old template project to support re-import of updated project versions </summary>
        private void DeleteExistingProject (Guid projectGuid, string projectName, string newProjectFilePath, Dictionary<Guid, ITemplateProjectInformation> existingProjects, bool autoReplaceFiles)
        {
            // Projects are matched by GUID, not by name or file name.
            bool projectAlreadyExisted = existingProjects.ContainsKey (projectGuid);
            if (!projectAlreadyExisted)
                return;

            // The dialog throws on refusal, so the old file is only deleted after the user agrees
            // or auto-replace is on.
            ShowReplaceProjectQueryDialog (projectName, newProjectFilePath, existingProjects[projectGuid], autoReplaceFiles);

            try
            {
                // Only IOException is mapped to a skipped file; other deletion errors escape
                // ImportProject.
                m_FileHelper.DeleteWithException (existingProjects[projectGuid].ZipFileName);
            }
            catch (IOException ex)
            {
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_DeleteOldProjectFailed, projectName), ex);
            }
        }

        /// <summary> Shows the replace project dialog as response to a project with the same GUID previously existing. </summary>
        private void ShowReplaceProjectQueryDialog (string projectName, string newProjectFilePath, ITemplateProjectInformation existingProject, bool autoReplaceFiles)
        {
            string message = string.Format (
                MergeUiTextsIde.TemplateProjectImport_QueryReplaceProject, 
                existingProject.ProjectName, 
                Path.GetFileName (existingProject.ZipFileName),
                projectName,
                newProjectFilePath);
            ShowReplaceDialog (projectName, newProjectFilePath, message, autoReplaceFiles);
        }
   
        /// <summary> Shows the replace project dialog as response to a file existing in "our" folder. </summary>
        private void TryReplaceFile (string projectName, string newFilePath, string existingFilePath, bool autoReplaceFiles)
        {
            string message = string.Format (
                MergeUiTextsIde.TemplateProjectImport_QueryReplaceFile,
                existingFilePath,
                projectName,
                newFilePath);
            ShowReplaceDialog (projectName, newFilePath, message, autoReplaceFiles);
        }

        /// <summary> Shows replace dialogs when files are already existing. </summary>
        private void ShowReplaceDialog (string existingProjectFilePath, string newProjectFilePath, string message, bool autoReplaceFiles)
        {
            // With autoReplaceFiles the dialog is never shown and the answer is always Yes.
            PeldevioDialogResult result = autoReplaceFiles 
                ? PeldevioDialogResult.Yes 
                : m_MessageBoxService.Show (message, MergeUiTextsIde.TemplateProjectImport_ImportResult, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
            
            // No skips only the current file, and the batch continues with the next one.
            if (result == PeldevioDialogResult.No)
                throw new ImportException (string.Format (MergeUiTextsIde.TemplateProjectImport_DeclineReplace, existingProjectFilePath, newProjectFilePath));

            // Cancel is the only answer that raises a fatal exception, which ends the whole batch.
            if (result == PeldevioDialogResult.Cancel)
                throw new ImportException (MergeUiTextsIde.TemplateProjectImport_ImportCanceled, null, true);
        }

        /// <summary> The result of attempting to import a file </summary>
        private enum ImportOutcome
        {
            /// <summary> The project import succeeded </summary>
            Imported,
            /// <summary> Something went wrong with the import; the remaining files are still imported. </summary>
            Skipped,
            /// <summary> The process was aborted, e.g. by choosing cancel in one of the replace dialogs. </summary>
            Failed,
        }
    }
}
