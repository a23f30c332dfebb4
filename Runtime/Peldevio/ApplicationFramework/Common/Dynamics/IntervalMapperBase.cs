/*
 * Maps a double to a value by searching a bindable list of intervals, each holding a start, an end
 * and a value. Intervals are added, replaced or removed by their exact start and end, and any list
 * change, or assigning a whole new list, raises IntervalsChanged. GetValue first looks for the
 * first interval that contains the number and, failing that, falls back to DefaultValue when one
 * is set. Each new interval comes from a fresh TIntervalProvider, and Dispose disposes the
 * intervals that are disposable.
 */
using System;
using System.Linq;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public abstract class IntervalMapperBase<TValue, TInterval, TBindingList, TIntervalProvider> : IIntervalMapper<TValue, TInterval, TBindingList>, IDisposable
        where TInterval : IInterval<TValue>
        where TBindingList : BindingList<TInterval>, new()
        where TIntervalProvider : IIntervalProvider<TInterval, TValue>, new()
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(IntervalMapper<TValue, TInterval, TBindingList>));
        /// <summary>
        /// Backing list; it stays null until Intervals is first read or set, so Dispose checks this
        /// field rather than the property to avoid creating a list.
        /// </summary>
        protected TBindingList m_Intervals = null;
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual TBindingList Intervals
        {
            // A first read creates an empty list through the setter, which subscribes to it and
            // raises IntervalsChanged once.
            get
            {
                if (m_Intervals == null)
                    Intervals = new TBindingList();

                return m_Intervals;
            }
            // Moves the ListChanged subscription from the old list to the new one, then raises
            // IntervalsChanged even when the new list is null or is the same list.
            set
            {
                if (m_Intervals != null)
                {
                    m_Intervals.ListChanged -= OnIntervalsChanged;
                }

                m_Intervals = value;

                if (m_Intervals != null)
                {

                    m_Intervals.ListChanged += OnIntervalsChanged;
                }

                OnIntervalsChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Funnels every ListChanged notification into IntervalsChanged and drops the list change
        /// details; subclasses can override this to handle list changes differently.
        /// </summary>
        protected virtual void OnIntervalsChanged(object sender, ListChangedEventArgs e)
        {
            OnIntervalsChanged(sender, EventArgs.Empty);
        }
        private void OnIntervalsChanged(object sender, EventArgs eventArgs)
        {
            if (IntervalsChanged != null)
            {
                IntervalsChanged(sender, eventArgs);
            }
        }

        public virtual TValue DefaultValue { get; set; }
        /// <summary>
        /// A DefaultValue equal to default(TValue), such as null for reference types, counts as no
        /// default, so that value can never act as a fallback.
        /// </summary>
        private bool HasDefaultValue
        {
            get { return !Object.Equals(DefaultValue, default(TValue)); }
        }

        public event EventHandler IntervalsChanged;

        public void AddInterval(double start, double end, TValue value)
        {
            // A new provider is created on each call; if it yields no interval, nothing is added
            // and no error is raised.
            TIntervalProvider intervalProvider = new TIntervalProvider();
            TInterval interval = intervalProvider.CreateInterval();
            if (interval == null)
                return;

            interval.Start = start;
            interval.End = end;
            interval.Value = value;
            // Adding to the list raises ListChanged, which in turn raises IntervalsChanged.
            Intervals.Add(interval);
        }
        public void SetInterval(double start, double end, TValue value)
        {            
            log.DebugFormat("Setting interval start {0} end {1} value {2}", start, end, value);

            TInterval result = default(TInterval);

            // Search for existing interval match based on start and end
            for (int i = 0; i < Intervals.Count; i++)
            {
                TInterval interval = Intervals[i];
                // Bounds are compared with exact floating point equality, so a start computed as
                // 0.1 + 0.2 will not match a stored 0.3.
                if (interval.Start != start)
                    continue;
                else if (interval.End != end)
                    continue;

                result = interval;
                break;
            }

            // This is a new interval, add it to intervals
            if (result == null)
            {
                // No interval has exactly these bounds, so a new one is appended even if it
                // overlaps existing intervals.
                AddInterval(start, end, value);
            }
            else
            {
                // Only the value of the first exact match is replaced; the interval keeps its
                // place in the list.
                result.Value = value;
            }
        }
        public void RemoveInterval(double start, double end, TValue value)
        {
            // Deletes the first interval whose start and end both equal the given bounds; if none
            // match, the list is left unchanged.
            log.DebugFormat("Removing interval start {0} end {1}", start, end);

            // Search for existing interval match based on start and end
            for (int i = 0; i < Intervals.Count; i++)
            {
                TInterval interval = Intervals[i];
                if (interval.Start != start)
                    continue;
                else if (interval.End != end)
                    continue;

                // If it matched then remove it
                Intervals.RemoveAt(i);

                // Only the first match is removed
                return;
            }
        }
        public void ClearIntervals()
        {
            log.Debug("Clearing intervals");

            Intervals.Clear();
        }

        /// <summary>
        /// Returns the first interval that contains the given value
        /// </summary>
        public TInterval GetInterval(double intervalValue)
        {
            TInterval result = default(TInterval);

            // Both bounds are inclusive and the first match in list order wins, so with [0,10] and
            // [10,20] a value of 10 returns [0,10]; with no match the result stays
            // default(TInterval).
            foreach (TInterval item in this.Intervals)
            {
                if (intervalValue < item.Start)
                    continue;
                if (intervalValue > item.End)
                    continue;

                result = item;

                break;
            }

            return result;
        }
        public bool GetValue(double intervalValue, out TValue value)
        {
            // A covering interval wins over DefaultValue; with only [0,10] and a default set, 5
            // returns the interval's value and 15 returns the default, both with true.
            if (GetValueWithoutDefaultValue(intervalValue, out value))
            {
                return true;
            }

            if (HasDefaultValue)
            {
                value = DefaultValue;
                return true;
            }
            else
            {
                value = default(TValue);
                return false;
            }
        }
        /// <summary>
        /// Does not get the defalut value even if none are found
        /// </summary>
        public bool GetValueWithoutDefaultValue(double intervalValue, out TValue value)
        {
            // Returns false and default(TValue) when no interval covers the number, whatever
            // DefaultValue holds.
            TInterval result = GetInterval(intervalValue);

            if (result != null)
            {
                value = result.Value;
                return true;
            }
            else
            {
                value = default(TValue);
                return false;
            }

        }

        public void Dispose()
        {
            Dispose(true);
        }
        private void Dispose(bool disposing)
        {
            if (disposing && m_Intervals != null)
            {
                // Only items that implement IDisposable are disposed, iterating over a snapshot
                // array; the list keeps its items and is not cleared.
                foreach (IDisposable interval in Intervals.OfType<IDisposable>().ToArray()
                )
                    interval.Dispose();
            }
        }
    }
}
