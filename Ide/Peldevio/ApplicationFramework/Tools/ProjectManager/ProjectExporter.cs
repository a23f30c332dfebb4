/*
 * Exports an application project. If output already exists at the destination, it first asks the
 * user to confirm replacement and deletes the old folder; it then adds the source code into that
 * folder and, while a progress task is shown, builds a package and copies the transfer client
 * files to the target path. All services are held as lazy references, so none is resolved until
 * its first use. The result is a string: empty when the user declines, the package service's error
 * text or null on success, or a too-deep-path message when copying cannot find a directory.
 */
using Assertion = Core.Utilities.Assertion;
using System;
using System.ComponentModel.Design;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Controls;
using Peldevio.ApplicationFramework.Tools.Transfer;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Project export functionality.
    /// </summary>
    public class ProjectExporter : IProjectExporter
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(ProjectExporter));

        /// <summary>
        /// Each service is resolved only when its Value is first read, so building the exporter
        /// does not create any of them.
        /// </summary>
        private readonly ILazy<IInformationProgressService> informationProgressService;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxServiceIde;
        private readonly ILazy<ITransferClientCopier> transferClientCopier;
        private readonly ILazy<ITransferClientCliCopier> transferClientCliCopier;
        private readonly ILazy<IApplicationPackageService> applicationPackageService;

        /// <summary>
        /// Constructor for the IProjectExporter class implementing the export functionality.
        /// </summary>
        public ProjectExporter() : this(
            ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
            ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
            ServiceContainerCF.GetServiceLazy<ITransferClientCopier>(),
            ServiceContainerCF.GetServiceLazy<ITransferClientCliCopier>(),
            ServiceContainerCF.GetServiceLazy<IApplicationPackageService>())
        {
        }

        /// <summary>
        /// Constructor for the IProjectExporter class implementing the export functionality.
        /// </summary>
        /// <param name="informationProgressService"></param>
        /// <param name="messageBoxServiceIde"></param>
        /// <param name="TransferClientCopier"></param>
        /// <param name="TransferClientCliCopier"></param>
        /// <param name="applicationPackageService"></param>
        public ProjectExporter(
            ILazy<IInformationProgressService> informationProgressService,
            ILazy<IMessageBoxServiceIde> messageBoxServiceIde,
            ILazy<ITransferClientCopier> TransferClientCopier,
            ILazy<ITransferClientCliCopier> TransferClientCliCopier,
            ILazy<IApplicationPackageService> applicationPackageService)
        {
            // All five lazy references must be non-null; the parameterless constructor supplies
            // them from the service container.
            Assertion.Assert.IsNotNull(informationProgressService, nameof(informationProgressService));
            Assertion.Assert.IsNotNull(TransferClientCopier, nameof(TransferClientCopier));
            Assertion.Assert.IsNotNull(TransferClientCliCopier, nameof(TransferClientCliCopier));
            Assertion.Assert.IsNotNull(applicationPackageService, nameof(applicationPackageService));
            Assertion.Assert.IsNotNull(messageBoxServiceIde, nameof(messageBoxServiceIde));

            this.informationProgressService = informationProgressService;
            this.transferClientCopier = TransferClientCopier;
            this.transferClientCliCopier = TransferClientCliCopier;
            this.applicationPackageService = applicationPackageService;
            this.messageBoxServiceIde = messageBoxServiceIde;
        }

        /// <summary>
        /// Used only to remove the previous export folder after the user agrees to replace it.
        /// </summary>
        private readonly DirectoryHelper directoryHelper = new DirectoryHelper();

        /// <summary>
        /// Exports the application project including the source code to the given target path.
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="toFolder"></param>
        /// <param name="applicationName"></param>
        /// <param name="executableName"></param>
        /// <param name="systemRequirements"></param>
        /// <returns></returns>
        public async Task<string> ExportProjectAsync(string targetPath, string toFolder, string applicationName, string executableName, ISystemRequirements systemRequirements)
        {
            string error = string.Empty;
            // This execution directory under targetPath is only checked for existence here; if it
            // is present, the replace question is asked.
            string result = Path.Combine(targetPath, ApplicationConstants.Binaries.ExecutionDirectoryName);

            // Any one of three existing items triggers the question: the destination folder, the
            // execution directory, or the package file whose name is built from applicationName.
            if (Directory.Exists(toFolder) || Directory.Exists(result) || File.Exists(Path.Combine(targetPath, ApplicationConstants.Binaries.GetUserlandPackageFile(applicationName))))
            {
                if (!ShowReplaceQuestion(targetPath))
                {
                    // Declining returns the empty string without touching any file or starting the
                    // progress task.
                    return error;
                }

                logger.InfoFormat(TextsIde.ExportingProjectToFolderReplacingFiles, toFolder);
                // Only toFolder is deleted; the execution directory and package file under
                // targetPath are not removed here.
                directoryHelper.DeleteIfExists(toFolder);
            }

            // The source code is added before the progress task starts, so this step runs without
            // the progress display.
            applicationPackageService.Value.IncludeSourceCodeAndCompressFile(toFolder);

            // The progress task is disposed when the using block exits, whether the awaited
            // packing and copying completes or throws.
            using (informationProgressService.Value.BeginTask(string.Format(TextsIde.ExportingProjectToFolder, toFolder), true, null, true))
            {
                error = await PackAndCopyAsync(targetPath, toFolder, applicationName, executableName, systemRequirements);
                return error;
            }
        }

        /// <summary>
        /// Packs the project and copies it to the destination.
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="toFolder"></param>
        /// <param name="applicationName"></param>
        /// <param name="executableName"></param>
        /// <param name="systemRequirements"></param>
        /// <returns></returns>
        private async Task<string> PackAndCopyAsync(string targetPath, string toFolder, string applicationName, string executableName, ISystemRequirements systemRequirements)
        {
            logger.InfoFormat(TextsIde.ExportingProjectToFolder, ApplicationConstants.Binaries.GetUserlandPackageFile(applicationName));

            // A null result means the package was created; only then are the transfer client files
            // copied.
            string error = await applicationPackageService.Value.CreatePackageAsync(targetPath, toFolder, applicationName, executableName, systemRequirements, CompressionLevel.Optimal);

            if (error == null)
            {
                try
                {
                    // Both copiers get targetPath in turn, so if the first throws
                    // DirectoryNotFoundException, the second copy never runs.
                    transferClientCopier.Value.Copy(targetPath, null);
                    transferClientCliCopier.Value.Copy(targetPath, null);
                }
                catch (DirectoryNotFoundException)
                {
                    // Only a missing directory is turned into this message; any other exception
                    // from the copiers propagates to the caller.
                    return TextsIde.TargetDirectoryTooDeep;
                }
            }
            else
            {
                // inform the user about the error
                logger.Error("Exporting project failed." + TextsIde.ExportingProjectFailed + ExportWebSiteResult.ExportWebSiteAndNotCopyResult + error);
            }

            // On failure, the service's error text is logged above and returned unchanged; on
            // success, this is null.
            return error;
        }

        /// <summary>
        /// Asks the user whether an existing project at the given path should be replaced.
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True if the user confirmed the replacement.</returns>
        private bool ShowReplaceQuestion(string path)
        {
            // Only an explicit Yes counts as confirmation; any other dialog result returns false.
            if (messageBoxServiceIde.Value.Show(
                    string.Format(TextsIde.ProjectAlreadyExistsReplaceIt, path),
                    TextsIde.ConfirmReplace,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question,
                    PeldevioMessageBoxDefaultButton.Button1,
                    PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
            {
                return true;
            }

            return false;
        }
    }
}
