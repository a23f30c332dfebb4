/*
 * A cross reference item for an alarm viewer, adding a read-only server id, port and maximum alarm
 * event count.
 */
using System.Xml.Serialization;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmViewerCrossReferenceItem : ICrossReferenceItem
    {
        string ServerID { get; }
        int ServerPort { get; }
        int MaximumAlarmEvents { get; }
    }
}
