/*
 * Runs the dotnet executable from the SDK folder reported by the environment service to list SDKs,
 * restore packages, and build or publish a runner project, then turns the build log into compiler
 * results. Build and publish both go through ExecuteDotNetRunnerBuild. It first checks that an SDK
 * of at least the required version is installed, then runs the process with its output streamed to
 * the output window, then reads back the file logger's log from the csproj folder and parses it.
 * The installed SDK list is fetched once per instance and cached. A restore.done marker file
 * decides one of the build arguments, and a build without errors creates that marker.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.Extensions;
    using Peldevio.ApplicationFramework.Common.IO;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using Peldevio.ApplicationFramework.Interfaces.Constants;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.vNext;
    using Peldevio.ApplicationFramework.Tools.CliProcess;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Api.Extensions;
    using DotNetConfig = Peldevio.ApplicationFramework.Interfaces.Constants.DotNetSdkConfig;
    using Assertion = Core.Utilities.Assertion;

    /// <summary>
    /// Every member except GetCompilerError is private or an explicit interface implementation, so
    /// callers reach it through IDotNetRunnerService.
    /// </summary>
    internal sealed class DotNetRunnerService : IDotNetRunnerService
    {
        /// <summary>
        /// The file logger writes this log into the csproj folder, and ExecuteDotNetRunnerBuild
        /// reads it back after the process ends.
        /// </summary>
        private const string DotnetResultsFileName = "DotnetResults.log";

        /// <summary>
        /// Null until the first --list-sdks run; afterwards it holds the cached version strings for
        /// the life of the instance, so an SDK installed later is not seen by this instance.
        /// </summary>
        private List<string>? installedSdkVersion = null;

        private readonly ILazy<ITargetService> lazyTargetService;
        private readonly ILazy<IProjectExportSettingsService> lazyProjectExportSettingsService;
        private readonly ILazy<IOutputWindowService> lazyOutputWindowService;
        private readonly ICliProcessWrapper processWrapper;
        private readonly IFileWrapper fileWrapper;
        private readonly IDirectoryWrapper directoryWrapper;
        private readonly CLIConfig? cliConfig;

        /// <summary>
        /// Standard output of the build process is decoded with the OEM code page of the installed
        /// UI culture; the encoding is resolved once for the type.
        /// </summary>
        private static readonly Encoding OemEncoding = Encoding.GetEncoding(CultureInfo.InstalledUICulture.TextInfo.OEMCodePage);

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetRunnerService"/> class.
        /// </summary>
        public DotNetRunnerService()
            : this(
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IProjectExportSettingsService>(),
                ServiceContainerCF.GetServiceLazy<IOutputWindowService>(),
                ServiceContainerCF.GetService<IIxEnvironmentService>(),
                new CliProcessWrapper(),
                new FileWrapper(),
                new DirectoryWrapper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetRunnerService"/> class.
        /// </summary>
        /// <param name="lazyTargetService">The lazy target service</param>
        /// <param name="lazyProjectExportSettingsService">The lazy project export settings service</param>
        /// <param name="lazyOutputWindowService">The lazy output window service</param>
        /// <param name="ixEnvironmentService">The ix environment service</param>
        /// <param name="processWrapper">The process wrapper</param>
        /// <param name="fileWrapper">The file wrapper</param>
        /// <param name="directoryWrapper">The directory wrapper</param>
        public DotNetRunnerService(ILazy<ITargetService> lazyTargetService, ILazy<IProjectExportSettingsService> lazyProjectExportSettingsService, ILazy<IOutputWindowService> lazyOutputWindowService, IIxEnvironmentService ixEnvironmentService, ICliProcessWrapper processWrapper, IFileWrapper fileWrapper, IDirectoryWrapper directoryWrapper)
        {
            Assertion.Assert.IsNotNull(lazyTargetService, SolutionConstants.ConstructorParameterNullExceptionMessage);
            Assertion.Assert.IsNotNull(lazyProjectExportSettingsService, SolutionConstants.ConstructorParameterNullExceptionMessage);
            Assertion.Assert.IsNotNull(lazyOutputWindowService, SolutionConstants.ConstructorParameterNullExceptionMessage);
            Assertion.Assert.IsNotNull(processWrapper, SolutionConstants.ConstructorParameterNullExceptionMessage);
            Assertion.Assert.IsNotNull(fileWrapper, SolutionConstants.ConstructorParameterNullExceptionMessage);
            Assertion.Assert.IsNotNull(directoryWrapper, SolutionConstants.ConstructorParameterNullExceptionMessage);

            this.lazyTargetService = lazyTargetService;
            this.lazyProjectExportSettingsService = lazyProjectExportSettingsService;
            this.lazyOutputWindowService = lazyOutputWindowService;
            this.processWrapper = processWrapper;
            this.fileWrapper = fileWrapper;
            this.directoryWrapper = directoryWrapper;
            var dotNetSdkPath = ixEnvironmentService.GetDotNetSdkPath();
            // Fixed at construction, so a later change of the SDK path in the environment service
            // is not picked up.
            this.dotNetRunnerFilePath = Path.Combine(dotNetSdkPath, "dotnet.exe");
            // Architecture comes from the operating system, and the configuration is always
            // "Release".
            this.cliConfig = new CLIConfig(RuntimeInformation.OSArchitecture, DotNetConfig.TargetNetFramework, "Release");
        }

        public string dotNetRunnerFilePath { get; }

        public CLIConfig? CLIConfig
        {
            get
            {
                return this.cliConfig;
            }
        }

        /// <summary>
        /// BuildDotNetAsync passes the negation of this result to GetBuildArguments, so a missing
        /// marker changes the build arguments.
        /// </summary>
        private bool CheckRunnerFolderExistsTheRestoreDoneFile(DotNetRunnerBuildPaths dotNetRunnerPaths)
        {
            return this.fileWrapper.Exists(dotNetRunnerPaths.RestoreDoneFilePath);
        }

        private void CreateRunnerFolderTheRestoreDoneFile(DotNetRunnerBuildPaths dotNetRunnerPaths)
        {
            // Checking first leaves an existing marker untouched; the stream returned by Create is
            // disposed at once so the empty file is not held open.
            if (this.fileWrapper.Exists(dotNetRunnerPaths.RestoreDoneFilePath) == false)
            {
                this.fileWrapper.Create(dotNetRunnerPaths.RestoreDoneFilePath).Dispose();
            }
        }

        private async Task GetInstalledSdkVersionAsync()
        {
            // Once the list has been filled, later calls return without starting another process.
            if (this.installedSdkVersion != null)
            {
                return;
            }

            var buildOutput = new List<string>();
            var options = new CliProcessOptions(receiveOutput: (outputLine) => buildOutput.Add(outputLine));

            // The output lines are collected in memory, not sent to the output window, because
            // they are only parsed here.
            await this.processWrapper.RunAsync(this.dotNetRunnerFilePath, $"--list-sdks {CLIConfig.DisableBuildServers}", options);

            this.installedSdkVersion = this.FilterInstalledSdkVersion(buildOutput).ToList();
        }

        private bool ExistsLocalDotNet()
        {
            return this.fileWrapper.Exists(this.dotNetRunnerFilePath);
        }

        private async Task<bool> IsNetSdk9InstalledAsync()
        {
            // Without dotnet.exe no process is started and the answer is false.
            if (ExistsLocalDotNet() == false)
            {
                return false;
            }

            await this.GetInstalledSdkVersionAsync();

            var requiredVersion = DotNetConfig.RequiredNetSdkVersion.ToVersion();

            // Returns true on the first listed version that is at least the required one; an empty
            // list gives false.
            foreach (var sdkVersion in this.installedSdkVersion)
            {
                if (sdkVersion.ToVersion() >= requiredVersion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses lines of the form "8.0.100 [C:\sdk]": the text before the first space is the
        /// version and the rest, trimmed of spaces and brackets, is the folder. For that line it
        /// checks that C:\sdk\8.0.100 exists and holds at least one file, and only then keeps
        /// "8.0.100". Runtime lines are skipped.
        /// </summary>
        private IEnumerable<string> FilterInstalledSdkVersion(IEnumerable<string> sdkVersionOutput)
        {
            var installedSdkVersionOutput = new List<string>();

            foreach (var sdkOutput in sdkVersionOutput)
            {
                try
                {
                    if (sdkOutput.Contains("Microsoft.NETCore.App") || sdkOutput.Contains("Microsoft.AspNetCore.App"))
                    {
                        continue;
                    }

                    // A line without a space makes IndexOf return -1 and Substring throw; the
                    // catch below turns that into skipping the line.
                    var splitted = sdkOutput.Substring(0, sdkOutput.IndexOf(" ")).Trim();
                    var path = sdkOutput.Substring(sdkOutput.IndexOf(" ")).Trim([' ', '[', ']']);
                    if (this.directoryWrapper.Exists(path))
                    {
                        var sdkPath = Path.Combine(path, splitted);
                        if (this.directoryWrapper.Exists(sdkPath))
                        {
                            var globalJsonFilePaths = this.directoryWrapper.GetFiles(sdkPath);
                            if (globalJsonFilePaths != null && globalJsonFilePaths.Length > 0)
                            {
                                installedSdkVersionOutput.Add(splitted);
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure while parsing one line drops only that line, so one odd line
                    // cannot stop the whole SDK check.
                    continue;
                }
            }

            return installedSdkVersionOutput;
        }

        private async Task<ICompilerResultsContainer> ExecuteDotNetRunnerBuild(string command, DotNetRunnerPathsBase dotNetRunnerPaths, string dotNetBuildArgument, CancellationToken token)
        {
            // The message shows the moniker with its parenthesised version text removed.
            if (await this.IsNetSdk9InstalledAsync() == false)
            {
                throw this.CreateCompilerException(string.Format(TextsIde.NetSDKMissing, DotNetConfig.DotNetMoniker.Replace($"({DotNetConfig.TargetNetVersion})", string.Empty)));
            }

            // Passed to the dotnet process as an environment variable, not as a command-line
            // argument.
            var dotNetLocalBuildSettingsDictionary = new Dictionary<string, string>()
            {
                { "ComponentPackageDefaultDownloadEnabled", "false" },
            };
            var outputFolder = Path.GetDirectoryName(dotNetRunnerPaths.CsprojFilePath);
            var resultsFilePath = Path.Combine(outputFolder, DotnetResultsFileName);
            // MSBuild's file logger parameter; the whole argument is quoted below so a path with
            // spaces stays one argument.
            var loggerArgument = $"-flp:logfile={resultsFilePath}";
            var options = new CliProcessOptions(outputFolder, receiveOutput: this.StandardOutputHandler, textEncoding: OemEncoding, environmentVariables: dotNetLocalBuildSettingsDictionary);
            // For a csproj in C:\R this gives: Build CSPROJ "C:\R\Runner.csproj" followed by the
            // build arguments and "-flp:logfile=C:\R\DotnetResults.log".
            var arguments = $"{command} \"{dotNetRunnerPaths.CsprojFilePath}\" {dotNetBuildArgument} \"{loggerArgument}\"";

            await this.processWrapper.RunAsync(this.dotNetRunnerFilePath, arguments, options, token);

            // The log is read only after the process has finished; if it holds errors,
            // GetCompilerResults throws instead of returning.
            var buildOutput = this.fileWrapper.ReadAllLines(resultsFilePath);
            return new CompilerResultsContainer(this.GetCompilerResults(buildOutput));
        }

        /// <summary>
        /// Deletes the file runner/restore.done next to the csproj file, so that the next build restores the packages again.
        /// </summary>
        /// <param name="csProjFile">The csproj file path</param>
        void IDotNetRunnerService.SetRestoreIsNeeded(string csProjFile)
        {
            // Built from the csproj folder plus runner\restore.done and deleted only when it is
            // present.
            var dotnetRestoreDoneFilePath = Path.Combine(Path.GetDirectoryName(csProjFile), "runner", "restore.done");
            if (this.fileWrapper.Exists(dotnetRestoreDoneFilePath) == true)
            {
                this.fileWrapper.Delete(dotnetRestoreDoneFilePath);
            }
        }

        bool IDotNetRunnerService.IsDotNetInstalled()
        {
            return this.ExistsLocalDotNet();
        }

        async Task<bool> IDotNetRunnerService.IsCorrectNetSDKInstalledAsync()
        {
            return await this.IsNetSdk9InstalledAsync();
        }

        async Task IDotNetRunnerService.RestoreAndCreatePackagesLockFileAsync(string runnerPath, CancellationToken token)
        {
            if (await this.IsNetSdk9InstalledAsync() == false)
            {
                throw this.CreateCompilerException(string.Format(TextsIde.NetSDKMissing, DotNetConfig.DotNetMoniker.Replace($"({DotNetConfig.TargetNetVersion})", string.Empty)));
            }

            var csprojFilePath = Path.Combine(runnerPath, "Runner.csproj");
            var lockFilePath = Path.Combine(runnerPath, "packages.lock.json");
            // The lock file is written into runnerPath next to Runner.csproj; the restore output
            // is not sent to the output window.
            var lockFileArgument = $"-p:NuGetLockFilePath=\"{lockFilePath}\"";
            var restoreArgument = $"restore \"{csprojFilePath}\" {CLIConfig.DisableBuildServers} {lockFileArgument}";

            await this.processWrapper.RunAsync(this.dotNetRunnerFilePath, restoreArgument, new CliProcessOptions(runnerPath), token);
        }

        async Task<ICompilerResultsContainer> IDotNetRunnerService.BuildDotNetAsync(DotNetRunnerBuildPaths buildPath, CancellationToken token)
        {
            // When the log holds errors, GetCompilerResults throws before this check, so the
            // marker is created only after a build without errors.
            var results = await this.ExecuteDotNetRunnerBuild("Build CSPROJ", buildPath, this.CLIConfig.GetBuildArguments(this.CheckRunnerFolderExistsTheRestoreDoneFile(buildPath) == false), token);
            if (results.HasErrors == false)
            {
                this.CreateRunnerFolderTheRestoreDoneFile(buildPath);
            }

            return results;
        }

        async Task<ICompilerResultsContainer> IDotNetRunnerService.PublishDotNetAsync(DotNetRunnerPublishPaths dotNetPublishPaths, CancellationToken token)
        {
            // The publish arguments take the current target's CPU architecture, the export
            // settings and the target path; publish never touches the restore marker.
            return await this.ExecuteDotNetRunnerBuild("Publish CSPROJ", dotNetPublishPaths, this.CLIConfig.GetPublishArguments(this.lazyTargetService.Value.CurrentTargetInfo.TerminalDescription.CpuArchitecture, this.lazyProjectExportSettingsService.Value, dotNetPublishPaths.TargetPath), token);
        }

        private void StandardOutputHandler(string outputLine)
        {
            // The output window service is resolved on the first output line, not at construction.
            var outputWindowService = this.lazyOutputWindowService.Value;
            outputWindowService.Print(outputLine);
        }

        private CompilerException CreateCompilerException(string message)
        {
            // This error carries an empty file name and a line and column of 0, because it does
            // not come from a source location.
            var error = new CompilerError("", 0, 0, FaultCode.GENERAL_ERROR, message);
            return new CompilerException(new CompilerResultsContainer(new CompilerResults(null)
            {
                Errors = { error },
            }));
        }

        private CompilerResults GetCompilerResults(IEnumerable<string> lines)
        {
            var results = new CompilerResults(null);
            // Only log lines that contain ten dashes are examined; all other lines are ignored.
            var sourceTreeRegex = new Regex(@"----------");
            var errors = new CompilerErrorCollection();

            foreach (var buildOutput in lines)
            {
                if (sourceTreeRegex.IsMatch(buildOutput) == false)
                {
                    continue;
                }

                var error = GetCompilerError(buildOutput);
                if (error != null)
                {
                    errors.Add(error);
                }
            }

            // A log with neither errors nor warnings yields empty results.
            if (errors.HasErrors == false && errors.HasWarnings == false)
            {
                return results;
            }

            results.Errors.AddRange(errors);

            // With errors, the exception carries both errors and warnings; with only warnings, the
            // results are returned normally.
            if (errors.HasErrors == true)
            {
                throw new CompilerException(new CompilerResultsContainer(results));
            }

            return results;
        }

        internal CompilerError? GetCompilerError(string outputLine)
        {
            // When a line contains both markers, it is treated as an error.
            var hasError = outputLine.Contains(": error");
            var hasWarning = outputLine.Contains(": warning");

            string key;
            if (hasError == true)
            {
                key = "error";
            }
            else if (hasWarning == true)
            {
                key = "warning";
            }
            else
            {
                return null;
            }

            // For "src\A.cs(12,5): error CS0103: text" the split gives "src\A.cs(12,5)" and "
            // CS0103: text".
            var errorTexts = outputLine.Split(new[] { $": {key}" }, StringSplitOptions.None);

            // The name must contain a dot, and an optional "(line,column…)" at the end is split
            // off; "src\A.cs(12,5)" gives src\A.cs, 12 and 5.
            var match = new Regex(@"^(?<fileName>.+\..+?)(\((?<line>\d+)(,(?<column>\d+))?[^)]*\))?$").Match(errorTexts[0]);

            // When the pattern fails, the whole trimmed text before the key is used as the file
            // name.
            var fileName = match.Success == true ? match.Groups["fileName"].Value : errorTexts[0].Trim();
            // A name that still has "(" in it after the position is taken off is skipped and
            // yields no error or warning at all.
            if (fileName.Contains(@"(") == true)
            {
                return null;
            }

            // When the text carries no position, these groups are empty, TryParse fails and both
            // stay 0.
            int.TryParse(match.Groups["line"].Value, out var line);
            int.TryParse(match.Groups["column"].Value, out var column);
            // The second split part is the message after the key; further occurrences of the key
            // would split it again, and only this part is kept.
            var (errorNumber, errorText) = this.GetCodeAndMessage(errorTexts[1]);

            var error = new CompilerError(fileName, line, column, errorNumber, errorText);
            if (hasWarning == true)
            {
                error.IsWarning = true;
            }

            return error;
        }

        private (string code, string message) GetCodeAndMessage(string rawMessage)
        {
            const string castToNetStandard21 = "netstandard2.1";

            var code = "";
            (Match match, string @case) = (new Regex($@"(v\d(((\.)*\d*){castToNetStandard21}*\))\S|{castToNetStandard21}\S)", RegexOptions.IgnoreCase).Match(rawMessage), "");

            if (match.Success == true)
            {
                code = match.Groups["code"].Value.Trim();
                @case = match.Groups["return"].Value;
            }

            if (@case is "")
            {
                // Drops the first character, which is the space after the split key; an empty
                // message throws here.
                @case = rawMessage.Substring(1);
            }

            // Keeps the text from the first "CS" number to the end of the line, e.g. " CS0103:
            // text" becomes "CS0103: text"; a message with no CS code becomes an empty string,
            // because a failed Match prints as empty.
            @case = Regex.Match(@case, @"(CS\d+): .*").ToString();
            return (code, @case);
        }
    }
}
