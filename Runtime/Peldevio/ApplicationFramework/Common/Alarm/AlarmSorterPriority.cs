/*
 * Orders alarm events for sorting, first by state, then by four timestamps in a fixed order, then
 * by hash code as a last tiebreak. The interface Compare forwards to the protected virtual
 * Compare, so a subclass can change any stage. Because the constructor is protected, callers use
 * the shared Instance.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Alarm
{
  /// <summary>
  /// This class prioritizes the sorting of aalrms by the state of the alarm and then by the dates.
  /// </summary>
  public class AlarmSorterPriority : IComparer<IAlarmEventBase>
  {
    public static AlarmSorterPriority Instance = new AlarmSorterPriority();

    /// <summary>
    /// Constructor for providing privacy.
    /// </summary>
    protected AlarmSorterPriority()
    {
    }

    protected virtual int Compare(IAlarmEventBase x, IAlarmEventBase y)
    {
      // CompareState returns stateY minus stateX, so a higher numeric state sorts first; for
      // example, states 2 and 1 give -1 and put x ahead.
      var c = CompareState(x.State, y.State);
      if (c != 0)
        return c;
      
      // The timestamps are checked in the order ActiveTime, AcknowledgeTime, InActiveTime,
      // NormalTime, and the first pair that differs decides.
      c = CompareDates(x, y);
      if(c != 0) 
        return c;

      // Events equal on state and every date still get an order from their hash codes, and equal
      // hash codes give 0.
      return x.GetHashCode().CompareTo(y.GetHashCode());
    }

    protected int CompareDates(IAlarmEventBase x, IAlarmEventBase y)
    {
      // A null event on either side counts as equal for the date stage.
      if (x == null || y == null)
        return 0;

      var compareResult = CompareDateTime(x.ActiveTime, y.ActiveTime);
      if (compareResult != 0)
        return compareResult;

      compareResult = CompareDateTime(x.AcknowledgeTime, y.AcknowledgeTime);
      if (compareResult != 0)
        return compareResult;

      compareResult = CompareDateTime(x.InActiveTime, y.InActiveTime);
      if (compareResult != 0)
        return compareResult;

      return CompareDateTime(x.NormalTime, y.NormalTime);
    }

    protected virtual int CompareDateTime(DateTime? firstDateTime, DateTime? secondDateTime)
    {
      // If either time is missing, the pair counts as equal, so the comparison falls through to
      // the next timestamp.
      if (firstDateTime.HasValue && secondDateTime.HasValue)
        return firstDateTime.Value.CompareTo(secondDateTime.Value);

      return 0;
    }

    protected virtual int CompareState(AlarmState stateX, AlarmState stateY)
    {
      return (int) stateY - (int) stateX;
    }

    #region IComparer<IAlarmEventBase> Members
    int IComparer<IAlarmEventBase>.Compare(IAlarmEventBase x, IAlarmEventBase y)
    {
      return Compare(x, y);
    }
    #endregion
  }
}
