/*
 * Copies a fixed set of system-tab settings between two project files when the template project
 * settings allow it, and reports the outcome as a MergeResult. Execute checks one template flag,
 * then CopySystemTabSettings drives a sequence of small helpers. Each helper calls the project
 * file modifier with the extension project file first and the template project file second. A
 * failed step only adds a warning and never stops the sequence, so one run can report several
 * warnings. Designer and device manager copies can also hand back a file path, which is queued on
 * the result for a later merge.
 */
using System;
using System.ComponentModel.Composition;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Peldevio.ApplicationFramework.Tools.SNTP;
using Peldevio.ApplicationFramework.Tools.WebServer;

[ExportMergeCommand(typeof(IMergeCommand), typeof(ProjectComponentsMergeCommand), typeof(IProjectFileCommand))]
internal class ProjectComponentsMergeCommand : IProjectFileCommand
{
    private readonly IProjectFileSettings settings;
    private readonly IProjectFileExtractor extractor;
    private readonly IProjectFileModifier modifier;
    private readonly ILazy<ICreateNewProjectWizardService> createNewProjectWizardService;
    /// <summary>
    /// Turns the paths returned by the designer and device manager copies into file infos that are
    /// queued on the result.
    /// </summary>
    private readonly IFileInfoFactory fileInfoFactory;

    /// <summary>
    ///     Creates the merge command with the specified parameters
    /// </summary>
    /// <param name="settings">The project file settings</param>
    /// <param name="extractor">The project file extractor</param>
    /// <param name="modifier">The project file modifier</param>
    /// <param name="fileInfoFactory">The factory that creates file infos for files to merge</param>
    [ImportingConstructor]
    public ProjectComponentsMergeCommand(
        IProjectFileSettings settings,
        IProjectFileExtractor extractor,
        IProjectFileModifier modifier,
        IFileInfoFactory fileInfoFactory)
        : this(settings, extractor, modifier, ServiceContainerCF.GetServiceLazy<ICreateNewProjectWizardService>(), fileInfoFactory)
    {
    }


    /// <summary>
    /// Takes the wizard service directly; the importing constructor instead supplies it as a lazy
    /// lookup from ServiceContainerCF.
    /// </summary>
    public ProjectComponentsMergeCommand(
        IProjectFileSettings settings,
        IProjectFileExtractor extractor,
        IProjectFileModifier modifier,
        ILazy<ICreateNewProjectWizardService> createNewProjectWizardService,
        IFileInfoFactory fileInfoFactory)
    {

        this.settings = settings;
        this.createNewProjectWizardService = createNewProjectWizardService;
        this.modifier = modifier;
        this.extractor = extractor;
        this.fileInfoFactory = fileInfoFactory;

    }

    public MergeResult Execute()
    {
        var result = new MergeResult();

        // When this flag is false nothing is copied and the new, empty result is returned as is.
        if (settings.TemplateProjectSettings.ExtensionProjectControlsSystemTab)
        {
            CopySystemTabSettings(result);
        }

        return result;
    }



    private void CopyNamedAttribute(MergeResult result, string name)
    {
        // A false return from the modifier becomes a warning naming the attribute, and the caller
        // moves on to its next step either way.
        if (!modifier.CopyNamedAttributeValue(name, settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(name));
        }
    }



    private void CopyNamedElement(MergeResult result, string name)
    {
        // Works like CopyNamedAttribute but copies a named element value instead of an attribute,
        // and reports failure with the same warning text.
        if (!modifier.CopyNamedElementValue(name, settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(name));
        }
    }



    private void CopyRootComponentDesigner<T>(MergeResult result)
    {
        string designerFile = null;

        // designerFile starts null and is set through ref by the modifier. On success with a path,
        // that file is queued for merging; on success with null, nothing is added. On failure the
        // warning names the type, for example SntpClientRootComponent.
        if (!modifier.CopyDesigner<T>(ref designerFile, settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(typeof(T).Name));
        }
        else if (designerFile != null)
        {
            result.AddFileToMerge(fileInfoFactory.CreateFileInfo(designerFile));
        }
    }



    private void CopyDeviceManager(MergeResult result)
    {
        string deviceManagerFile = null;

        // Follows the same pattern as CopyRootComponentDesigner, but the warning names
        // DeviceManagerProjectItem.
        if (!modifier.CopyDeviceManagerProjectItem(ref deviceManagerFile, settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    typeof(DeviceManagerProjectItem).Name));
        }
        else if (deviceManagerFile != null)
        {
            result.AddFileToMerge(fileInfoFactory.CreateFileInfo(deviceManagerFile));
        }
    }



    private void CopySystemTabSettings(MergeResult result)
    {
        // Steps run in this fixed order and each one reports on its own, so a failure on one
        // attribute does not skip the ones after it.
        CopyNamedAttribute(result, "AutoLogon");
        CopyNamedAttribute(result, "WelcomeScreenMessage");
        CopyNamedAttribute(result, "CloseSplashScreenAtStartup");
        CopyNamedAttribute(result, "MainScreenTitle");

        CopyRootComponentDesigner<SntpClientRootComponent>(result);

        CopyNamedAttribute(result, "SoftKeyboardStartOption");
        CopyNamedAttribute(result, "SoftKeyboardStartScreen");
        CopyNamedAttribute(result, "SoftkeyboardDockLocation");
        CopyNamedAttribute(result, "TagImportAllowOverwrite");

        CopyNamedElement(result, "TagImportImportDescription");
        CopyNamedElement(result, "TagImportImportEngineeringUnits");
        CopyNamedElement(result, "TagImportImportInitialValue");

        // Each root component designer copy may add a file to merge on top of the copied values.
        CopyRootComponentDesigner<WebServerRootComponent>(result);
        CopyRootComponentDesigner<OpcUaServerRootComponent>(result);

        CopyDeviceManager(result);

        CopyNamedAttribute(result, "TagImportAllowAutoGenerateTags");
    }
}
