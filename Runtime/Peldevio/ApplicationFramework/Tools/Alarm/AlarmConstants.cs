/*
 * String constants naming alarm properties, events and handler methods, so that code can refer to
 * these members by name. Each method-name constant is its event name prefixed with "AlarmServer_",
 * for example "AlarmActive" and "AlarmServer_AlarmActive".
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
  public static class AlarmConstants
  {
    public const string IsAcknowledgePropertyName = "IsAcknowledged";
    public const string IsClearedPropertyName = "IsCleared";
    public const string IsEnabledPropertyName = "IsEnabled";
    public const string NumberOfDisabledAlarmsPropertyName = "NumberOfDisabledAlarms";
    public const string AlarmsChangedEventName = "AlarmsChanged";
    public const string AlarmsAnyActiveEventName = "AnyActive";
    /// <summary>
    /// These handler names keep the same "AlarmServer_" plus event-name pattern, so a new event
    /// constant needs a matching method-name constant.
    /// </summary>
    public const string AlarmsChangedMethodName = "AlarmServer_AlarmsChanged";
    public const string AlarmsAnyActiveMethodName = "AlarmServer_AnyActive";
    public const string AlarmsAlarmActiveEventName = "AlarmActive";
    public const string AlarmsAlarmInactiveEventName = "AlarmInactive";
    public const string AlarmsAlarmAcknowledgeEventName = "AlarmAcknowledge";
    public const string AlarmsAlarmNormalEventName = "AlarmNormal";
    public const string AlarmsAlarmActiveMethodName = "AlarmServer_AlarmActive";
    public const string AlarmsAlarmInactiveMethodName = "AlarmServer_AlarmInactive";
    public const string AlarmsAlarmAcknowledgeMethodName = "AlarmServer_AlarmAcknowledge";
    public const string AlarmsAlarmNormalMethodName = "AlarmServer_AlarmNormal";
  }
}
