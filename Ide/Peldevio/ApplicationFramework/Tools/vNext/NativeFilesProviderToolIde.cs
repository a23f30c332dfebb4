/*
 * Declares a tool that supplies five native project files under Native/Ble, each tagged with the
 * BlePrj item group. The list is built in Init, so Init must run before either build-file query.
 * GetBuildFiles returns only the paths, and only when UseNetCoreSdk reports true; otherwise it
 * returns an empty array. GetBuildFileInfos returns the path and group pairs without that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using System.IO;
using Core.Api.Platform;
using Core.Api.Utilities;
using Core.Api.DI;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.vNext;

/// <summary>
/// Pairs a relative build file path with the name of the item group it belongs to.
/// </summary>
public class BuildFileInfo
{
    private readonly string fileName;

    private readonly string itemGroup;

    public string FileName => fileName;

    public string ItemGroup => itemGroup;

    public BuildFileInfo(string fileName, string itemGroup)
    {
        this.fileName = fileName;
        this.itemGroup = itemGroup;
    }
}

[PeldevioTool]
public sealed class NativeFilesProviderToolIde : ToolBaseIde, IAdditionalStorageExtended, IAdditionalStorage
{
    private readonly ILazy<ISystemGenerationService> systemGenerationService;

    private List<BuildFileInfo> buildFileInfos;

    public NativeFilesProviderToolIde()
        : this(GetServiceLazy<ISystemGenerationService>())
    {
    }

    private NativeFilesProviderToolIde(ILazy<ISystemGenerationService> serviceProvider)
    {
        Assert.IsNotNull(serviceProvider, "serviceProvider");
        systemGenerationService = serviceProvider;
    }

    protected override void Init()
    {
        base.Init();
        // Path.Combine uses the host's separator; on Windows, for example, the first entry becomes
        // Native\Ble\Ble.vcxproj.
        buildFileInfos = [new BuildFileInfo(Path.Combine("Native", "Ble", "Ble.vcxproj"), "BlePrj"), new BuildFileInfo(Path.Combine("Native", "Ble", "EnDecoding.vcxproj"), "BlePrj"), new BuildFileInfo(Path.Combine("Native", "Ble", "Internals.vcxproj"), "BlePrj"), new BuildFileInfo(Path.Combine("Native", "Ble", "Mass.vcxproj"), "BlePrj"), new BuildFileInfo(Path.Combine("Native", "Ble", "UploadDownload.vcxproj"), "BlePrj")];
    }

    protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
        if (!systemGenerationService.Value.UseNetCoreSdk())
        {
            return Array.Empty<string>();
        }
        List<BuildFileInfo> list = buildFileInfos;
        // ToArray returns a new array, so callers cannot change the stored list through it.
        return list.Select(file => file.FileName).ToArray();
    }

    BuildFileInfo[] IAdditionalStorageExtended.GetBuildFileInfos(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
        return buildFileInfos.ToArray();
    }
}
