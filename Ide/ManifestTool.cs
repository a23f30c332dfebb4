/*
 * Adds a generated tool manifest to the project build output. When the build asks for build files,
 * it collects the runtime tool types from the runtime tool service, writes them to a Tools.xml
 * file and returns that file's path. The other additional-storage members either do nothing or
 * return an empty array. All three services arrive as lazy imports, so none is resolved until a
 * manifest is built or the runtime tool service is requested through the owning container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

/// <summary>
/// Exported under the ITool contract, so the composition container creates it as a tool.
/// </summary>
[Export(typeof(Core.Api.Tools.ITool))]
internal sealed class ManifestTool : Core.Engine.Utilities.ToolIde, Core.Api.ProjectOutput.IAdditionalStorage
{
    /// <summary>
    /// One shared zero-length array is returned by every storage query that adds nothing, so no new
    /// array is allocated per call.
    /// </summary>
    private static readonly string[] EmptyStrings = new string[0];

    /// <summary>
    /// The application.
    /// </summary>
    private readonly Lazy<Core.Api.Application.ICoreApplication> application;

    /// <summary>
    /// The runtime tool service.
    /// </summary>
    private readonly Lazy<Core.Api.RuntimeControl.IRuntimeToolService> runtimeToolService;

    /// <summary>
    /// The target service.
    /// </summary>
    private readonly Lazy<Core.Api.ProjectTarget.ITargetService> targetService;

    /// <summary>Initializes a new instance of the <see cref="ManifestTool" /> class.</summary>
    /// <param name="application">The application.</param>
    /// <param name="runtimeToolService">The runtime tool service.</param>
    /// <param name="targetService">The target service.</param>
    [ImportingConstructor]
    public ManifestTool(
        Lazy<Core.Api.Application.ICoreApplication> application,
        Lazy<Core.Api.RuntimeControl.IRuntimeToolService> runtimeToolService,
        Lazy<Core.Api.ProjectTarget.ITargetService> targetService)
        : base()
    {
        // Each lazy import is checked for null before it is stored; the empty message gives no
        // extra text on failure.
        Core.Utilities.Assertion.Assert.IsNotNull(application, string.Empty);
        Core.Utilities.Assertion.Assert.IsNotNull(runtimeToolService, string.Empty);
        Core.Utilities.Assertion.Assert.IsNotNull(targetService, string.Empty);
        this.runtimeToolService = runtimeToolService;
        this.targetService = targetService;
        this.application = application;
    }

    /// <summary>
    /// Registers the services of this instance.
    /// </summary>
    public override void RegisterServices()
    {
        // The base helper returns without registering if Owner is still null. Otherwise the
        // container gets a callback, so the runtime tool service is only resolved when it is first
        // requested.
        RegisterServiceLazy(runtimeToolService);
    }

    /// <summary>
    /// Creates the configuration file.
    /// </summary>
    /// <returns>The created configuration file path.</returns>
    private string CreateConfigurationFile()
    {
        // An empty tool list means no manifest at all. An empty string is returned instead of a
        // path, which GetBuildFiles checks by length.
        List<Type> toolTypes = runtimeToolService.Value.GetToolsRequiredInRuntime().ToList();
        if (!toolTypes.Any())
        {
            return string.Empty;
        }

        bool useGeneratedPath = Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IBrandService>().BrandName == "Jalvelix";
        // The file goes into the current target's generated folder only when the brand service
        // reports one particular brand name. Otherwise it goes into the system temp folder. In
        // both cases an existing Tools.xml at that place is overwritten.
        string path = Path.Combine(useGeneratedPath ? targetService.Value.CurrentTargetInfo.GeneratedPath : Path.GetTempPath(), "Tools.xml");
        ToolManifestWriter writer = new ToolManifestWriter();
        // Any write failure comes back as an ApplicationException and leaves GetBuildFiles
        // unhandled.
        writer.WriteManifest(path, toolTypes);
        return path;
    }

    void Core.Api.ProjectOutput.IAdditionalStorage.Load(string basePath, string name)
    {
    }

    void Core.Api.ProjectOutput.IAdditionalStorage.Save(string basePath, string name)
    {
    }

    void Core.Api.ProjectOutput.IAdditionalStorage.Delete(string basePath, string name)
    {
    }

    string[] Core.Api.ProjectOutput.IAdditionalStorage.GetReferencedAssemblies(Core.Api.Platform.TargetPlatform platform)
    {
        return EmptyStrings;
    }

    string[] Core.Api.ProjectOutput.IAdditionalStorage.GetBuildFiles(string basePath, string name, Core.Api.Platform.TargetPlatform platform)
    {
        List<string> files = new List<string>();
        // The manifest is rewritten on every call. Its path is returned only when it is non-empty
        // and the file now exists, so with no runtime tools the result is an empty array.
        string configurationFile = CreateConfigurationFile();
        if (configurationFile.Length > 0 && File.Exists(configurationFile))
        {
            files.Add(configurationFile);
        }

        return files.ToArray();
    }

    string[] Core.Api.ProjectOutput.IAdditionalStorage.GetBuildDirectories(string basePath, string name, Core.Api.Platform.TargetPlatform platform)
    {
        return EmptyStrings;
    }

    string[] Core.Api.ProjectOutput.IAdditionalStorage.GetFilesToIgnore(string basePath, Core.Api.Platform.TargetPlatform platform)
    {
        return EmptyStrings;
    }

    string[] Core.Api.ProjectOutput.IAdditionalStorage.GetSimulationFiles(Core.Api.Platform.TargetPlatform platform)
    {
        return EmptyStrings;
    }
}
