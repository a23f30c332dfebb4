/*
 * Settings exported for the alarm server merge. They name the script file extension as the only
 * file extension associated with alarm server items. RemoveAllExtensionItems is a plain read/write
 * field, so AlarmServerMerger can set it per merge from the template's permission flag.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmServer;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

[Export(typeof (IAlarmServerSettings))]
internal class AlarmServerSettings : XmlBasicSettings, IAlarmServerSettings
{
    private readonly string[] _associatedFileExtensions;

    private bool _removeAllExtensionItems;

    public AlarmServerSettings()
    {
        // This is a one-element array, so AssociatedFileExtensions always yields exactly the
        // script extension.
        _associatedFileExtensions = new[] { FileInfo.ScriptFileExtension };
    }

    public IEnumerable<string> AssociatedFileExtensions
    {
        get { return _associatedFileExtensions; }
    }

    /// <summary>
    /// This overrides the base property with a simple backing field that starts as false until the
    /// merger assigns it.
    /// </summary>
    public override bool RemoveAllExtensionItems
    {
        get { return _removeAllExtensionItems; }
        set { _removeAllExtensionItems = value; }
    }
}
