/*
 * Copies the runtime client binaries into a temp folder under a target path and then writes a
 * transfer arguments file there.
 */
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.SecureTransfer;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    using Core.Api.Service;
    using Core.Api.Utilities;
    
    public class VNextTransferClientCliCopier : VNextTransferCopierBase, ITransferClientCliCopier
    {
        /// <summary>
        /// The parameterless constructor resolves the project manager lazily from the service
        /// container.
        /// </summary>
        public VNextTransferClientCliCopier()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public VNextTransferClientCliCopier(ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(projectManager, nameof(projectManager));
            m_ProjectManager = projectManager;
        }

        public void Copy(string targetPath, string sourcePath = null)
        {
            // Everything goes to the temp subfolder of targetPath, so a target of out becomes
            // out\temp.
            string tempDestination = Path.Combine(targetPath, "temp");
            if (sourcePath == null)
            {
                // A null source falls back to the application's startup folder.
                sourcePath = PeldevioApplication.StartupPath;
            }

            Log.InfoFormat("Copying RuntimeClient to {0}", tempDestination);

            directoryHelper.CreateDirectory(tempDestination);

            this.CopyExtraFiles(sourcePath, tempDestination);

            Log.InfoFormat("Copied {0}", "RuntimeClient");

            // The arguments file is written into the same temp folder after the copy, with both
            // flags false.
            CreateTransferArgsFile(tempDestination, false, false);
        }

        private void CopyExtraFiles(string source, string tempDestination)
        {
            var dllDestination = tempDestination;
            
            // Copies the BinaryDirectory folder below source into the temp folder itself rather
            // than into a subfolder.
            fileHelper.CopyDirectory(Path.Combine(source, BinaryDirectory), dllDestination, true);
        }

        private readonly DirectoryHelper directoryHelper = new DirectoryHelper();

        private readonly FileHelper fileHelper = new FileHelper();

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(VNextTransferClientCopier));

    }
}
