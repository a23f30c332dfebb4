/*
 * Adds, on top of the basic XML merge settings, the file extensions associated with the alarm
 * server files.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmServer
{
    using System.Collections.Generic;
    using XmlMergeBasic;

    public interface IAlarmServerSettings : IXmlBasicSettings
    {
        IEnumerable<string> AssociatedFileExtensions { get; }
    }
}
