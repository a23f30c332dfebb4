/*
 * Builds an application package from the currently loaded project and can also add the project's
 * source code to the publish folder as a zip. CreatePackageAsync resolves a manifest version,
 * builds a manifest, publishes the build output, checks the published file paths, and then hands
 * everything to Packager. It returns null on success and a message on failure. Every dependency is
 * behind ILazy, so each service is only resolved when a method first touches its Value.
 */
using Assertion = Core.Utilities.Assertion;
using Userland.Packaging.Metadata;
using Userland.Packaging.Metadata.v1;
using Userland.Packaging.Metadata.v2;
using Core.Api.RuntimeRequirement;
using Peldevio.ApplicationFramework.Common.Constants;
using EncryptionLibrary;
using Peldevio.ApplicationFramework.Common.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

using Core.Api.Utilities;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Implements IApplicationPackageService over the build service, the project manager, manifest
    /// creation and a long-path check.
    /// </summary>
    internal class ApplicationPackageService : IApplicationPackageService
    {
        /// <summary>
        /// Each ILazy field is resolved on first Value access, not in the constructor.
        /// </summary>
        readonly ILazy<IBuildService> _lazyBuildService;
        readonly ApplicationManifestCreator _applicationManifestCreator;
        readonly IApplicationManifestVersionResolver _applicationManifestVersionResolver;
        readonly ILazy<ILongFilePathsValidator> _lazyLongFilePathValidator;
        readonly ILazy<IProjectManager> _lazyProjectManager;
        private static readonly ILog _log = LogManager.GetLogger(typeof(ApplicationPackageService));

        /// <summary>
        /// Builds the manifest creator and version resolver from the runtime-requirement,
        /// feature-security, serial-port and OPC client lazies, then chains to the private
        /// constructor.
        /// </summary>
        public ApplicationPackageService(
            ILazy<IBuildService> lazyBuildService,
            ILazy<IProjectManager> lazyProjectManager,
            ILazy<IRuntimeRequirementsService> lazyRuntimeRequirementsService,
            ILazy<IProjectRuntimeRequirementsService> lazyProjectRuntimeRequirementsService,
            ILazy<IFeatureSecurityServiceIde> lazyFeatureSecurityServiceIde,
            ILazy<IOpcClientServiceIde> lazyOpcClientServiceIde,
            ILazy<ISerialPortReservationService> lazySerialPortReservationService,
            ILazy<ILongFilePathsValidator> lazyLongFilePathValidator
        ) :
            this(
                lazyBuildService,
                lazyProjectManager,
                new ApplicationManifestCreator(lazyRuntimeRequirementsService, lazyProjectRuntimeRequirementsService, lazyFeatureSecurityServiceIde, lazySerialPortReservationService),
                new ApplicationManifestVersionResolver(lazyOpcClientServiceIde),
                lazyLongFilePathValidator
            )
        {

        }

        /// <summary>
        /// Throws through Assertion when the build service, project manager, manifest creator or
        /// version resolver is null.
        /// </summary>
        private ApplicationPackageService(
            ILazy<IBuildService> lazyBuildService,
            ILazy<IProjectManager> lazyProjectManager,
            ApplicationManifestCreator applicationManifestCreator,
            IApplicationManifestVersionResolver applicationManifestVersionResolver,
            ILazy<ILongFilePathsValidator> lazyLongFilePathValidator
        )
        {
            Assertion.Assert.IsNotNull(lazyBuildService, nameof(lazyBuildService));
            Assertion.Assert.IsNotNull(lazyProjectManager, nameof(lazyProjectManager));
            Assertion.Assert.IsNotNull(applicationManifestCreator, nameof(applicationManifestCreator));
            Assertion.Assert.IsNotNull(applicationManifestVersionResolver, nameof(applicationManifestVersionResolver));
            _lazyProjectManager = lazyProjectManager;
            _applicationManifestCreator = applicationManifestCreator;
            _lazyLongFilePathValidator = lazyLongFilePathValidator;
            _applicationManifestVersionResolver = applicationManifestVersionResolver;
            _lazyBuildService = lazyBuildService;
        }

        /// <summary>
        /// Returns null when every step succeeds; otherwise returns the first failure's text and
        /// skips the remaining steps.
        /// </summary>
        public async Task<String> CreatePackageAsync(string projectPath, string publishFolderPath, string packageName, string resultsDirectory, ISystemRequirements systemRequirements, CompressionLevel compressionLevel)
        {
            // The manifest is built before publishing and reads the loaded project's Guid, so a
            // project must be open when this is called.
            var applicationManifestVersion = _applicationManifestVersionResolver.Resolve();
            var manifest = _applicationManifestCreator.Create(applicationManifestVersion, _lazyProjectManager.Value.Project.Guid, packageName, resultsDirectory, systemRequirements);

            // When publishing reports false, a fixed message is returned and nothing is validated
            // or packaged.
            var publishResult = await _lazyBuildService.Value.PublishAsync(publishFolderPath);
            if (!publishResult)
            {
                return TextsIde.FailedPublishProject;
            }

            // The path check runs on the publish folder after publishing, so it sees the files
            // that will be packaged.
            if (!_lazyLongFilePathValidator.Value.Validate(publishFolderPath, out string errorMessage))
            {
                return errorMessage;
            }

            // Packages the published folder into the file named from packageName using the
            // manifest built above.
            var result = await CreatePackageAsync(publishFolderPath, projectPath, manifest, packageName, compressionLevel);
            if (!result.Success)
            {
                // Packager errors become one line each, so two errors give a two-line message.
                return string.Join(Environment.NewLine, result.Errors);
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the manifest's runtime type because Packager has separate overloads for
        /// ManifestV1 and ManifestV2.
        /// </summary>
        private static Task<IResult> CreatePackageAsync(string publishFolder, string projectPath, ManifestBase manifest, string packageName, CompressionLevel compressionLevel)
        {
            if (manifest is ManifestV1 v1Manifest)
            {
                return Packager.CreatePackageAsync(publishFolder, projectPath, v1Manifest, ApplicationConstants.Binaries.GetUserlandPackageFile(packageName), null, compressionLevel);
            }

            if (manifest is ManifestV2 v2Manifest)
            {
                return Packager.CreatePackageAsync(publishFolder, projectPath, v2Manifest, ApplicationConstants.Binaries.GetUserlandPackageFile(packageName), null, compressionLevel);
            }

            // A manifest of any other type stops packaging with an exception instead of returning
            // an error message.
            throw new ArgumentOutOfRangeException("manifestParameter", manifest, null);
        }

        /// <summary>
        /// Does nothing unless the loaded project has IncludeSourceCode set.
        /// </summary>
        public void IncludeSourceCodeAndCompressFile(string publishFolderPath)
        {
            string passwordForZip = null;
            // The source archive is written inside the publish folder under a fixed file name.
            string zipFilePath = Path.Combine(publishFolderPath, ApplicationConstants.Resources.SOURCE_CODE_FILE);
            if (!_lazyProjectManager.Value.Project.IncludeSourceCode)
            {
                return;
            }

            _log.InfoFormat("{0}...", TextsIde.TransferProject);

            // Without a remembered password, passwordForZip stays null when it is passed to
            // CompressTo.
            if (_lazyProjectManager.Value.Project.IsRememberZipPasswordEnable)
            {
                // Recovers the stored project password in plain form using the password IV
                // constant.
                passwordForZip = Obfuscator.Deobfuscate(_lazyProjectManager.Value.Project.PasswordForZip, EncryptionIvConstants.Password);

                _log.InfoFormat("{0}...", TextsIde.TransferProject);
            }

            // The project manager writes the archive itself, passing the password when one was
            // recovered.
            _lazyProjectManager.Value.CompressTo(zipFilePath, passwordForZip);
        }
    }
}
