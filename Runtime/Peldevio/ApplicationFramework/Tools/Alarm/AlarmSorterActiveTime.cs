namespace Peldevio.ApplicationFramework.Tools.Alarm
{
  using Peldevio.ApplicationFramework.Common.Alarm;
  using Peldevio.ApplicationFramework.Interfaces;
  using System.Collections.Generic;

  /// <summary>
  /// Compares and sorts two alarm events based on their activation time and priority
  /// </summary>
  public class AlarmSorterActiveTime : AlarmSorterPriority, IComparer<IAlarmEventBase>
  {
    /// <summary>
    /// Instance of the alarm sorter which sorts alarms by time
    /// </summary>
    public static AlarmSorterActiveTime Instance = new AlarmSorterActiveTime();

    private AlarmSorterActiveTime()
    {
    }

    /// <inheritdoc/>
    protected override int Compare(IAlarmEventBase x, IAlarmEventBase y)
    {
      var compareTime = this.CompareDateTime(y.ActiveTime, x.ActiveTime);
      if (compareTime != 0)
        return compareTime;

      return base.Compare(y, x);
    }

    int IComparer<IAlarmEventBase>.Compare(IAlarmEventBase x, IAlarmEventBase y) => this.Compare(x, y);
  }
}
