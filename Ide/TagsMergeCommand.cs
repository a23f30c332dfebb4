/*
 * Merges tag controller XML files from an extension into a template project and returns the list
 * of files to merge. Execute walks each extension controller file and sorts it into one of two
 * cases. A new extension controller is queued with its config file, and its runtime-settings entry
 * is copied into the template's runtime settings. If a template controller already has the same
 * file name, a warning is issued instead. Any other file is matched by file name to a template
 * controller, which receives the extension's data items if public and is queued with its config
 * file.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

/// <summary>
/// Exported under three contracts, so the same class can be resolved as a general merge command or
/// as a tags command.
/// </summary>
[ExportMergeCommand(typeof(IMergeCommand), typeof(TagsMergeCommand), typeof(ITagsCommand))]
internal class TagsMergeCommand : ITagsCommand, IMergeCommand
{
    private readonly IControllersExtractor controllerExtractor;
    private readonly ITagsSettings tagsSettings;
    private readonly IControllerRunTimeSettingsExtractor controllerRunTimeSettingsExtractor;
    private readonly IFileInfoFactory fileInfoFactory;

    [ImportingConstructor]
    public TagsMergeCommand(
        IControllersExtractor controllersExtractor,
        IControllerRunTimeSettingsExtractor controllerRunTimeSettingsExtractor,
        ITagsSettings tagsSettings,
        IFileInfoFactory ioFactory)
    {
        this.controllerExtractor = controllersExtractor;
        this.tagsSettings = tagsSettings;
        this.controllerRunTimeSettingsExtractor = controllerRunTimeSettingsExtractor;
        fileInfoFactory = ioFactory;
    }

    public MergeResult Execute()
    {
        var mergeResult = new MergeResult();

        foreach (var xmlFile in this.tagsSettings.ExtensionControllerFiles)
        {
            var controllerFile = xmlFile;

            // Extension-only controllers take this branch; every other file is treated as an
            // extension of an existing template controller further below.
            if (this.controllerExtractor.IsExtenstionControllerFile(controllerFile.XmlFile))
            {
                // Only file names are compared, so controllers in different folders still clash.
                // The == comparison is case-sensitive.
                if (this.tagsSettings.TempleteControllerFiles.Any(s => Path.GetFileName(s.Path) == Path.GetFileName(controllerFile.Path)))
                {
                    mergeResult.AddMergeResultStatus(
                        MergeResultStatusSeverity.Warning,
                        ProjectMergeTextsIde.ControllersWithSameName0.CurrentCultureFormat(
                            Path.GetFileName(controllerFile.Path)));

                    // The clashing controller is neither merged nor registered in runtime
                    // settings.
                    continue;
                }

                // Updates the template runtime-settings XML in memory; that file is queued once
                // after the loop.
                this.AddAttributeController(controllerFile);

                mergeResult.AddFileToMerge(controllerFile);

                // The config file sits beside the controller: the same path with its extension
                // replaced.
                mergeResult.AddFileToMerge(
                    this.fileInfoFactory.CreateFileInfo(
                        Path.ChangeExtension(controllerFile.Path, FileInfo.ControllerConfigFileExtension)));

                continue;
            }

            var controller = this.tagsSettings.TempleteControllerFiles.FirstOrDefault(s => Path.GetFileName(s.Path) == Path.GetFileName(controllerFile.Path));

            // Files with no template counterpart are dropped without a warning.
            if (controller == null)
            {
                continue;
            }

            this.AddExtensionDataItems(controller, controllerFile);
            mergeResult.AddFileToMerge(controller);

            mergeResult.AddFileToMerge(
                this.fileInfoFactory.CreateFileInfo(
                    Path.ChangeExtension(controller.Path, FileInfo.ControllerConfigFileExtension)));
        }
        // Queued unconditionally, even if no controller was added, so the list always holds at
        // least this file.
        mergeResult.AddFileToMerge(this.tagsSettings.TemplateControllerRunTimeSettingsFile);

        return mergeResult;
    }

    /// <summary>
    /// The first parameter is the template controller and the second the extension file. Data items
    /// flow from the extension into the template, and only when the template controller is public.
    /// </summary>
    private void AddExtensionDataItems(XmlFileInfo controllerFileInfo, XmlFileInfo controllerFile)
    {
        if (this.controllerExtractor.IsPublicController(controllerFileInfo.XmlFile))
        {
            this.controllerExtractor.AddExtensionDataItemsToTemplateController(controllerFile.XmlFile, controllerFileInfo.XmlFile);
        }
    }

    private void AddAttributeController(XmlFileInfo controllerFile)
    {

        var controllerName = this.controllerExtractor.GetControllerName(controllerFile.XmlFile);

        // Takes the first runtime-settings entry whose controller name matches the name read from
        // the extension controller's XML.
        var controller = this.controllerRunTimeSettingsExtractor.GetControllers(this.tagsSettings.ExtensionControllerRunTimeSettingsFile.XmlFile)
            .FirstOrDefault(s => this.controllerRunTimeSettingsExtractor.GetControllerName(s) == controllerName);

        this.controllerRunTimeSettingsExtractor.AddController(this.tagsSettings.TemplateControllerRunTimeSettingsFile.XmlFile, controller);
    }
}
