using System.IO;
using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Folders of the tools inside a project folder.
    /// </summary>
    internal static class ToolsConstants
    {
        /// <summary>
        /// The report templates: the runtime reads them from its project files folder
        /// (DirectoryConstants.ReportTemplatesFolderPath), which holds the project as loaded.
        /// </summary>
        public static readonly string TemplateFolderName = Path.Combine(DirectoryConstants.ReportsFolderName, "Templates");

        /// <summary>
        /// The report templates are the Excel files, so they share the template folder.
        /// </summary>
        public static readonly string ExcelTemplateFolderName = TemplateFolderName;
    }
}
