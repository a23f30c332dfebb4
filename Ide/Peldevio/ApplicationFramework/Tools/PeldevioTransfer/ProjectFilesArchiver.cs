/*
 * Writes the open project to project.zip in a given folder, running the project manager's
 * CompressTo on a thread-pool task so the caller can await it. The project manager is looked up on
 * first use and kept.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System.IO;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.PeldevioTransfer
{
    /// <summary>
    /// Compresses the project files into a project.zip file.
    /// </summary>
    internal class ProjectFilesArchiver
    {
        private IProjectManager m_ProjectManager;

        /// <summary>
        /// The password defaults to an empty string, which is passed unchanged to CompressTo.
        /// </summary>
        public async Task ZipProjectFilesAsync(string outputPath, string password = "")
        {
            string compressedProjectFilePath = Path.Combine(outputPath, "project.zip");

            await Task.Run(() =>
            {
                ProjectManager.CompressTo(compressedProjectFilePath, password);
            });
        }

        private IProjectManager ProjectManager
        {
            get
            {
                if (m_ProjectManager == null)
                {
                    m_ProjectManager = ServiceContainerCF.GetService<IProjectManager>();
                }

                return m_ProjectManager;
            }
        }
    }
}
