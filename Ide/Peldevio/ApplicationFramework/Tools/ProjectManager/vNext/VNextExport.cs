/*
 * Exports a project into a folder and reports the outcome as a message string. If the target
 * folder or the userland package file in targetPath already exists, the user must confirm before
 * the folder is deleted. Next, source code is included and compressed, and then a package is
 * created under a progress task. Only after packaging succeeds do two transfer-client copiers copy
 * into targetPath. A null result means success, an empty string means the user cancelled, and any
 * other text describes the failure.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SecureTransfer;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    #region using

    #endregion

    public class VNextExport : IProjectExporter
    {
        /// <summary>
        /// Passes lazy wrappers from the service container to the main constructor. Each service is
        /// then reached through Value at the point where it is used.
        /// </summary>
        public VNextExport()
            : this(ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                ServiceContainerCF.GetServiceLazy<ITransferClientCopier>(),
                ServiceContainerCF.GetServiceLazy<ITransferClientCliCopier>(),
                ServiceContainerCF.GetServiceLazy<IApplicationPackageService>())
        {
        }

        public VNextExport(
            Core.Api.Utilities.ILazy<IInformationProgressService> informationProgressService,
            Core.Api.Utilities.ILazy<IMessageBoxServiceIde> messageBoxServiceIde,
            Core.Api.Utilities.ILazy<ITransferClientCopier> vNextTransferClientCopier,
            Core.Api.Utilities.ILazy<ITransferClientCliCopier> vNextTransferClientCliCopier,
            Core.Api.Utilities.ILazy<IApplicationPackageService> applicationPackageService)
        {
            // These asserts check the lazy wrappers themselves, not the services the wrappers
            // yield.
            Assert.IsNotNull(informationProgressService, Code.ErrorMissingParameter);
            _informationProgressService = informationProgressService;
            Assert.IsNotNull(messageBoxServiceIde, Code.ErrorMissingParameter);
            _messageBoxService = messageBoxServiceIde;
            Assert.IsNotNull(vNextTransferClientCliCopier, Code.ErrorMissingParameter);
            _vNextTransferClientCliCopier = vNextTransferClientCliCopier;
            Assert.IsNotNull(vNextTransferClientCopier, Code.ErrorMissingParameter);
            _vNextTransferClientCopier = vNextTransferClientCopier;
            Assert.IsNotNull(applicationPackageService, Code.ErrorMissingParameter);
            _applicationPackageService = applicationPackageService;
        }

        public async Task<string> ExportProjectAsync(
            string targetPath,
            string toFolder,
            string applicationName,
            string executableName,
            ISystemRequirements systemRequirements)
        {
            var message = string.Empty;

            // Either condition triggers the prompt, but only toFolder is deleted afterwards; the
            // package file check looks in targetPath.
            if (Directory.Exists(toFolder) ||
                File.Exists(Path.Combine(targetPath, ApplicationConstants.Binaries.GetUserlandPackageFile(applicationName))))
            {
                var confirm = ConfirmDeleteTargetFolder(toFolder);
                if (!confirm)
                {
                    // Cancelling returns an empty string, which differs from the null that a
                    // successful export returns.
                    return message;
                }
            
                _Log.InfoFormat(StringResources.BeginDeletingExportTargetFolder, toFolder);
                _directoryHelper.DeleteIfExists(toFolder);
            }

            // This step runs outside the progress task, before packaging begins.
            _applicationPackageService.Value.IncludeSourceCodeAndCompressFile(toFolder);

            using (_informationProgressService.Value.BeginTask(string.Format(TextsIde.ExportingProjectToFolder, toFolder)))
            {
                // The await sits inside the using block, so the progress task stays open until
                // packaging and copying have finished.
                message = await InnerExportProjectAsync(targetPath, toFolder, applicationName, executableName, systemRequirements);
            }
            
            return message;
        }

        private async Task<string> InnerExportProjectAsync(string targetPath, string toFolder, string applicationName, string executableName, ISystemRequirements systemRequirements)
        {
            _Log.InfoFormat("Creating package {0}", ApplicationConstants.Binaries.GetUserlandPackageFile(applicationName));

            // CreatePackageAsync returns null on success and error text on failure.
            var message = await _applicationPackageService.Value.
                CreatePackageAsync(targetPath, toFolder, applicationName, executableName, systemRequirements, CompressionLevel.Optimal);
            
            if (message != null)
            {
                _Log.Error($"{TextsIde.ExportingProjectFailed}:{message}");
            }
            else
            {
                try
                {
                    // If the first copy throws DirectoryNotFoundException, the second copy never
                    // runs.
                    _vNextTransferClientCopier.Value.Copy(targetPath, null);
                    _vNextTransferClientCliCopier.Value.Copy(targetPath, null);
                }
                catch (DirectoryNotFoundException)
                {
                    // This exception can happen when trying to copy too many log files when the target folder is high in the folder hierarchy.
                    return TextsIde.TargetDirectoryTooDeep;
                }
            }

            // After a successful copy this value is still null, which signals success to the
            // caller.
            return message;
        }

        /// <summary>
        /// Despite its name, this parameter receives toFolder from ExportProjectAsync and is shown
        /// in the prompt text.
        /// </summary>
        private bool ConfirmDeleteTargetFolder(string targetPath)
        {
            // Target directory already exists, so prompt the user
            var result = _messageBoxService.Value.Show(
                string.Format(TextsIde.ProjectAlreadyExistsReplaceIt, targetPath),
                TextsIde.ConfirmReplace,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button2,
                DialogResult.OK);

            // Only OK confirms the replacement. Cancel or any other result aborts the export and
            // leaves the folder in place.
            return result == DialogResult.OK;
        }

        private readonly Core.Api.Utilities.ILazy<IInformationProgressService> _informationProgressService;
        private readonly Core.Api.Utilities.ILazy<IMessageBoxServiceIde> _messageBoxService;
        private readonly Core.Api.Utilities.ILazy<ITransferClientCopier> _vNextTransferClientCopier;
        private readonly Core.Api.Utilities.ILazy<ITransferClientCliCopier> _vNextTransferClientCliCopier;
        private readonly Core.Api.Utilities.ILazy<IApplicationPackageService> _applicationPackageService;
        /// <summary>
        /// This helper is created directly rather than taken from the service container.
        /// </summary>
        private readonly DirectoryHelper _directoryHelper = new DirectoryHelper();

        private static readonly ILog _Log = LogManager.GetLogger(typeof(VNextExport));
    }
}
