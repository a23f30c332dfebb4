/*
 * Builds an application package for the current project and, separately, archives the project
 * itself. CreatePackageAsync first creates a manifest from the project's guid, the package name,
 * the given guid and the system requirements. It then publishes the build into the output folder,
 * checks the path lengths there, and packs the output and input folders with that manifest.
 * IncludeSourceCodeAndCompressFile writes the project into a configuration archive under a target
 * folder, with a password only when the project remembers one.
 */
using Core.Api.RuntimeRequirement;
using EncryptionLibrary;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
	internal class ApplicationPackageService : IApplicationPackageService
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ApplicationPackageService));

		private readonly Core.Api.Utilities.ILazy<IBuildService> buildService;

		private readonly ApplicationManifestCreator applicationManifestCreator;

		private readonly Core.Api.Utilities.ILazy<ILongFilePathsValidator> longFilePathsValidator;

		private readonly Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy;

		/// <summary>
		/// The public constructor builds its own ApplicationManifestCreator from the runtime
		/// requirement, project requirement, feature security and serial port services, so callers
		/// supply services rather than a ready-made creator.
		/// </summary>
		public ApplicationPackageService(
			Core.Api.Utilities.ILazy<IBuildService> buildService,
			Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy,
			Core.Api.Utilities.ILazy<Core.Api.RuntimeRequirement.IRuntimeRequirementsService> runtimeRequirementsService,
			Core.Api.Utilities.ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService,
			Core.Api.Utilities.ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureSecurityServiceIde,
			Core.Api.Utilities.ILazy<ISerialPortReservationService> serialPortReservationService,
			Core.Api.Utilities.ILazy<ILongFilePathsValidator> longFilePathsValidator)
			: this(buildService,
				   projectManagerLazy,
				   new ApplicationManifestCreator(runtimeRequirementsService, projectRuntimeRequirementsService, featureSecurityServiceIde, serialPortReservationService),
				   longFilePathsValidator)
		{
		}

		private ApplicationPackageService(
			Core.Api.Utilities.ILazy<IBuildService> buildService,
			Core.Api.Utilities.ILazy<IProjectManager> projectManagerLazy,
			ApplicationManifestCreator applicationManifestCreator,
			Core.Api.Utilities.ILazy<ILongFilePathsValidator> longFilePathsValidator)
		{
			Assert.IsNotNull(buildService);
			Assert.IsNotNull(buildService);
			Assert.IsNotNull(applicationManifestCreator);

			this.buildService = buildService;
			this.projectManagerLazy = projectManagerLazy;
			this.applicationManifestCreator = applicationManifestCreator;
			this.longFilePathsValidator = longFilePathsValidator;
		}

		/// <summary>
		/// The steps run in order and stop at the first failure. Publishing must succeed before the
		/// path check, because the check inspects the published output. The result is null on
		/// success; otherwise it is a message, with packager errors joined one per line.
		/// </summary>
		public async Task<string> CreatePackageAsync(string inputRootFolder, string outputRootFolder, string packageName, string guid, ISystemRequirements systemRequirements, CompressionLevel compressionLevel)
		{
			var manifest = this.applicationManifestCreator.Create(projectManagerLazy.Value.Project.Guid, packageName, guid, systemRequirements);
			if (!await this.buildService.Value.PublishAsync(outputRootFolder))
				return TextsIde.FailedPublishProject;

			if (!this.longFilePathsValidator.Value.IsValid(outputRootFolder, out var message))
				return message;

			// The package file name is derived from packageName, and the cast on null picks the
			// overload that takes a string array.
			var result = await Packager.CreatePackageAsync(outputRootFolder, inputRootFolder, manifest, ApplicationConstants.Binaries.GetUserlandPackageFile(packageName), (string[])null, compressionLevel);

			return result.Success
				? null
				: string.Join(Environment.NewLine, result.Errors);
		}

		public void IncludeSourceCodeAndCompressFile(string targetZipPath)
		{
			// The password stays null unless the project has a remembered zip password, and that
			// null is passed to CompressTo.
			string password = null;
			var outputZipPath = Path.Combine(targetZipPath, ApplicationConstants.ConfigurationArchiveName);
			// When IncludeSourceCode is false, nothing is logged and CompressTo is not called.
			if (projectManagerLazy.Value.Project.IncludeSourceCode)
			{
				log.InfoFormat(TextsIde.TransferProject + "Generating Protected file ..... ");
				if (projectManagerLazy.Value.Project.IsRememberZipPasswordEnable)
				{
					// The remembered password is rebuilt from the stored PasswordForZip value
					// together with EncryptionIvConstants.Password.
					password = Obfuscator.Deobfuscate(projectManagerLazy.Value.Project.PasswordForZip, EncryptionIvConstants.Password);
					log.InfoFormat(TextsIde.TransferProject + "Generating Protected file .....Completed ");
				}
				projectManagerLazy.Value.CompressTo(outputZipPath, password);
			}
		}
	}
}
