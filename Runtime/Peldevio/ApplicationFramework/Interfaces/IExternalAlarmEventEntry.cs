/*
 * Alarm event entry extended with the driver, PLC, name, condition and state of its external
 * source, and a flag for deleting it when the source deletes it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IExternalAlarmEventEntry: IAlarmEventEntry
  {
    int SourceDriver { get; set; }
    int SourcePlc { get; set; }
    string SourceName { get; set; }
    string ConditionName { get; set; }
    int ExternalState { get; set; }
    bool DeleteOnExternalDelete { get; set; }
  }
}
