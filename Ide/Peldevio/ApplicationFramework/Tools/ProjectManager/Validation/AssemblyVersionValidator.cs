/*
 * Checks, after compilation, that the assemblies in the generated build output match reference
 * assemblies, and reports any mismatch as a compiler error. Verify lists the output assemblies and
 * first compares them by file name against the patch assemblies for the current platform and
 * framework. That pass checks both the full assembly name and the file version. Output files that
 * did not match there are then compared against the .NET runtime assemblies by full name only.
 * Every mismatch is stored in one dictionary keyed by output path, given extra NuGet
 * dependency-chain advice, and added to the error list. Validate fails when any message results.
 */
using Core.Api.ProjectTarget;
using Core.Api.ProjectValidation;
using log4net;
using Peldevio.ApplicationFramework.Common.IO;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.Build.DotNetRunner;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    ///<summary>Validates that the compiled assemblies match the patch and .NET runtime reference assemblies.</summary>
    [System.ComponentModel.Composition.Export(typeof(IProjectValidator))]
    [System.ComponentModel.Composition.ExportMetadata("ValidationStage", ValidationStage.Compilation)]
    internal sealed class AssemblyVersionValidator : ProjectValidatorBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AssemblyVersionValidator));

        /// <summary>
        /// The lazy services are read through Value only when validation runs, so building the
        /// validator does not resolve them.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<ITargetService> _targetService;

        private readonly Core.Api.Utilities.ILazy<IDotNetRunnerService> _dotnetRunner;

        private readonly Core.Api.Utilities.ILazy<IIxEnvironmentService> _ixEnvironment;

        private readonly Core.Api.Utilities.ILazy<IErrorListService> _compilerError;

        private readonly Core.Api.Utilities.ILazy<INuGetPackagesService> _nugetPackagesService;

        private readonly IFileInfoUtility _fileInfoUtility;

        private readonly IDirectoryWrapper _directoryWrapper;

        /// <summary>
        /// Created in the constructor over the same directory wrapper, so it lists files through
        /// the same abstraction used for the existence check.
        /// </summary>
        private readonly AssemblyUtility _assemblyUtility;

        private readonly IDotNetRuntimeAssemblyProvider _dotNetRuntimeAssemblyProvider;

        /// <summary>Initializes a new instance of the <see cref="AssemblyVersionValidator"/> class.</summary>
        public AssemblyVersionValidator()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<ITargetService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IDotNetRunnerService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IIxEnvironmentService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IErrorListService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<INuGetPackagesService>(), new FileInfoUtility(), new DotNetRuntimeAssemblyProvider(), new DirectoryWrapper())
        {
        }

        /// <summary>
        /// Injection constructor; every dependency is asserted non-null before it is stored.
        /// </summary>
        public AssemblyVersionValidator(Core.Api.Utilities.ILazy<ITargetService> targetService, Core.Api.Utilities.ILazy<IDotNetRunnerService> dotnetRunner, Core.Api.Utilities.ILazy<IIxEnvironmentService> ixEnvironment, Core.Api.Utilities.ILazy<IErrorListService> compilerError, Core.Api.Utilities.ILazy<INuGetPackagesService> nugetPackagesService, IFileInfoUtility fileInfoUtility, IDotNetRuntimeAssemblyProvider dotNetRuntimeAssemblyProvider, IDirectoryWrapper directoryWrapper)
        {
            Assert.IsNotNull(targetService);
            Assert.IsNotNull(dotnetRunner);
            Assert.IsNotNull(ixEnvironment);
            Assert.IsNotNull(compilerError);
            Assert.IsNotNull(nugetPackagesService);
            Assert.IsNotNull(fileInfoUtility);
            Assert.IsNotNull(dotNetRuntimeAssemblyProvider);
            Assert.IsNotNull(directoryWrapper);
            _targetService = targetService;
            _dotnetRunner = dotnetRunner;
            _ixEnvironment = ixEnvironment;
            _compilerError = compilerError;
            _nugetPackagesService = nugetPackagesService;
            _fileInfoUtility = fileInfoUtility;
            _dotNetRuntimeAssemblyProvider = dotNetRuntimeAssemblyProvider;
            _directoryWrapper = directoryWrapper;
            _assemblyUtility = new AssemblyUtility(_directoryWrapper);
        }

        /// <summary>
        /// Example: runtime path R and framework F give R\SDK\Patch\win-x64\F on X64; any other
        /// target platform selects win-x86.
        /// </summary>
        private static string GetReferenceAssembliesPath(Core.Api.Utilities.ILazy<ITargetService> targetService, Core.Api.Utilities.ILazy<IDotNetRunnerService> dotnetRunner, Core.Api.Utilities.ILazy<IIxEnvironmentService> ixEnvironment)
        {
            string runtimePath = ixEnvironment.Value.GetIxRuntimePath();
            string patchFolderName = targetService.Value.GetCurrentTargetPlatform() == Core.Api.Platform.TargetPlatform.X64
                ? "win-x64" // 64-bit AF
                : "win-x86"; // 32-bit AF

            return Path.Combine(
                runtimePath,
                "SDK",
                "Patch",
                patchFolderName,
                dotnetRunner.Value.CLIConfig.Framework);
        }

        /// <summary>
        /// The dictionary here holds package advice keyed by output path; the advice goes on a new
        /// line after the error only when that exact path has an entry.
        /// </summary>
        private static string GetCompilerErrorMessageWithAdvice(string compilerErrorMessage, IDictionary<string, string> versionErrors, string generatedExePath)
        {
            return versionErrors.ContainsKey(generatedExePath)
                       ? compilerErrorMessage + Environment.NewLine + versionErrors[generatedExePath]
                       : compilerErrorMessage;
        }

        /// <summary>
        ///  Validates whether the file version of a file is the same as the file version of its reference file.
        /// </summary>
        /// <returns>Whether file versions are the same</returns>
        private bool ValidateVersionsOfFiles(string referenceFile, string file, Dictionary<string, string> versionErrors)
        {
            var referenceFileVersion = _fileInfoUtility.GetAssemblyFileVersion(referenceFile);
            var fileVersion = _fileInfoUtility.GetAssemblyFileVersion(file);

            // The comparison is ordinal, and two null versions count as equal.
            if (!string.Equals(referenceFileVersion, fileVersion))
            {
                // Only the first error recorded for a file is kept, so a later pass cannot
                // overwrite it.
                if (!versionErrors.ContainsKey(file))
                {
                    versionErrors.Add(file, string.Format(TextsIde.ValidationErrorAssembliesFileVersionsNotMatching, Path.GetFileName(file), fileVersion, Path.GetFileName(referenceFile), referenceFileVersion));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        ///  Validates whether the AssemblyFullName of a file is the same as the one of its reference file.
        ///  The file versions are only validated when requested.
        /// </summary>
        /// <returns>Whether the file matches its reference file</returns>
        private bool ValidateAssemblyFile(string referenceFile, string referenceAssemblyName, string file, bool validateFileVersion, Dictionary<string, string> versionErrors)
        {
            // FileInfoUtility returns null for an unmanaged image. The reference name is never
            // null here, so an unmanaged output file fails this comparison.
            string assemblyName = _fileInfoUtility.GetAssemblyName(file);

            if (!string.Equals(referenceAssemblyName, assemblyName))
            {
                if (!versionErrors.ContainsKey(file))
                {
                    versionErrors.Add(file, string.Format(TextsIde.ValidationErrorAssembliesFullNamesNotMatching, assemblyName, referenceAssemblyName));
                }

                return false;
            }

            // Only the patch pass asks for the file version; the runtime pass stops at the name
            // check.
            if (validateFileVersion)
            {
                return ValidateVersionsOfFiles(referenceFile, file, versionErrors);
            }

            return true;
        }

        private IReadOnlyCollection<string> GetExecutableAssemblies(string path)
        {
            // Materialized once so that Count and the repeated enumeration in VerifyExecutables
            // see the same list.
            return _assemblyUtility.GetExecutableAssemblies(path).ToArray();            
        }

        private IReadOnlyList<string> VerifyOutputFolderExists()
        {
            string outputDirectory = GetGeneratedOutputPath();

            // Without an output folder, a single message is returned and no assembly comparison
            // runs.
            if (!_directoryWrapper.Exists(outputDirectory))
            {
                return new string[]
                {
                    string.Format(TextsIde.ValidationErrorOutputFolderMissing, outputDirectory)
                };
            }

            return Verify(outputDirectory);
        }

        private IReadOnlyList<string> Verify(string generatedOutputDirectory)
        {                        
            IReadOnlyCollection<string> executableAssemblies = GetExecutableAssemblies(generatedOutputDirectory);

            Logger.Info(string.Format("Assembly versions validation DirectoryInfo: {0} Assemblies: {1}", generatedOutputDirectory, executableAssemblies.Count));

            // All assemblies from maintenance patches
            // \SDK\Patch\win-x{xx}\
            string referenceAssembliesPath = GetReferenceAssembliesPath(_targetService, _dotnetRunner, _ixEnvironment);

            // Patch assemblies are listed the same way as the output assemblies, so both sides are
            // compared by file name on equal terms.
            IReadOnlyCollection<string> patchAssemblies = GetPatchAssemblies(referenceAssembliesPath);

            Logger.Info(string.Format("Assembly versions validation reference path: {0} Reference assemblies: {1} DirectoryInfo: {2} Assemblies: {3}", referenceAssembliesPath, patchAssemblies.Count, generatedOutputDirectory, executableAssemblies.Count));

            var versionErrors = new Dictionary<string, string>();

            // Returns only the output files that matched a patch assembly on name and version.
            var verifiedFiles = VerifyExecutables(executableAssemblies, patchAssemblies, true, versionErrors);

            // Files that failed a patch comparison stay in this set and are checked again against
            // the runtime. Their error is already recorded, though, so it remains even if that
            // second check passes.
            IReadOnlyCollection<string> remainingAssemblies = executableAssemblies.Except(verifiedFiles).ToArray();

            // All assemblies that are part of .NET Runtime (C:\Program Files\dotnet\shared\Microsoft.NETCore.App)
            VerifyExecutables(remainingAssemblies, _dotNetRuntimeAssemblyProvider.GetAssemblies(), false, versionErrors);

            // The number of messages equals the number of output files with a recorded error.
            IReadOnlyList<string> compilerErrorMessages = ValidateAssemblies(versionErrors);

            return compilerErrorMessages;
        }

        private string GetGeneratedOutputPath()
        {
            // The build output path from the CLI configuration is joined under the target's
            // generated path.
            return Path.Combine(
                _targetService.Value.CurrentTargetInfo.GeneratedPath,
                _dotnetRunner.Value.CLIConfig.GetBuildOutputPath());
        }

        private string[] GetPatchAssemblies(string referenceAssembliesPath)
        {
            return _assemblyUtility.GetExecutableAssemblies(referenceAssembliesPath).ToArray();
        }

        /// <summary>
        /// Each reference whose assembly name can be read is paired with every output file of the
        /// same file name. A reference with a null name, such as an unmanaged one, is skipped
        /// entirely. Output files that match no reference are neither verified nor reported.
        /// </summary>
        public IReadOnlyCollection<string> VerifyExecutables(IReadOnlyCollection<string> executableAssemblies, IReadOnlyCollection<string> referenceAssemblies, bool validateFileVersions, Dictionary<string, string> versionErrors)
        {            
            List<string> verifiedFiles = new List<string>();

            foreach (var referenceAssembly in referenceAssemblies)
            {
                string referenceAssemblyName = _fileInfoUtility.GetAssemblyName(referenceAssembly);

                if (referenceAssemblyName != null)
                {
                    foreach (var executableFile in executableAssemblies.Where(file => AssemblyUtility.HasSameFileName(file, referenceAssembly)))
                    {
                        // Files that pass are collected and returned to the caller, which uses
                        // them to exclude files from the next pass.
                        if (ValidateAssemblyFile(referenceAssembly, referenceAssemblyName, executableFile, validateFileVersions, versionErrors))
                        {
                            verifiedFiles.Add(executableFile);
                        }
                    }
                }
            }

            return verifiedFiles;
        }

        private IReadOnlyList<string> ValidateAssemblies(IReadOnlyDictionary<string, string> versionErrors)
        {
            // All failing paths are sent in one call, which returns advice texts keyed by path.
            var packageErrorMessages = _nugetPackagesService.Value.GetPackageDependencyChainErrorTexts(_targetService.Value.CurrentTargetInfo.GeneratedPath, versionErrors.Keys.ToArray());

            // Each error message keeps its own text, with package advice appended when the service
            // returned some for that path.
            return versionErrors.Select(pair => GetCompilerErrorMessageWithAdvice(pair.Value, packageErrorMessages, pair.Key)).ToArray();
        }

        private void AddErrorToProject(string message)
        {
            // Every message is reported as an error, never as a warning.
            _compilerError.Value.AddNewCompilerError(message, isWarning: false);
        }

        /// <summary>
        /// Validates whether compiled exe assemblies match the dependent patch and .NET runtime reference assemblies.
        /// </summary>
        /// <returns>returns false if there is a version mismatch</returns>
        public override bool Validate()
        {
            // Either the single missing-folder message or the version mismatch messages come back
            // here.
            IReadOnlyList<string> compilerErrors = VerifyOutputFolderExists();

            foreach (var compilerError in compilerErrors)
            {
                AddErrorToProject(compilerError);
            }

            // Validation passes only when no message was produced.
            return compilerErrors.Count <= 0;
        }
    }
}
