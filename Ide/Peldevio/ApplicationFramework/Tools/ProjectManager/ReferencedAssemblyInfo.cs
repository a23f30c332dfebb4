using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class ReferencedAssemblyInfo : IReferencedAssemblyInfo
    {
        private string filename;
        public ReferencedAssemblyInfo()
        {
        }

        public ReferencedAssemblyInfo(string filename) 
        {
            this.filename = filename;
        }

        public string FilePath => GetFilePath(FileName);

        private IProjectManager ProjectManager => ServiceContainerCF.GetServiceSafe<IProjectManager>();

        private string GetFilePath(string filename)
        {
            return ProjectManager.Project == null ? filename : Path.Combine(Path.Combine(ProjectManager.Project.FolderPath, Constants.TerminalAssemblyFolderName), filename);
        }

        public string FileName 
        {
            get => filename;
            set => filename = value;
        }
        string IReferencedAssemblyInfo.Filename 
        { 
            get => FileName;
            set => FileName = value;
        }

        string IReferencedAssemblyInfo.FilePath => FilePath;
    }
}
