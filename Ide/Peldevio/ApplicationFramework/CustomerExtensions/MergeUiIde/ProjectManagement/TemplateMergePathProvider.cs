using System;
using System.IO;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary> Provides various file paths for the template merge workflow </summary>
    public sealed class TemplateMergePathProvider
    {
        private const string TemplateProjectFolderName = "Template Projects";
        private const string MergeOperationFolderName = "MOP";
        private const string ExtractedTemplateProjectFolderName = "ETP";
        private const string MergeOutputFolderName = "OUT";
        private static readonly ILog ms_Log = LogManager.GetLogger(typeof(TemplateMergePathProvider));
        private static readonly string ms_TemplateProjectsFolderPath;
        private static readonly string ms_MergeOperationFolderPath;
        private static readonly string ms_ExtractedTemplateProjectFolderPath;
        private static readonly string ms_MergeOutputFolderPath;
        private readonly IDirectoryService m_DirectoryService;

        /// <summary>
        /// Runs once per process and fixes all folder paths from the brand service, so
        /// IBrandService must be registered before this type is first touched. For example, with
        /// CommonApplicationData C:\ProgramData, the paths become
        /// C:\ProgramData\&lt;Company&gt;-&lt;ProductFamily&gt;\Template Projects, ...\MOP,
        /// ...\MOP\ETP and ...\MOP\OUT.
        /// </summary>
        static TemplateMergePathProvider()
        {
            // I18N-OFF
            string templateMergeFolder = string.Format (@"{0}\{1}",
                Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData), BrandName);
            // I18N-ON
            ms_TemplateProjectsFolderPath = Path.Combine (templateMergeFolder, TemplateProjectFolderName);
            // ETP and OUT sit inside MOP, so deleting the merge operation folder removes both of
            // them too.
            ms_MergeOperationFolderPath = Path.Combine (templateMergeFolder, MergeOperationFolderName);
            ms_ExtractedTemplateProjectFolderPath = Path.Combine (ms_MergeOperationFolderPath, ExtractedTemplateProjectFolderName);
            ms_MergeOutputFolderPath = Path.Combine (ms_MergeOperationFolderPath, MergeOutputFolderName);
        }

        /// <summary>
        /// Uses the real file system; the other constructor lets the directory access be replaced.
        /// </summary>
        public TemplateMergePathProvider() : this (new DirectoryService())
        {
        }

        public TemplateMergePathProvider (IDirectoryService directoryService)
        {
            Assert.IsNotNull (directoryService, @"Given directory service may not be null."); // I18N-OFF
            m_DirectoryService = directoryService;
        }

        /// <summary> Root folder where the projects located being available for template merge. </summary>
        public string TemplateProjectsFolderPath { get { return EnsureDirectoryExists (ms_TemplateProjectsFolderPath); } }

        /// <summary> Folder where the content of a template project is supposed to be extracted to. </summary>
        public string ExtractedTemplateProjectFolderPath { get { return EnsureDirectoryExists (ms_ExtractedTemplateProjectFolderPath); } }

        /// <summary> The working folder for a merge operation. This stores the selected template project, the used project merge configuration and any additional intermediate files created during merge. </summary>
        public string MergeOperationFolderPath { get { return EnsureDirectoryExists (ms_MergeOperationFolderPath); } }

        /// <summary> The folder to where the merge result is written to. This is located in the <see cref="MergeOperationFolderPath"/>. </summary>
        public string GetMergeOutputFolderPath (string projectFilePath)
        {
            // Only the file name without its extension is used, so "C:\a\Plant.peldevio" and
            // "D:\b\Plant.peldevio" share the output folder OUT\Plant.
            string projectName = Path.GetFileNameWithoutExtension (projectFilePath);
            return EnsureDirectoryExists (Path.Combine (ms_MergeOutputFolderPath, projectName));
        }

        private static string BrandName
        {
            get
            {
                IBrandService brandService = ServiceContainerCF.GetService<IBrandService>();
                // I18N-OFF
                return string.Format ("{0}-{1}", brandService.CompanyName, brandService.ProductFamilyName);
                // I18N-ON
            }
        }

        /// <summary> File extension for template project files. </summary>
        public static string TemplateProjectExtension { get { return ".smax"; } } // I18N-OFF

        /// <summary> Deletes the merge operation folder. </summary>
        public bool DeleteMergeOperationFolder()
        {
            // A folder that is already missing counts as successfully deleted.
            if (!m_DirectoryService.DirectoryExists (ms_MergeOperationFolderPath))
                return true;

            // Only access denial is turned into a false result; any other deletion error
            // propagates to the caller.
            try
            {
                m_DirectoryService.DeleteDirectory (ms_MergeOperationFolderPath, true);
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                ms_Log.Info ("Access to the merge operation folder was denied. May happen occassionally.", ex); // I18N-OFF
                return false;
            }
        }

        /// <summary>
        /// Every path property goes through here, so reading a path creates its folder as a side
        /// effect and then returns the unchanged path.
        /// </summary>
        private string EnsureDirectoryExists (string folderPath)
        {
            if (m_DirectoryService.DirectoryExists (folderPath))
                return folderPath;

            try
            {
                m_DirectoryService.CreateDirectory (folderPath);
                return folderPath;
            }
            catch (Exception ex)
            {
                // The failure is rethrown as a plain Exception carrying the localized message with
                // the folder path.
                throw new Exception (string.Format (MergeUiTextsIde.TemplateMergePathProvider_CreateDirectoryFailed, folderPath), ex.InnerException);
            }
        }
    }
}
