/*
 * Merges an extension project's tag data into the template project's tags file and records errors
 * and warnings in a MergeResult. Execute runs fixed stages in order: updating data items,
 * reconciling poll groups position by position, copying extension-marked index registers, triggers
 * and tags into the template, and, when a feature is activated, raising low poll group intervals.
 * Duplicate poll group names end the run early, so the template tags file is then not added for
 * merging. The injected extractor, settings and project file extractor are shared by every stage.
 */
using System.Collections.Generic;
using System;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;
using System.Linq;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Commands;

[ExportMergeCommand(typeof(IMergeCommand), typeof(TagsMergeCommand2), typeof(ITagsCommand))]
class TagsMergeCommand2 : ITagsCommand, IMergeCommand
{
    readonly ITagsExtractor _tagsExtractor;
    readonly ITagsSettings _tagsSettings;
    readonly IProjectFileExtractor _projectFileExtractor;

    [ImportingConstructor]
    public TagsMergeCommand2(ITagsExtractor tagsExtractor, ITagsSettings settings, IProjectFileExtractor projectFileExtractor)
    {
        _tagsExtractor = tagsExtractor;
        _projectFileExtractor = projectFileExtractor;
        _tagsSettings = settings;
    }

    public MergeResult Execute()
    {
        var mergeResult = new MergeResult();

        // Get templateTag/extensionTag files
        var templateTagsFile = _tagsSettings.TemplateTagsFile;
        var extensionTagsFile = _tagsSettings.ExtensionTagsFile;

        MergeCommand_MergeTags(templateTagsFile, extensionTagsFile, mergeResult);

        // When the template ends up with duplicate poll group names, the errors are already
        // recorded, and the group copies, interval check and AddFileToMerge are all skipped.
        if (!MergeCommand_MergePollGroups(mergeResult))
        {
            return mergeResult;
        }

        MergeCommand_AddTagsGroup(TagsExtractor.IndexRegistersElement.Value, ProjectMergeTextsIde.MergeTags_IndexRegisters, mergeResult);

        MergeCommand_AddTagsGroup(TagsExtractor.TriggersElement.Value, ProjectMergeTextsIde.MergeTags_Triggers, mergeResult);

        MergeCommand_AddTagsGroup("Tags", ProjectMergeTextsIde.MergeTags_Tags, mergeResult);

        // This check comes after the poll group stage, so it also sees the groups that stage
        // copied into the template and marked for the extension.
        if (ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<PollGroupIntervalFeature>())
        {
            MergeCommand_CheckMinimumIntervalInPollGroups(mergeResult);
        }

        // Add template file to merge
        mergeResult.AddFileToMerge(_tagsSettings.TemplateTagsFile);
        return mergeResult;
    }

    void MergeCommand_MergeTags(XmlFileInfo templateTagsFile, XmlFileInfo extensionTagsFile, MergeResult mergeResult)
    {
        _tagsExtractor.UpdateDataItemsInExtensionTags(templateTagsFile.XmlFile, extensionTagsFile.XmlFile, mergeResult, _tagsSettings);
    }

    /// <summary>
    /// Pairs extension and template poll groups by position and returns false when the template
    /// then holds a poll group name more than once.
    /// </summary>
    bool MergeCommand_MergePollGroups(MergeResult mergeResult)
    {
        var extPollGroups = _tagsExtractor.GetGroupItems(_tagsSettings.ExtensionTagsFile.XmlFile, TagsExtractor.PollGroupsElement.Value).ToArray();
        // The loop indexes templatePollGroups with the same index as extPollGroups, so both files
        // are taken to hold poll groups in matching positions; extension groups beyond the template
        // array's length are not visited. An empty extension list gives -1 and the loop does not run.
        var numberOfExtPollGroups = extPollGroups.Count() - 1;
        var templatePollGroups = _tagsExtractor.GetGroupItems(_tagsSettings.TemplateTagsFile.XmlFile, TagsExtractor.PollGroupsElement.Value).ToArray();

        // Walks from the last index both arrays share down to 0. For example, 3 extension groups
        // and 5 template groups give i = 2, 1, 0, and template groups 3 and 4 are left unchanged.
        for (var i = Math.Min(numberOfExtPollGroups, templatePollGroups.Length - 1); i >= 0; i--)
        {
            var extPollGroup = extPollGroups[i];
            var isExistingPollGroupSameIntervalName = _tagsExtractor.IsPollGroupBeingUsed(_tagsSettings.ExtensionTagsFile.XmlFile, extPollGroup, true);
            var isExistingPollGroupSameNameInterval = _tagsExtractor.IsPollGroupBeingUsed(_tagsSettings.TemplateTagsFile.XmlFile, templatePollGroups[i], false);

            // When both groups are in use, nothing is copied and the template group stays as it
            // is; an error naming both groups is recorded.
            if (isExistingPollGroupSameIntervalName && isExistingPollGroupSameNameInterval)
            {
                // There is a conflict into poll groups of template project and extension project
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error,
                    ProjectMergeTextsIde.Pollgroup0ReplaceWith1.CurrentCultureFormat(
                        _tagsExtractor.GetItemName(TagsExtractor.PollGroupsElement.Value, extPollGroup),
                        _tagsExtractor.GetItemName(TagsExtractor.PollGroupsElement.Value, templatePollGroups[i])));
                continue;
            }

            // The template group is in use, so the extension group at this position is not copied
            // over it.
            if (isExistingPollGroupSameNameInterval)
            {
                continue;
            }

            // Overwrites the template group at this position with the extension group's data, then
            // marks it as belonging to the extension.
            _tagsExtractor.CopyPollGroup(extPollGroup, templatePollGroups[i]);

            // Move the new extension pollgroup to _Extension_.
            _tagsExtractor.SetPollGroupToExtension(templatePollGroups[i]);
        }

