/*
 * Builds and publishes a .NET module by passing its file path to a lazily resolved dotnet runner
 * service. BuildAsync runs the build, then asks the intellisense service to update using a build
 * status file beside the module, and finally records the expected executable location in the
 * inherited _ExecutablePath. PublishAsync only forwards to the runner's publish call. Both methods
 * use the cancellation token given at construction.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.DotNetRunner;
using Peldevio.ApplicationFramework.Tools.Intellisense;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
	internal class NetCoreBuilder : BaseBuilder
	{
		private readonly ILazy<IDotNetRunnerService> dotNetRunnerService;
		private readonly ILazy<IIntellisenseService> intellisenseService;
		private readonly IFileWrapper fileWrapper;
		private readonly IDirectoryWrapper directoryWrapper;

		private readonly string shortName;
		private readonly CancellationToken buildToken;

		/// <summary>
		/// Resolves all services from the service container and uses real file and directory
		/// wrappers.
		/// </summary>
		public NetCoreBuilder(string shortName, CancellationToken buildToken)
			: this (
				  shortName, 
				  buildToken, 
				  ServiceContainerCF.GetServiceLazy<IDotNetRunnerService>(),
				  ServiceContainerCF.GetServiceLazy<IIntellisenseService>(),
				  ServiceContainerCF.GetServiceLazy<IBuildEncryptionService>(),
				  new FileWrapper(),
				  new DirectoryWrapper())
		{
		}

		/// <summary>
		/// The encryption service is only handed to the base class.
		/// </summary>
		public NetCoreBuilder(
			string shortName, 
			CancellationToken buildToken, 
			ILazy<IDotNetRunnerService> dotNetRunnerService,
			ILazy<IIntellisenseService> intellisenseService,
			ILazy<IBuildEncryptionService> buildEncryptionService,
			IFileWrapper fileWrapper, 
			IDirectoryWrapper directoryWrapper) : base(buildEncryptionService)
		{
			this.shortName = shortName;
			this.dotNetRunnerService = dotNetRunnerService;
			this.fileWrapper = fileWrapper;
			this.directoryWrapper = directoryWrapper;
			this.intellisenseService = intellisenseService;
			this.buildToken = buildToken;
		}

		protected override async Task<ICompilerResultsContainer> BuildAsync(string moduleFilepath)
		{
			ICompilerResultsContainer result;

			IDotNetRunnerService runnerService = dotNetRunnerService.Value;
			DotNetRunnerBuildPaths paths = new DotNetRunnerBuildPaths(moduleFilepath);
			// The build result is not checked here, so intellisense runs whether or not the build
			// succeeded.
			result = await runnerService.BuildDotNetAsync(paths, this.buildToken);

			// Ensure Intellisence on build
			string buildStatusFile = Path.Combine(Path.GetDirectoryName(moduleFilepath), ApplicationFrameworkBuildConstants.BuildStatusFile);

			await intellisenseService.Value.EnsureIntellisence(
				this.buildToken,
				moduleFilepath,
				buildStatusFile);


			// Set only after intellisense finishes; if the build or that call throws,
			// _ExecutablePath keeps its earlier value.
			_ExecutablePath = ExpectedBuildOutputPath(moduleFilepath, runnerService.CLIConfig.GetBuildOutputPath());


			return result;

		}

		protected override async Task<ICompilerResultsContainer> PublishAsync(string moduleFilepath, string publishDirectoryPath)
		{
			IDotNetRunnerService dotnetRunnerService = dotNetRunnerService.Value;
			DotNetRunnerPublishPaths paths = new DotNetRunnerPublishPaths(moduleFilepath, publishDirectoryPath);
			ICompilerResultsContainer result = await dotnetRunnerService.PublishDotNetAsync(paths, this.buildToken);

			return result;
		}

		private string ExpectedBuildOutputPath(string moduleFilePath, string cliOutputDirectory)
		{
			// With module "C:\m\App.csproj", CLI output "bin" and shortName "App", this gives
			// "C:\m\bin\App" followed by ExpectedSubPath. If the CLI output path is rooted,
			// Path.Combine drops the module directory.
			return Path.Combine(Path.GetDirectoryName(moduleFilePath), cliOutputDirectory, shortName + ApplicationFrameworkBuildConstants.ExpectedSubPath);
		}

	}
}
