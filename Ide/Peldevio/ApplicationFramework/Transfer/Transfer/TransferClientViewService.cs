using System.Diagnostics;
using System.IO;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using static Peldevio.ApplicationFramework.Common.Constants.ApplicationPathConstants;

namespace Peldevio.ApplicationFramework.Transfer.Transfer
{
    /// <summary>
    /// Shows the transfer views by starting the separate transfer client program that ships in the
    /// application's transfer client folder (the folder TransferClientCopier copies beside a
    /// project). The client takes the open project's file as its command line; it reads no switch
    /// that picks a view, so every view starts it the same way and the user picks the job in it.
    /// </summary>
    public sealed class TransferClientViewService : ITransferClientViewService
    {
        private readonly ILazy<IProjectManager> projectManager;

        public TransferClientViewService()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public TransferClientViewService(ILazy<IProjectManager> projectManager)
        {
            this.projectManager = projectManager;
        }

        public void ShowDowloadToTarget()
        {
            StartTransferClient();
        }

        public void ShowDatabaseBackup()
        {
            StartTransferClient();
        }

        /// <summary>
        /// True when the transfer client was started.
        /// </summary>
        public bool ShowUploadFromTarget()
        {
            return StartTransferClient();
        }

        public void ShowFetchFiles()
        {
            StartTransferClient();
        }

        private bool StartTransferClient()
        {
            IProject project = projectManager.Value.Project;
            return StartTransferClient(project == null ? null : project.FilePath);
        }

        /// <summary>
        /// With no project open (an upload from the welcome screen) the client starts without one.
        /// </summary>
        private static bool StartTransferClient(string projectFilePath)
        {
            string transferClientFolder = Path.Combine(PeldevioApplication.StartupPath, TransferClientDirectoryName);
            var startInfo = new ProcessStartInfo(Path.Combine(transferClientFolder, TransferClientExecutableFileName))
            {
                Arguments = projectFilePath == null ? string.Empty : "\"" + projectFilePath + "\"",
                WorkingDirectory = transferClientFolder,
                UseShellExecute = false,
            };

            return Process.Start(startInfo) != null;
        }
    }
}
