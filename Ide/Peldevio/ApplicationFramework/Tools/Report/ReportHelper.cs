using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    using System.IO;

    /// <summary>
    /// Helper methods for the designer view
    /// </summary>
    internal sealed class ReportHelper
    {
        /// <summary>
        /// Gets the absolute path to the report template folder of the project
        /// </summary>
        public string ProjectFolderPath
        {
            get
            {
                //get the project folder path from the current project
                return Path.Combine(ServiceContainerCF.GetService<IProjectManager>().Project.FolderPath, ToolsConstants.TemplateFolderName);
            }
        }

        /// <summary>
        /// gets the folder containing the excel files
        /// </summary>
        public string ExcelFolderAbsolutePath
        {
            get
            {
                return System.IO.Path.Combine(ServiceContainerCF.GetService<IProjectManager>().Project.FolderPath, ToolsConstants.ExcelTemplateFolderName);
            }
        }

        /// <summary>
        /// Creates the directory on disk if it does not already exist.
        /// </summary>
        public void CreateDirectoryIfMissing()
        {
            // Both this check and the creation use the template folder, not the Excel folder.
            if (Directory.Exists(this.ProjectFolderPath))
            {
                return;
            }

            Directory.CreateDirectory(this.ProjectFolderPath);
        }
    }
}
