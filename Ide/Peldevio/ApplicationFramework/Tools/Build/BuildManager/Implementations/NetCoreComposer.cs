/*
 * Specializes the base composer's build pipeline for .NET Core projects by sending project
 * creation, file registration and final saving through one NetCoreProjectContainer, obtained by
 * casting the injected project container and shared by every override. PrepareProject creates and
 * configures the project and returns its .csproj path. FinalizeAsync unpacks files, includes
 * drivers, saves the project and then defers to the base finalization. Dispose releases the
 * container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common.Constants;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations;

internal class NetCoreComposer : BaseComposer
{
    private const string CsprojExtension = ".csproj";

    private readonly NetCoreProjectContainer _netProjectContainer;

    /// <summary>
    /// Resolves each service lazily from the service container and passes null for the code-file
    /// generator and the resource generator.
    /// </summary>
    public NetCoreComposer(IProjectContainer projectContainer) : this(projectContainer
        , ServiceContainerCF.GetServiceLazy<IBuildFilesHandler>()
        , ServiceContainerCF.GetServiceLazy<ITargetService>()
        , ServiceContainerCF.GetServiceLazy<IStorageTableVersionsServiceIde>()
        , ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>()
        , null
        , null
        , ServiceContainerCF.GetServiceLazy<IBuildEncryptionService>()
        , ServiceContainerCF.GetServiceLazy<IControllerManagerService>()
    ) { }

    public NetCoreComposer(IProjectContainer projectContainer, ILazy<IBuildFilesHandler> buildFilesHandler, ILazy<ITargetService> targetService
, ILazy<IStorageTableVersionsServiceIde> storageTableVersionsService, ILazy<IOpcClientServiceIde> lazyOpcClientService, ICodeFileGenerator codeFileGenerator, IResourceGenerator resourceGenerator, ILazy<IBuildEncryptionService> buildEncryptionService, ILazy<IControllerManagerService> controllerManager) 
        : base(buildFilesHandler, targetService, storageTableVersionsService, lazyOpcClientService, codeFileGenerator, resourceGenerator, buildEncryptionService, controllerManager)
    {
        // The cast gives every override direct access to the .NET Core container's members.
        _netProjectContainer = Assert.CastNotNull<NetCoreProjectContainer>(projectContainer);
    }

    protected override void AddAdditionalFiles()
    {
        base.AddAdditionalFiles();
        _netProjectContainer.AddAdditionalFilesToProject();
    }

    protected override void AddFilesAsGroup(System.Action action)
    {
        // The action runs first, so the files it adds are already present when the container
        // groups the added content.
        action.Invoke();
        _netProjectContainer.AddContentToGroup();
    }

    protected override async Task FinalizeAsync(string projectFileName)
    {
        // Cabinet files are unpacked into the build files path before drivers are handled, and the
        // controller file names are read once and then used both to include drivers and to delete
        // the matching project DLLs.
        await _netProjectContainer.UnpackCabinetFilesAsync(CurrentTargetInfo.BuildFilesPath);
        var driverNames = GetControllerFileNames();
        _netProjectContainer.IncludeDrivers(driverNames);
        _netProjectContainer.DeleteProjectDll(driverNames);
        // Simulation files from the tools are added only when the base platform is Windows.
        if (BaseId == Core.Api.Platform.TargetPlatform.Windows)
        {
            BuildFilesHandler.Value.AddSimulationFilesFromTools(CurrentTargetInfo, m_Target);
        }

        // Temp files are removed before the project is saved, and the storage table versions file
        // is written to the generated path before the base finalization runs last.
        BuildFilesHandler.Value.DeleteProjectTempFiles(TargetService.Value.CurrentTargetInfo.BuildFilesPath);
        _netProjectContainer.SaveProject(projectFileName);
        StorageTableVersionsService.Value.SerializeStorageTableVersionsFile(TargetService.Value.CurrentTargetInfo.GeneratedPath);
        await base.FinalizeAsync(projectFileName);
    }

    protected override void GenerateAndAddToProject(IProjectItem projectItem)
    {
        CodeFileGenerator.GenerateCodeFile(projectItem);
        _netProjectContainer.AddToProject(projectItem, CodeFileGenerator);
    }

    protected override string GetCsprojPath()
    {
        return CurrentTargetInfo.GeneratedPath;
    }

    protected override bool PrepareDirectories()
    {
        return base.PrepareDirectories();
    }

    protected override string PrepareProject(string projectName, WarningsBehavior warningsBehavior, NuGetPackageSources packageSource, IReadOnlyCollection<IPackageReference> packageReferences)
    {
        _netProjectContainer.CreateNewProject(m_Target.ProjectFileName, CurrentTargetInfo, m_Target);
        _netProjectContainer.AddPackageReferencesToAssembly(packageReferences);
        _netProjectContainer.ConfigureProject(warningsBehavior, packageSource);
        // The project is created under m_Target.ProjectFileName, but the returned path uses
        // projectName; for example, projectName "App" gives "App.csproj" inside the generated
        // path.
        return Path.Combine(TargetService.Value.CurrentTargetInfo.GeneratedPath, projectName + CsprojExtension);
    }

    protected override void Dispose(bool disposing)
    {
        // disposedValue makes repeated calls do nothing, and the container is disposed only when
        // disposing is true.
        if (!disposedValue)
        {
            if (disposing)
            {
                _netProjectContainer.Dispose();
            }
            disposedValue = true;
        }
    }
}
