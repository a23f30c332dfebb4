/*
 * Collects the platform-factory exports from a lazily built MEF container and turns them into
 * build inputs for a target platform. GetResources gathers the export assemblies and their
 * CopyToOutput files through GetBuildResources. It then writes a Commons.xml candidate list
 * through GetDefinitionPath and CreateDefinitionStorage. Candidates and files are dropped when
 * their feature type is not activated, their CPU architecture does not match, or they do not fit
 * the platform or brand rules. The IAdditionalStorage members expose these lists to callers, and
 * the load, save and delete hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;

using Core.Api.Tools;
using Core.Engine;
using Core.Utilities.Assertion;
using Core.Engine.DI.PlatformFactory;
using log4net;
using System.Xml.Linq;

using Core.Engine.ToolManager;

[Export(typeof(ITool))]
[Export(typeof(IPlatformFactoryService))]
[Export(typeof(IRuntimeToolProvider))]
internal sealed partial class PlatformFactoryTool : PlatformFactoryToolCF, IAdditionalStorage, ICoreTool, IRuntimeToolProvider
{
    /// <summary>
    /// Every dependency is held as a Lazy, so no service is created until its Value is first read
    /// inside a method.
    /// </summary>
    private readonly Lazy<ICoreApplication> coreApplication;
    private readonly Lazy<IMefCatalogService> mefCatalogService;
    private readonly Lazy<IFileLocationService> fileLocationService;
    private readonly Lazy<IFeatureSecurityServiceIde> featureSecurityService;
    private readonly Lazy<ITargetService> targetService;

    /// <summary>
    /// Created on first use by the CompositionContainer property and reused after that.
    /// </summary>
    private CompositionContainer mefContainer;

    private static readonly string[] EmptyArray = Array.Empty<string>();
    private static readonly ILog logger = LogManager.GetLogger(typeof(PlatformFactoryTool));

    /// <summary>
    /// Checks only that each Lazy wrapper is non-null; the wrapped services are not resolved here.
    /// </summary>
    [ImportingConstructor]
    public PlatformFactoryTool(
        Lazy<ICoreApplication> coreApplication,
        Lazy<IMefCatalogService> mefCatalogService,
        Lazy<IFileLocationService> fileLocationService,
        Lazy<IFeatureSecurityServiceIde> featureSecurityService,
        Lazy<ITargetService> targetService)
    {
        Assert.IsNotNull(coreApplication, StringResources.ArgumentNull);
        Assert.IsNotNull(fileLocationService, StringResources.ArgumentNull);

        this.fileLocationService = fileLocationService;
        this.coreApplication = coreApplication;

        Assert.IsNotNull(targetService, StringResources.ArgumentNull);
        Assert.IsNotNull(featureSecurityService, StringResources.ArgumentNull);

        this.featureSecurityService = featureSecurityService;
        Assert.IsNotNull(mefCatalogService, StringResources.ArgumentNull);

        this.mefCatalogService = mefCatalogService;
        this.targetService = targetService;
    }

    protected override IList<FactoryCandidate> GetCandidates<T>()
    {
        return GetCandidatesByOrder<T>(GetFilteredCandidates<T>());
    }

    protected override FactoryCandidate SelectCandidate(IEnumerable<FactoryCandidate> candidates)
    {
        // Prefers the first candidate with at least one design-time usage, keeping the input
        // order; only when none exists does the base class choose.
        var optimal = candidates.FirstOrDefault(c => c.Usages.Any(u => u.ForDesignTime));
        if (optimal is not null)
        {
            return optimal;
        }

        return base.SelectCandidate(candidates);
    }

    private IEnumerable<FactoryCandidate> GetFilteredCandidates<T>(TargetPlatform platform)
    {
        // Keeps candidates with any usage for the requested platform, for simulation, for design
        // time, or for TargetPlatform.None.
        var candidates = GetFilteredCandidates<T>()
                .Where(c => c.Usages.Any(u => u.Platform == platform || u.ForSimulation || u.ForDesignTime || u.Platform == TargetPlatform.None))
                .ToList();

        // Then drops candidates whose every usage is design-time, so a design-time candidate stays
        // only if it also has another kind of usage.
        return candidates.Where(c => c.Usages.All(u => u.ForDesignTime) == false).ToList();
    }

    private static FactoryCandidate GetCandidate<T>(Lazy<T, IPlatformFactoryAttributeMetadataView> lazy)
    {
        var candidate = new FactoryCandidate(
            lazy.Metadata.InstanceType.AssemblyQualifiedName,
            lazy.Metadata.ContractType.AssemblyQualifiedName,
            lazy.Metadata.ExportTypePriorityOrder,
            lazy.Metadata.FeatureType);

        // The metadata arrays are parallel: entry index in CpuArchitecture, ForSimulation and
        // ForDesignTime describes the same usage as Platform[index], so those arrays must be at
        // least as long as Platform.
        for (var index = 0; index < lazy.Metadata.Platform.Length; index++)
        {
            var usage = new FactoryCandidateUsage();
            usage.CpuArchitecture = lazy.Metadata.CpuArchitecture[index];
            usage.ForSimulation = lazy.Metadata.ForSimulation[index];
            usage.ForDesignTime = lazy.Metadata.ForDesignTime[index];
            usage.Platform = lazy.Metadata.Platform[index];
            candidate.AddFactoryCandidateUsage(usage);
        }

        return candidate;
    }

    private string[] GetResources(TargetPlatform platform)
    {
        var resources = new List<string>();

        // Build files come first and the generated definition file is appended last, so the
        // definition path is always the final element.
        resources.AddRange(GetBuildResources(platform));
        var definitionPath = GetDefinitionPath(platform);
        resources.Add(definitionPath);

        return resources.ToArray();
    }

    private string[] GetSimulationFiles(TargetPlatform platform)
    {
        var existingFiles = new List<string>();
        var simulationFiles = new List<string>();

        // Runs GetBuildResources in simulation mode, so only CopyToOutput files marked
        // UseInSimulation are gathered.
        simulationFiles.AddRange(GetBuildResources(platform, true));
        // Only Wasm returns anything, and it returns bare file names rather than full paths; every
        // other platform gets an empty array.
        if (platform == TargetPlatform.Wasm)
        {
            existingFiles.AddRange(simulationFiles.Select(Path.GetFileName));
        }

        return existingFiles.ToArray();
    }

    private string GetDefinitionPath(TargetPlatform platform)
    {
        var candidates = GetFilteredCandidates<object>(platform);

        // The brand name decides the folder: a match puts the file in the target's generated path,
        // and anything else puts it in the temp path. The file name is always Commons.xml.
        var targetPath =
            coreApplication.Value.BrandName == "VNxt5"
                ? Path.Combine(targetService.Value.CurrentTargetInfo.GeneratedPath, "Commons.xml")
                : Path.Combine(targetService.Value.CurrentTargetInfo.TempPath, "Commons.xml");

        // Save overwrites any existing file at this path on every call.
        CreateDefinitionStorage(candidates).Save(targetPath);

        return targetPath;
    }

    private bool HasCandidatePassesFeatureTypeCheck(Type type)
    {
        return featureSecurityService.Value.IsActivated(type);
    }

    /// <summary>
    /// An export without a feature type is always treated as activated.
    /// </summary>
    private bool IsExportActivated<T>(Lazy<T, IPlatformFactoryAttributeMetadataView> lazy)
    {
        if (lazy.Metadata.FeatureType is not null)
        {
            return HasCandidatePassesFeatureTypeCheck(lazy.Metadata.FeatureType);
        }

        return true;
    }

    private XDocument CreateDefinitionStorage(IEnumerable<FactoryCandidate> candidates)
    {
        var xDocument = new XDocument();
        xDocument.Add(new XElement("Candidates"));
        // A candidate is skipped only when it has a feature type that is not activated.
        // ForDesignTime is not written out, so readers of the XML see only Priority, Instance,
        // Contract and each usage's Simulation, Architecture and Platform.
        foreach (var candidate in candidates)
        {
            if (candidate.FeatureType is not null && HasCandidatePassesFeatureTypeCheck(candidate.FeatureType) == false)
            {
                continue;
            }

            var xCandidate = new XElement("Candidate");
            xCandidate.Add(new XAttribute("Priority", candidate.ExportTypePriorityOrder));
            xCandidate.Add(new XAttribute("Instance", candidate.InstanceTypeName));
            xCandidate.Add(new XAttribute("Contract", candidate.ExportTypeName));
            foreach (var usage in candidate.Usages)
            {
                var xUsage = new XElement("Usage");
                xUsage.Add(new XAttribute("Simulation", usage.ForSimulation));
                xUsage.Add(new XAttribute("Architecture", usage.CpuArchitecture));
                xUsage.Add(new XAttribute("Platform", usage.Platform));
                xCandidate.Add(xUsage);
            }

            xDocument.Root.Add(xCandidate);
        }

        return xDocument;
    }

    private IEnumerable<string> GetBuildResources(TargetPlatform platform, bool enableSimulationCheck = false)
    {
        var buildResources = new List<string>();
        var fileNames = new List<string>();
        // Filtering uses the architecture of the current target's terminal, not the architecture
        // of the exports.
        var architecture = targetService.Value.CurrentTargetInfo.TerminalDescription.CpuArchitecture;
        IEnumerable<Lazy<object, IPlatformFactoryAttributeMetadataView>> allExports = CompositionContainer.GetExports<object, IPlatformFactoryAttributeMetadataView>(PlatformFactoryAttribute.PlatformFactoryContractName);
        allExports = GetFilteredExports<object>(allExports);
        // An export stays if any of its usages is for simulation, or if it lists the requested
        // platform or TargetPlatform.None.
        allExports = allExports
            .Where(l => l.Metadata.ForSimulation.Any(v => v) || l.Metadata.Platform.Contains(platform) || l.Metadata.Platform.Contains(TargetPlatform.None))
            .ToArray();
        foreach (var lazy in allExports)
        {
            var export = lazy.Metadata.InstanceType;
            // Outside the matched brand, and only when not in simulation mode, the export's own
            // assembly is added and replaces any path with the same file name.
            if (coreApplication.Value.BrandName != "VNxt5" && enableSimulationCheck == false)
            {
                LoadFile(new Uri(export.Assembly.CodeBase).LocalPath, fileNames, buildResources, true);
            }

            var customAttributes = export.GetCustomAttributes(typeof(CopyToOutputAttribute), false);
            for (var index = 0; index < customAttributes.Length; index++)
            {
                var customAttribute = (CopyToOutputAttribute)customAttributes[index];
                if (enableSimulationCheck && customAttribute.UseInSimulation == false)
                {
                    continue;
                }

                // HasFlag means the attribute's architecture flags must include every bit of the
                // target architecture.
                if (customAttribute.CpuArchitecture.HasFlag(architecture) == false)
                {
                    continue;
                }

                if (coreApplication.Value.BrandName == "VNxt5" && customAttribute.IncludeInVNext == false)
                {
                    continue;
                }

                // A platform-specific copy of the file is looked up only when the export lists the
                // requested platform, and it replaces an earlier entry with the same name.
                if (lazy.Metadata.Platform.Contains(platform))
                {
                    var buildFile = fileLocationService.Value.GetFilePath(customAttribute.FileName);
                    LoadFile(buildFile, customAttribute.FileName);
                    LoadFile(buildFile, fileNames, buildResources, true);
                }

                // For exports with no simulation usage, the platform-neutral copy is added only
                // when a real platform was requested and the export also lists
                // TargetPlatform.None.
                if (lazy.Metadata.ForSimulation.Any(v => v) == false)
                {
                    if (platform == TargetPlatform.None)
                    {
                        continue;
                    }

                    if (lazy.Metadata.Platform.Contains(TargetPlatform.None) is false)
                    {
                        continue;
                    }
                }

                // The neutral copy is added without replacement, so a platform-specific file
                // already collected under the same name is kept.
                var buildFileForCurrentConfiguration = fileLocationService.Value.GetFilePath(customAttribute.FileName, TargetPlatform.None, TargetPlatformVersion.None, CpuArchitecture.AnyCPU);
                LoadFile(buildFileForCurrentConfiguration, customAttribute.FileName);
                LoadFile(buildFileForCurrentConfiguration, fileNames, buildResources, false);
            }

        }

        // Duplicate paths that differ only in letter case are collapsed.
        return buildResources.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
    }

    /// <summary>
    /// Does nothing when a path was found; for a null or empty path it only logs the missing file
    /// name and adds nothing.
    /// </summary>
    private static void LoadFile(string buildFile, string fileName)
    {
        if (string.IsNullOrEmpty(buildFile) == false)
        {
            return;
        }

        var message = string.Format(CultureInfo.InvariantCulture, "{0} not found.", fileName);
        logger.Info("Fake Assembly for Simulation.");
        logger.Info(message);
    }

    private static void LoadFile(string buildFile, List<string> fileNames, List<string> buildResources, bool replaceExistingFile)
    {
        // Entries are matched by file name alone. For example, if the list holds C:\a\X.dll and
        // the new path is D:\b\X.dll, replace true swaps in D:\b\X.dll at the same index and
        // replace false keeps C:\a\X.dll.
        var filename = Path.GetFileName(buildFile);
        // fileNames is scratch space that is rebuilt from buildResources on each call, so it
        // always mirrors the current list before the lookup.
        fileNames.Clear();
        fileNames.AddRange(buildResources.Select(Path.GetFileName));
        // IndexOf uses ordinal, case-sensitive comparison, so names that differ only in case are
        // both added here.
        var index = fileNames.IndexOf(filename);

        if (index >= 0)
        {
            if (replaceExistingFile)
            {
                buildResources[index] = buildFile;
            }

            return;
        }

        buildResources.Add(buildFile);
    }

    private CompositionContainer CompositionContainer
    {
        get
        {
            // Double-checked: the container is built at most once under ContainerLock, and later
            // reads skip the lock.
            if (mefContainer is null)
            {
                lock (ContainerLock)
                {
                    if (mefContainer is null)
                    {
                        CreateContainer();
                    }
                }
            }

            return mefContainer;
        }
    }

    private void CreateContainer()
    {
        mefContainer = mefCatalogService.Value.CreateContainer();
    }

    /// <summary>
    /// Load, Save and Delete have empty bodies.
    /// </summary>
    void IAdditionalStorage.Load(string name, string path)
    {
    }

    void IAdditionalStorage.Save(string name, string path)
    {
    }

    void IAdditionalStorage.Delete(string name, string path)
    {
    }

    string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform platform)
    {
        return EmptyArray;
    }

    /// <summary>
    /// The name and path arguments are ignored; the result depends only on the platform and the
    /// current target.
    /// </summary>
    string[] IAdditionalStorage.GetBuildFiles(string fullName, string path, TargetPlatform platform)
    {
        return GetResources(platform);
    }

    string[] IAdditionalStorage.GetBuildDirectories(string fullName, string path, TargetPlatform platform)
    {
        return EmptyArray;
    }

    string[] IAdditionalStorage.GetFilesToIgnore(string fullName, TargetPlatform platform)
    {
        return EmptyArray;
    }

    string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform platform)
    {
        return GetSimulationFiles(platform);
    }

    /// <summary>
    /// Reports the base type PlatformFactoryToolCF as the single runtime tool.
    /// </summary>
    IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
    {
        get
        {
            yield return typeof(PlatformFactoryToolCF);
        }
    }
}
