/*
 * Merges datalogger files from an extension project into a template project. Each datalogger
 * listed in the extension project file is loaded as XML, and only those the extractor marks as
 * extension dataloggers go on. If a datalogger's path also appears in the template, it becomes a
 * conflict. If not, it is either queued for merging or dropped, depending on the template's
 * PermitExtensionProjectDataLoggers flag. Conflicts and drops are collected by short name, and
 * each group produces one warning status. Conflicts also produce one ConflictInfo per name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Datalogger;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

[TypeSet(new[] { typeof(DataLogger) })]
[ExportMerger(typeof(IMerger), typeof(DataloggerMerger), MergeStrategy.Xml)]
internal class DataloggerMerger : MergerBase
{
    private readonly IProjectFileExtractor _projectFileExtractor;
    private readonly IDataloggerExtractor _dataloggerMergerExtractor;

    [ImportingConstructor]
    public DataloggerMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory,
         IProjectFileExtractor projectFileExtractor, IDataloggerExtractor dataloggerMergerExtractor)
        : base(directoryService, fileInfoFactory)
    {
        _projectFileExtractor = projectFileExtractor;
        _dataloggerMergerExtractor = dataloggerMergerExtractor;
    }

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        MergeResult mergeResult = new MergeResult();
        IEnumerable<string> extensionDataLoggerFiles =
            _projectFileExtractor.ExtractDataLoggerFiles(ExtensionProjectFile);

        // This is materialized once because Contains is called for every extension file in the
        // loop below.
        string[] templateDataloggerFiles =
            _projectFileExtractor.ExtractDataLoggerFiles(TemplateProjectFile).ToArray();
        // This flag is read once and applies to every datalogger that is new to the template.
        bool permitExtensionDataLogger =
            _projectFileExtractor.ExtractTemplateProjectSettings(TemplateProjectFile).
                PermitExtensionProjectDataLoggers;

        var extensionDataLoggerOverride = new List<string>();
        var extensionDataLoggerRemovals = new List<string>();

        foreach (string dataloggerFile in extensionDataLoggerFiles)
        {
            // Entries in the project file are relative to the extension project folder, for
            // example "Loggers\Temp.xml" under that folder.
            string extensionDataLoggerFileName = Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath,
                                                             dataloggerFile);
            var dataLoggerFile =
                FileInfoFactory.CreateFileInfo<XmlFileInfo>(extensionDataLoggerFileName);

            // Dataloggers that are not extension dataloggers are ignored completely: they are
            // neither merged nor reported.
            if (!_dataloggerMergerExtractor.IsExtensionDatalogger(dataLoggerFile))
            {
                continue;
            }

            // Contains compares the relative path strings exactly and case-sensitively, so
            // "Loggers\Temp.xml" does not match "loggers\temp.xml".
            if (templateDataloggerFiles.Contains(dataloggerFile))
            {
                // Only the bare name is kept, so "Loggers\Temp.xml" is recorded as "Temp".
                extensionDataLoggerOverride.Add(Path.GetFileNameWithoutExtension(dataloggerFile));
            }

            else if (permitExtensionDataLogger)
            {
                // A new extension datalogger is merged only when the template permits extension
                // dataloggers.
                mergeResult.AddFileToMerge(dataLoggerFile);
            }
            else
            {
                extensionDataLoggerRemovals.Add(Path.GetFileNameWithoutExtension(dataloggerFile));
            }
        }

        if (extensionDataLoggerOverride.Any())
        {
            // Each conflicting name gets its own ConflictInfo tagged with the DataLogger type.
            extensionDataLoggerOverride.Each(
                s =>
                mergeResult.ConflictInfos.Add(new ConflictInfo(s, typeof(DataLogger),
                    null, null, false)));

            // One warning covers all conflicts; the conflicting names are formatted into the
            // localized message.
            mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Warning,
                ProjectMergeTextsIde.DataloggerMerger_ConflictMessage.CurrentCultureFormat(
                    extensionDataLoggerOverride.ToString(", ")));
        }

        if (extensionDataLoggerRemovals.Any())
        {
            // For example, removals "A" and "B" give "A, B" in the localized removal message.
            var names = string.Join(", ", extensionDataLoggerRemovals);

            mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Warning,
                                                ProjectMergeTextsIde.DataLoggerMerger_RemovedMessage.CurrentCultureFormat(
                                                    names));
        }

        // When there are no conflicts or removals, the result carries only the queued files and no
        // warning.
        return mergeResult;
    }
}