        // Names are collected after copying, so a duplicate created by a copy is caught here; each
        // name found more than once gets its own error.
        var duplicatePollGroups = templatePollGroups.Select(e => _tagsExtractor.GetItemName(TagsExtractor.PollGroupsElement.Value, e)).ToArray().FindDistinctDuplicates().ToArray();

        if (duplicatePollGroups.Any())
        {
            // Duplicate poll groups found
            duplicatePollGroups.Each(s => mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error,
                ProjectMergeTextsIde.MergeTagExtensionPollGroupConflict.CurrentCultureFormat(s)));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only template poll groups marked as extension elements are checked. Their intervals are
    /// compared with the template project's minimum. For example, with a minimum of 500, a group at
    /// 100 is set to 500 and gets a warning, and a group at exactly 500 is left alone because the
    /// test is strictly less than.
    /// </summary>
    void MergeCommand_CheckMinimumIntervalInPollGroups(MergeResult mergeResult)
    {
        // Check for minimum interval in all defined poll groups for the template project
        var templatePollGroups = _tagsExtractor.GetGroupItems(_tagsSettings.TemplateTagsFile.XmlFile, TagsExtractor.PollGroupsElement.Value).ToArray().Where(e => _tagsExtractor.IsExtensionElement(e)).ToArray();
        if(!templatePollGroups.Any())
        {
            return;
        }
        // The project settings are read only after at least one extension poll group has been
        // found.
        var templateMinPollGroupInterval = _projectFileExtractor.ExtractTemplateProjectSettings(_tagsSettings.TemplateProjectFileInfo).ExtensionProjectMinimumPollGroupInterval;
        var overridePollGroups = templatePollGroups.Where(e => _tagsExtractor.GetPollGroupInterval(e) < templateMinPollGroupInterval).ToArray();

        if (!overridePollGroups.Any())
        {
            return;
        }

        overridePollGroups.Each(e =>
        {
            mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.MergeTagsCommand_CheckMinimumIntervalInPollGroups_Extension_Pollgroup_Interval_Warning.CurrentCultureFormat(
                    _tagsExtractor.GetItemName(TagsExtractor.PollGroupsElement.Value, e),
                    templateMinPollGroupInterval));

            _tagsExtractor.SetPollGroupInterval(e, templateMinPollGroupInterval);
        });
    }

    /// <summary>
    /// Copies extension-marked items of one group from the extension tags file into the template.
    /// Names are matched against all template items. For example, extension items A and B against
    /// template items B and C report B in one error and add only A.
    /// </summary>
    void MergeCommand_AddTagsGroup(string groupNodeName, string goupTag, MergeResult mergeResult)
    {
        var elementsToMerge = _tagsExtractor.GetGroupItems(_tagsSettings.ExtensionTagsFile.XmlFile, groupNodeName)
                                            .Where(e => _tagsExtractor.IsExtensionElement(e)).ToArray();

        var templateItems = _tagsExtractor.GetGroupItems(_tagsSettings.TemplateTagsFile.XmlFile, groupNodeName).ToArray();

        var existingItems = templateItems.Select(e => _tagsExtractor.GetItemName(groupNodeName, e)).ToArray();

        var duplicateItems = elementsToMerge.Where(e => existingItems.Contains(_tagsExtractor.GetItemName(groupNodeName, e))).ToArray();

        var itemsToAdd = elementsToMerge.Except(duplicateItems).ToArray();

        if (duplicateItems.Any())
        {
            var duplicateItemsName = duplicateItems.Select(e => _tagsExtractor.GetItemName(groupNodeName, e)).ToArray();

            // Issue an error that this will lead to duplicate names in the file
            mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error,
                ProjectMergeTextsIde.Group0Duplicated.CurrentCultureFormat(goupTag, duplicateItemsName.ToString("\r\n")));
        }

        if (itemsToAdd.Any())
        {
            // The group element is created only when the template returns no items for this group,
            // so that AddGroupItems has a node to add to.
            if (!templateItems.Any())
            {
                _tagsExtractor.CreateGroup(_tagsSettings.TemplateTagsFile.XmlFile, groupNodeName);
            }

            _tagsExtractor.AddGroupItems(_tagsSettings.TemplateTagsFile.XmlFile, groupNodeName, itemsToAdd);
        }
    }
}
