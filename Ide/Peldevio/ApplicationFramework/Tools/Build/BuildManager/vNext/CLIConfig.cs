/*
 * Builds the command-line text and output folders for dotnet build runs from a framework,
 * configuration and target architecture that are fixed at construction. GetBuildArguments and
 * GetPublishArguments both go through CommandPrefix. CommandPrefix fills
 * ArchitectureSpecificArguments and adds the self-contained, build-server and restore switches.
 * GetPublishArguments then appends the publish properties read from the export settings, followed
 * by the output folder.
 */
using System;
using System.Runtime.InteropServices;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.vNext
{
    /// <summary>
    /// Used for the settings of a dotnet build process
    /// </summary>
    public sealed class CLIConfig
    {
        #region Constants

        /// <summary>
        /// {0} takes Framework, {1} takes the lowercased architecture name (used for both the
        /// runtime identifier and the Platform property), and {2} takes Configuration.
        /// CommandPrefix is the only place that fills these.
        /// </summary>
        private const string ArchitectureSpecificArguments = "-f {0} -r win-{1} -c {2} -p:Platform={1}";

        private const string ARG_SELF_CONTAINED = " --self-contained";
        private const string ARG_NO_SELF_CONTAINED = " --no-self-contained";
        private const string ARG_NO_RESTORE = " --no-restore";
        private const string ARG_PUBLISH_SINGLE_FILE = " -p:PublishSingleFile=";
        private const string ARG_PUBLISH_TRIMMED = " -p:PublishTrimmed=";
        private const string ARG_PUBLISH_READY_TO_RUN = " -p:PublishReadyToRun=";
        private const string ARG_PUBLISH_OUTPUT = " -o ";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Target architecture build platform
        /// </summary>
        public Architecture Platform { get; }

        public string Framework { get; }

        public string Configuration { get; }

        #endregion Properties

        #region Constructors

        #nullable disable
        public CLIConfig(Architecture platform, string framework, string configuration)
        {
            this.Platform = platform;
            Framework = framework;
            Configuration = configuration;
        }
        #nullable enable

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Turns off MSBuild node reuse and the shared compiler server, so no build process stays
        /// alive after the command ends. CommandPrefix appends this to every command it builds.
        /// </summary>
        public static string DisableBuildServers { get => " -nodeReuse:false /p:UseSharedCompilation=false"; }

        /// <summary>
        /// For Platform X64, Configuration "Debug" and Framework "net8.0" this gives
        /// bin\x64\Debug\net8.0\win-x64, relative to the project folder.
        /// </summary>
        public string GetBuildOutputPath()
        {
            return @"bin\" + Platform.ToString().ToLower() + "\\" + Configuration + "\\" + Framework + @"\win-" + Platform.ToString().ToLower();
        }

        /// <summary>
        /// Uses the same layout as GetBuildOutputPath but under bin\publish\win-&lt;arch&gt;, with
        /// the architecture taken from the argument rather than from Platform.
        /// </summary>
        public string GetPublishOutputPath(CpuArchitecture targetPlatform)
        {
            return @"bin\publish\win-" + targetPlatform.ToString().ToLower() + "\\" + Configuration + "\\" + Framework + @"\win-" + targetPlatform.ToString().ToLower();
        }

        /// <summary>
        /// Each export setting is written as its lowercased text after the matching -p: switch. The
        /// command still starts with build and always allows restore. Self-contained follows
        /// PublishSelfContained, and the output folder is quoted.
        /// </summary>
        public string GetPublishArguments(CpuArchitecture targetPlatform, IProjectExportSettingsService projectExportService, string targetPath)
        {
            var publishReadyToRun = projectExportService.PublishReadyToRun;
            string p2r = publishReadyToRun.ToString().ToLower();
            string trim = projectExportService.PublishTrimmed.ToString().ToLower();
            string nfile = projectExportService.PublishSingleFile.ToString().ToLower();

            return CommandPrefix(targetPlatform, true, projectExportService.PublishSelfContained) +
                ARG_PUBLISH_SINGLE_FILE + nfile +
                ARG_PUBLISH_TRIMMED + trim +
                ARG_PUBLISH_READY_TO_RUN + p2r +
                ARG_PUBLISH_OUTPUT + targetPath.ToQuoted();
        }

        /// <summary>
        /// Uses the constructor's Platform and leaves self-contained at false, so the command
        /// always carries --no-self-contained.
        /// </summary>
        public string GetBuildArguments(bool doRestore)
        {
            return CommandPrefix(Platform, doRestore);
        }

        #endregion Methods

        #region Private methods

        /// <summary>
        /// Boxes the CpuArchitecture to Enum so both enum types share the formatting overload
        /// below.
        /// </summary>
        private string CommandPrefix(CpuArchitecture target, bool doRestore, bool selfContained = false)
        {
            return CommandPrefix((Enum)target, doRestore, selfContained);
        }


        private string CommandPrefix(Enum target, bool doRestore, bool selfContained = false)
        {
            // Any other enum type is rejected, because its name would otherwise be written into
            // the runtime identifier and Platform property.
            if (target is not Architecture && target is not CpuArchitecture)
                throw new ArgumentException("Invalid type. Must be Architecture or CpuArchitecture");

            // Example: Framework "net8.0", target Architecture.X64, Configuration "Release",
            // doRestore false and selfContained false give: build --no-self-contained -f net8.0 -r
            // win-x64 -c Release -p:Platform=x64 -nodeReuse:false /p:UseSharedCompilation=false
            // --no-restore.
            return String.Format("build" +
                SelfContainedArgument(selfContained) +
                " " + ArchitectureSpecificArguments +
                DisableBuildServers +
                RestoreArgument(doRestore),
                Framework, target.ToString().ToLower(), Configuration);
        }

        /// <summary>
        /// dotnet build restores by default, so only the opt-out adds a switch.
        /// </summary>
        private string RestoreArgument(bool doRestore)
        {
            if (!doRestore)
                return ARG_NO_RESTORE;

            return String.Empty;
        }

        /// <summary>
        /// Always emits one of the two switches, so the self-contained mode is stated explicitly in
        /// every command.
        /// </summary>
        private string SelfContainedArgument(bool selfContained)
        {
            if (!selfContained)
                return ARG_NO_SELF_CONTAINED;

            return ARG_SELF_CONTAINED;
        }

        #endregion Private methods
    }
}
