/*
 * Builds two directory paths for assembly version validation from services read through ILazy: a
 * runtime folder picked by target platform and framework, and the build output folder of the
 * current target.
 */
using System.IO;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.DotNetRunner;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    internal class AssemblyDirectoryProvider
    {
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<IDotNetRunnerService> dotNetRunnerService;
        private readonly ILazy<IIxEnvironmentService> ixEnvironmentService;

        public AssemblyDirectoryProvider(
            ILazy<ITargetService> targetService,
            ILazy<IDotNetRunnerService> dotNetRunnerService,
            ILazy<IIxEnvironmentService> ixEnvironmentService)
        {
            this.targetService = targetService;
            this.dotNetRunnerService = dotNetRunnerService;
            this.ixEnvironmentService = ixEnvironmentService;
        }

        /// <summary>
        /// Joins the runtime base path, a fixed "runtime" folder, a platform folder and the CLI
        /// config's framework. Only TargetPlatform.X86 selects win-x86, so every other platform
        /// value falls to win-x64.
        /// </summary>
        public string GetRuntimeDirectory()
        {
            return Path.Combine(ixEnvironmentService.Value.GetIxRuntimeBasePath(), "runtime",
                targetService.Value.GetCurrentTargetPlatform() == TargetPlatform.X86
                    ? "win-x86"
                    : "win-x64", dotNetRunnerService.Value.CLIConfig.Framework);
        }

        public string GetBuildOutputDirectory()
        {
            var projectPath = targetService.Value.CurrentTargetInfo.GeneratedPath;
            var projectBinaryPath = dotNetRunnerService.Value.CLIConfig.GetBuildOutputPath();

            // Path.Combine returns the second part alone when it is rooted, so an absolute build
            // output path ignores the generated project path.
            return Path.Combine(projectPath, projectBinaryPath);
        }
    }
}
