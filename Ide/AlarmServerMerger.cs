/*
 * Merges the alarm server XML file of a template project and an extension project, using
 * FileMergeBase with the alarm-server family of merge commands and the alarm-server settings
 * object. The file name is computed once per type from the designer base name of AlarmServer plus
 * the project file extension. Before the merge runs, InitializeIXmlBasicSettings reads the
 * template project settings. If the template does not permit an extension alarm server, it
 * switches the shared settings into remove-all-extension-items mode.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmServer;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Alarm;
using System.IO;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(new[] { typeof(AlarmServer) })]
[ExportMerger(typeof(IMerger), typeof(AlarmServerMerger), MergeStrategy.Xml)]
internal class AlarmServerMerger : FileMergeBase
{
    // Path.ChangeExtension replaces any extension the designer base name already has instead of
    // appending a second one.
    private static readonly string FileName =
        Path.ChangeExtension(DesignerProjectItem.GetBaseNameFromType(typeof(AlarmServer)), FileInfo.PeldevioFileExtension);

    private readonly IAlarmServerSettings _alarmServerSettings;
    private readonly IProjectFileExtractor _projectFileExtractor;

    protected override string XmlFileName
    {
        get { return FileName; }
    }

    [ImportingConstructor]
    public AlarmServerMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory
        , IMergeCommandsProvider mergeCommandsProvider, IAlarmServerSettings alarmServerSettings,
        IProjectFileExtractor projectFileExtractor)
        : base(directoryService, fileInfoFactory,
            mergeCommandsProvider.GetFamilyCommands<IAlarmServerCommand>(), alarmServerSettings)
    {
        // This is the same object that was passed to the base constructor, so a flag written here
        // is visible to the commands the base runs.
        _alarmServerSettings = alarmServerSettings;
        _projectFileExtractor = projectFileExtractor;
    }

    protected override void InitializeIXmlBasicSettings()
    {
        // The permission is inverted. PermitExtensionProjectAlarmServer = false yields
        // RemoveAllExtensionItems = true, and true yields false.
        _alarmServerSettings.RemoveAllExtensionItems =
            !TemplateProjectSettings.ReadSettingsSafe(_projectFileExtractor.ExtractTemplateProjectSettings(TemplateProjectFile)).PermitExtensionProjectAlarmServer;
    }
}
