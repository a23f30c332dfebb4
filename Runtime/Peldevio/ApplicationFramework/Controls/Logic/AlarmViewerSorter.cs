/*
 * Orders alarm events for a viewer by a chain of keys: newest ActiveTime first, then ascending
 * SortIndex when both are set, then state, then the base class's date comparison, and finally hash
 * code as the last tie-break. The keys are reached only through the explicit IComparer
 * implementation, which forwards to the private Compare.
 */
using Peldevio.ApplicationFramework.Common.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
	public class AlarmViewerSorter : AlarmSorterPriority, IComparer<IAlarmEventLight>
	{
		private readonly bool m_removeMilliseconds;

		public AlarmViewerSorter(bool removeMilliseconds)
		{
			m_removeMilliseconds = removeMilliseconds;
		}

		private int Compare(IAlarmEventLight x, IAlarmEventLight y)
		{
			// The arguments are swapped so that later activation sorts first. With millisecond
			// removal, 10:00:05.900 and 10:00:05.100 tie here and fall through to the next key.
			int comparison = CompareDateTime(y.ActiveTime, x.ActiveTime);
			if (comparison != 0)
			{
				return comparison;
			}

			// SortIndex decides only when both are non-zero. A zero on either side skips this key.
			if (x.SortIndex != 0 && y.SortIndex != 0)
			{
				return x.SortIndex.CompareTo(y.SortIndex);
			}

			if ((comparison = CompareState(x.State, y.State)) != 0)
			{
				return comparison;
			}

			if ((comparison = CompareDates(x as IAlarmEventBase, y as IAlarmEventBase)) != 0)
			{
				return comparison;
			}

			return x.GetHashCode().CompareTo(y.GetHashCode());
		}

		protected override int CompareDateTime(DateTime? x, DateTime? y)
		{
			// A missing time on either side counts as a tie, so null times are not ordered first
			// or last.
			if (!x.HasValue || !y.HasValue)
			{
				return 0;
			}

			if (m_removeMilliseconds)
			{
				return x.Value.RemoveMilliseconds().CompareTo(y.Value.RemoveMilliseconds());
			}

			return base.CompareDateTime(x, y);
		}

		protected override int CompareState(AlarmState stateX, AlarmState stateY)
		{
			return stateX.CompareTo(stateY);
		}

		int IComparer<IAlarmEventLight>.Compare(IAlarmEventLight x, IAlarmEventLight y)
		{
			return Compare(x, y);
		}
	}
}
