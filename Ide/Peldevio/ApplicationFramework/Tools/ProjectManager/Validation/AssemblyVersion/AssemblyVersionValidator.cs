/*
 * Checks a project's build output against the runtime it will run on and reports mismatching
 * assemblies as compiler errors. Validate first requires the deep debug level, then resolves the
 * build output folder, reads its non-resource assemblies and matches them against the runtime
 * folder's assemblies for the current OS architecture. Any assemblies that don't match are checked
 * against the .NET runtime's own assemblies. The errors both passes record are then extended with
 * NuGet dependency chain texts and sent to the error list. One AssemblyUtility instance, and
 * therefore one cache of runtime folder listings, is shared by this validator and its runtime
 * assembly provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.InteropServices;
using Core.Api.ProjectTarget;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.Build.DotNetRunner;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// This validator checks a project build for used assemblies from the IX Store Manager.
    /// If an IX Store Manager assembly used, which has been changed (e.g. recent update), this validator will produce an error.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    [ExportMetadata("ValidationStage", ValidationStage.ValidateBuildPreProcessing)]
    internal sealed class AssemblyVersionValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Parameterless constructor used when the validator is created through the Export
        /// attribute. It resolves each service lazily from the service container and wraps
        /// FileInfoUtility in CachedFileInfoUtility.
        /// </summary>
        public AssemblyVersionValidator() : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), ServiceContainerCF.GetServiceLazy<IDotNetRunnerService>(), ServiceContainerCF.GetServiceLazy<IIxEnvironmentService>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>(), ServiceContainerCF.GetServiceLazy<INuGetPackagesService>(),
                new CachedFileInfoUtility(new FileInfoUtility()), new Common.IO.DirectoryWrapper())
        {
        }

        internal AssemblyVersionValidator(ILazy<ITargetService> targetService,
                                          ILazy<IDotNetRunnerService> dotNetRunnerService,
                                          ILazy<IIxEnvironmentService> ixEnvironmentService,
                                          ILazy<IErrorListService> errorListService,
                                          ILazy<INuGetPackagesService> nugetPackagesService,
                                          IFileInfoUtility fileInfoUtility,
                                          Common.IO.IDirectoryWrapper directoryWrapper)
        {
            // Each dependency is asserted non-null here because the lazy services are only
            // dereferenced through Value later, during validation.
            Assert.IsNotNull(targetService, "Target service must not be null!");
            Assert.IsNotNull(dotNetRunnerService, "Runner service must not be null!");
            Assert.IsNotNull(ixEnvironmentService, "Ix environment service must not be null!");
            Assert.IsNotNull(errorListService, "Error list service must not be null!");
            Assert.IsNotNull(nugetPackagesService, "Nuget package service must not be null");
            Assert.IsNotNull(fileInfoUtility, "File Info Utility must not be null");
            Assert.IsNotNull(directoryWrapper, "Directory Wrapper must not be null");

            m_TargetService = targetService;
            m_IxEnvironmentService = ixEnvironmentService;
            m_ErrorListService = errorListService;
            m_NugetPackagesService = nugetPackagesService;
            m_DirectoryWrapper = directoryWrapper;

            // This one AssemblyUtility is handed to DotNetRuntimeAssemblyProvider too, so both use
            // the same cached assembly listings.
            m_AssemblyUtility = new AssemblyUtility(m_DirectoryWrapper, fileInfoUtility);

            m_RuntimeDetection = new DotNetRuntimeAssemblyProvider(m_IxEnvironmentService, m_AssemblyUtility, m_DirectoryWrapper);
            m_DirectoryProvider = new AssemblyDirectoryProvider(m_TargetService, dotNetRunnerService, ixEnvironmentService);
            // A factory instead of a single instance, so each ValidateFolder call starts with an
            // empty ValidationErrors collection and no results from an earlier run.
            m_CreateProjectAssemblyValidation = () => new ProjectAssemblyValidation(fileInfoUtility);
        }

        /// <summary>
        /// Appends the NuGet dependency chain text when one exists for the key. For example,
        /// versions {"Pkg.A": "chain"} with key "Pkg.A" gives text + newline + "chain". A key that
        /// is absent returns text unchanged.
        /// </summary>
        private static string AddVersionIfRequired(string text, IDictionary<string, string> versions, string missingAssemblyPackageId)
        {
            if (!versions.ContainsKey(missingAssemblyPackageId))
            {
                // Return text, if no version is given (e.g. not a nuget package)
                return text;
            }

            var additionalText = versions[missingAssemblyPackageId];

            return text + Environment.NewLine + additionalText;
        }

        private IReadOnlyList<string> ValidateOutputFolder()
        {
            var outputFolder = m_DirectoryProvider.GetBuildOutputDirectory();

            // Check if the output folder exists
            if (!m_DirectoryWrapper.Exists(outputFolder))
            {
                // A missing output folder yields exactly one error and skips the assembly checks.
                return new[] { string.Format(Texts.ValidationErrorOutputFolderMissing, outputFolder) };
            }

            var errorMessages = ValidateFolder(outputFolder);

            return errorMessages;
        }

        private IReadOnlyList<string> ValidateFolder(string outputFolder)
        {
            // Uses the uncached listing, because the output folder changes with every build,
            // unlike the runtime folder.
            var ownAssemblies = m_AssemblyUtility.GetAssemblies(outputFolder);

            s_Log.Info(string.Format(ValidationText.OwnAssembliesCount, outputFolder, ownAssemblies.Count));

            var runtimeFolder = m_DirectoryProvider.GetRuntimeDirectory();

            var referencedRuntimeAssemblies = GetReferencedRuntimeAssemblies(runtimeFolder);

            s_Log.Info(string.Format(ValidationText.UsedRuntimeAssembliesCount, runtimeFolder, referencedRuntimeAssemblies.Count, outputFolder, ownAssemblies.Count));

            var validation = m_CreateProjectAssemblyValidation();

            // First pass matches the project's assemblies against those the runtime folder
            // references for this architecture.
            var runtimeAssemblies = validation.GetValidAssemblies(ownAssemblies, referencedRuntimeAssemblies, true);

            // Only assemblies the first pass did not accept go on to the second check.
            var unusualAssemblies = ownAssemblies.Except(runtimeAssemblies).ToArray();

            // Second pass checks the leftovers against the .NET runtime's own assemblies. Its
            // return value is ignored because only the errors it records in the same validation
            // object are needed.
            validation.GetValidAssemblies(unusualAssemblies, m_RuntimeDetection.GetDotNetRuntimeAssemblyFileInformation(), false);

            var runtimeVersionErrors = FormatRuntimeInformationErrorMessages(validation.ValidationErrors);

            return runtimeVersionErrors;
        }

        private IReadOnlyCollection<AssemblyFileInformation> GetReferencedRuntimeAssemblies(string runtimeFolder)
        {
            // For example, Architecture.X64 becomes "x64", giving a subfolder of
            // TargetFrameworkFolder + "/x64". This string serves as both the sub-folder filter and
            // part of the cache key.
            var rid = RuntimeInformation.OSArchitecture.ToString().ToLower();
            var subfolder = $"{ProjectConst.Common.TargetFrameworkFolder}/{rid}";

            var referencedRuntimeAssemblies = m_AssemblyUtility.GetCachedAssemblies(runtimeFolder, subfolder);

            return referencedRuntimeAssemblies;
        }

        private IReadOnlyList<string> FormatRuntimeInformationErrorMessages(IReadOnlyDictionary<string, string> dic)
        {
            // The keys of the validation error dictionary are passed as package ids. The texts
            // that come back are keyed the same way, so AddVersionIfRequired can look them up per
            // error.
            var packageDependencyChainErrorTexts = m_NugetPackagesService.Value.GetPackageDependencyChainErrorTexts(m_TargetService.Value.CurrentTargetInfo.GeneratedPath, dic.Keys.ToArray());
            return dic.Select(kvp => AddVersionIfRequired(kvp.Value, packageDependencyChainErrorTexts, kvp.Key)).ToArray();
        }

        public override bool Validate()
        {
            // this validation works only with debug level "Deep"

            if (!m_IxEnvironmentService.Value.IsDebugLevelDeep())
            {
                // Without the deep debug level, a message is still added, with the flag set to
                // true rather than the false used for real findings. The build is not blocked.
                m_ErrorListService.Value.AddNewCompilerError(Texts.ValidationErrorWrongDebugLevel, true);
                return true;
            }


            var errorMessages = ValidateOutputFolder();

            if (!errorMessages.Any())
            {
                return true;
            }

            // Every message is reported separately before returning false, so all mismatches show
            // at once instead of only the first.
            errorMessages.Each(AddCompilerError);

            return false;
        }

        private void AddCompilerError(string errorMessage)
        {
            m_ErrorListService.Value.AddNewCompilerError(errorMessage, false);
        }

        private static readonly ILog s_Log = LogManager.GetLogger(typeof(AssemblyVersionValidator));

        private readonly ILazy<ITargetService> m_TargetService;
        private readonly ILazy<IIxEnvironmentService> m_IxEnvironmentService;
        private readonly ILazy<IErrorListService> m_ErrorListService;
        private readonly ILazy<INuGetPackagesService> m_NugetPackagesService;

        private readonly Common.IO.IDirectoryWrapper m_DirectoryWrapper;
        private readonly AssemblyUtility m_AssemblyUtility;
        private readonly IDotNetRuntimeAssemblyProvider m_RuntimeDetection;
        private readonly AssemblyDirectoryProvider m_DirectoryProvider;
        private readonly Func<ProjectAssemblyValidation> m_CreateProjectAssemblyValidation;
    }
}
