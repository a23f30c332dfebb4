using System.IO;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ScreenTemplateBrowseControl
{
    /// <summary>
    /// The screen template folders: the shared one under the application's common documents (as
    /// the sample projects folder is) and the one in the open project's folder.
    /// </summary>
    public class ScreenTemplateHelper
    {
        public string ScreenTemplatesPath
        {
            get { return Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, DirectoryConstants.ScreenTemplatePath); }
        }

        public string ProjectScreenTemplatesFolderPath
        {
            get { return Path.Combine(ServiceContainerCF.GetService<IProjectManager>().Project.FolderPath, DirectoryConstants.ProjectScreenTemplatesFolderPath); }
        }
    }
}
