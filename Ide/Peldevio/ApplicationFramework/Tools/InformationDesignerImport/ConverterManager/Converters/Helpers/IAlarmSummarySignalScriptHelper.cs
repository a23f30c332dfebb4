/*
 * Processes an owner's unacknowledged and active tag names; the in modifier lets a helper for a
 * base owner type also serve derived owners.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public interface IAlarmSummarySignalScriptHelper<in TAlarmSummarySignalOwner>
    {
        void HandleActiveAndUnAcknowledgeSignals(TAlarmSummarySignalOwner alarmSummarySignalOwner, string unAcknowledgeTagName, string activeTagName);
    }
}
