/*
 * Merges identity and top-level settings between an extension project file and a template project
 * file and returns a MergeResult. Execute first compares terminal resolution and rotation, which
 * can only add warnings. It then runs a chain of modifier updates in a fixed order. A failing
 * update adds one warning and returns at once, leaving the later updates undone and the template
 * file unmarked. Only when every step succeeds is the template project file flagged as merged and
 * listed in the result's merged files.
 */
#region Using Directives

using System;
using System.ComponentModel.Composition;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;

#endregion



[ExportMergeCommand(typeof(IMergeCommand), typeof(ProjectSettingsMergeCommand), typeof(IProjectFileCommand))]
internal class ProjectSettingsMergeCommand : IProjectFileCommand
{
    private readonly IProjectFileSettings settings;
    private readonly IProjectFileExtractor extractor;
    private readonly IProjectFileModifier modifier;
    /// <summary>
    /// Value is read only in CheckTerminalCompatibility, so the service is resolved on first use
    /// there rather than at construction.
    /// </summary>
    private readonly ILazy<ICreateNewProjectWizardService> createNewProjectWizardService;

    /// <summary>
    ///     Creates the merge command with the specified parameters
    /// </summary>
    /// <param name="settings">The project file settings</param>
    /// <param name="extractor">The project file extractor</param>
    /// <param name="modifier">The project file modifier</param>
    [ImportingConstructor]
    public ProjectSettingsMergeCommand(
        IProjectFileSettings settings,
        IProjectFileExtractor extractor,
        IProjectFileModifier modifier)
        : this(settings, extractor, modifier, ServiceContainerCF.GetServiceLazy<ICreateNewProjectWizardService>())
    {
    }


    /// <summary>
    /// Lets the wizard service be passed in; the importing constructor obtains it lazily from
    /// ServiceContainerCF.
    /// </summary>
    public ProjectSettingsMergeCommand(
        IProjectFileSettings settings,
        IProjectFileExtractor extractor,
        IProjectFileModifier modifier,
        ILazy<ICreateNewProjectWizardService> createNewProjectWizardService)
    {
        this.settings = settings;
        this.modifier = modifier;
        this.createNewProjectWizardService = createNewProjectWizardService;
        this.extractor = extractor;
    }



    private void CheckTerminalCompatibility(MergeResult result)
    {
        // While a new project is being created, the terminal check is skipped entirely and adds no
        // statuses.
        if (createNewProjectWizardService.Value.IsCreatingNewProject)
        {
            return;
        }

        string templateResolution = extractor.GetTerminalResolution(settings.TemplateTerminalFile.XmlFile);
        string extensionResolution = extractor.GetTerminalResolution(settings.ExtensionTerminalFile.XmlFile);
        string templateRotation = extractor.GetTerminalRotation(settings.TemplateTerminalFile.XmlFile);
        string extensionRotation = extractor.GetTerminalRotation(settings.ExtensionTerminalFile.XmlFile);

        // Values are compared as strings with ordinal equality, so any textual difference,
        // including null on only one side, yields a warning. The two checks run independently and
        // can produce two warnings. Each message receives the extension value first and the
        // template value second.
        if (templateResolution != extensionResolution)
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                string.Format(ProjectMergeTextsIde.ExtensionAndProjectResolutionMismatch, extensionResolution, templateResolution));
        }

        if (templateRotation != extensionRotation)
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                string.Format(ProjectMergeTextsIde.ExtensionAndProjectRotationMismatch, extensionRotation, templateRotation));
        }
    }



    public MergeResult Execute()
    {
        var result = new MergeResult();

        // mergeResult is the same object as result, so statuses added through either name end up
        // in the returned result.
        var mergeResult = result;

        // Mismatches found here only warn; they never stop the merge steps below.
        CheckTerminalCompatibility(mergeResult);

        // The template's own GUID is read and passed to UpdateTemplateGuid before the next step
        // passes the extension's GUID to UpdateGuid for the same template file.
        if (!modifier.UpdateTemplateGuid(settings.TemplateProjectFile, extractor.GetProjectGuid(settings.TemplateProjectFile)))
        {
            mergeResult.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.TemplateProjectGuid));

            // Returning here skips every later step, so path, name, title and startup screen are
            // not copied and the file is not recorded as merged.
            return result;
        }

        if (!modifier.UpdateGuid(settings.TemplateProjectFile, extractor.GetProjectGuid(settings.ExtensionProjectFile)))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.ExtensionProjectGuid));

            return result;
        }

        if (!modifier.CopyFilenameAttributeValue(settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.ProjectPath));

            return result;
        }

        if (!modifier.CopyNameAttributeValue(settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.ProjectName));

            return result;
        }

        if (!modifier.CopyMainScreenTitleAttributeValue(settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.MainScreenTitle));

            return result;
        }

        // When the flag is false, the && short-circuits: the copy is not attempted, no warning is
        // added, and the method still reaches the success path.
        if (settings.TemplateProjectSettings.ExtensionProjectSetsStartupScreen
            && !modifier.CopyStartupScreenAttributeValue(settings.ExtensionProjectFile, settings.TemplateProjectFile))
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.UnableToUpdate0OnProject.CurrentCultureFormat(
                    ApplicationFrameworkExtensionTexts.StartupScreen));

            return result;
        }

        // Reached only when every preceding step returned true; this is the only place the
        // template project file is marked merged and added to MergedFiles.
        settings.TemplateProjectFile.HasBeenMerged = true;
        result.MergedFiles.Add(settings.TemplateProjectFile);

        return result;
    }
}
