using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Synchronizes Texts and String Intervals.
    /// • When the Texts list is changed, the <b>Value</b> properties of its Intervals is updated. 
    /// • When the Intervals list is changed, the <b>Texts</b> list is updated.
    /// <para/>
    /// Note: The IntervalType should implement IInterval&lt;string&gt;
    /// </summary>
    public class IntervalsSynchronizerCF<IntervalType>
        where IntervalType : IInterval<string>
    {
        private BindingList<string> _texts;

        private BindingList<IntervalType> _intervals;

        #region Properties

        /// <summary>
        /// List of Texts that will be synchronized with Intervals
        /// </summary>
        public BindingList<string> Texts
        {
            get 
            { 
                return _texts; 
            }
            set
            {
                if (_texts == value)
                    return;

                // Interval values are written before _texts is replaced, so the sync reads the
                // incoming list; a list whose count differs is stored without any sync.
                SyncStringIntervalsWithTexts(value);

                _texts = value;
            }
        }

        /// <summary>
        /// List of Intervals that will be synchronized with Texts
        /// </summary>
        public BindingList<IntervalType> Intervals
        {
            get 
            { 
                return _intervals; 
            }
            set
            {
                if (_intervals == value)
                    return;

                // Unsubscribing from the old list first keeps edits on a detached list from
                // reaching Texts.
                SubscribeTo_ListChanged(_intervals, value);

                _intervals = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Synchronizes the Texts with Intervals.
        /// Each item in the Texts is inserted in the corresponding IntevalType.Value property
        /// </summary>
        /// <param name="texts"></param>
        public void SyncStringIntervalsWithTexts(IList<string> texts)
        {
            if (texts == null || Intervals == null)
                return;

            // If Count's doesn't match, ignore.
            if (Intervals.Count != texts.Count)
                return;

            for (int i = 0; i < Intervals.Count && i < texts.Count; i++)
            {
                // A null text keeps the interval's current value instead of clearing it.
                if (texts[i] == null)
                    continue;

                SetValueOnIntervals(texts, i);
            }
        }

        /// <summary>
        /// Override to change how one text is stored into the interval at the same index.
        /// </summary>
        protected virtual void SetValueOnIntervals(IList<string> texts, int index)
        {
            var interval = Intervals[index];
            interval.Value = texts[index];
        }

        #endregion

        #region Event Handlers

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops")]
        private void SubscribeTo_ListChanged(
            BindingList<IntervalType> oldIntervals, BindingList<IntervalType> newIntervals)
        {
            // Remove the event handler from the old Intervals
            if (oldIntervals != null)
                oldIntervals.ListChanged -= new ListChangedEventHandler(oldInterval_ListChanged);

            // Insert the event handler on the new Intervals
            if (newIntervals == null)
                return;

            // From here on, edits to the list flow into Texts through the ListChanged handler.
            newIntervals.ListChanged += new ListChangedEventHandler(oldInterval_ListChanged);

            // Populate the Text
            if (Texts == null)
                return;

            // Texts is rebuilt wholesale to mirror the new intervals, one text per interval in
            // order.
            Texts.Clear();
            foreach (string text in newIntervals.Select(interval => interval.Value)) 
                Texts.Add(text);
        }

        private void interval_Inserted(int newIndex)
        {
            if (Texts == null)
                return;

            // Inserts at newIndex so Texts stays aligned with Intervals; an index past the end of
            // Texts appends.
            Texts.Insert(Math.Min(newIndex, Texts.Count), Intervals[newIndex].Value);
        }

        private void interval_Replaced(int newIndex)
        {
            // The index check skips change events that fall beyond the current Texts length
            // instead of throwing.
            if (Texts == null || newIndex >= Texts.Count)
                return;

            Texts[newIndex] = Intervals[newIndex].Value;
        }

        private void interval_Removed(int newIndex)
        {
            if (Texts == null || newIndex >= Texts.Count)
                return;

            Texts.RemoveAt(newIndex);
        }

        private void oldInterval_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Moves, resets and property-descriptor changes are ignored and leave Texts as it is.
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    interval_Inserted(e.NewIndex);
                    break;
                case ListChangedType.ItemChanged:
                    interval_Replaced(e.NewIndex);
                    break;
                case ListChangedType.ItemDeleted:
                    interval_Removed(e.NewIndex);
                    break;
            }
        }

        #endregion
    }
}
