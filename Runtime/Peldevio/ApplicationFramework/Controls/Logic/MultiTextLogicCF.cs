/*
 * Keeps a value selector's string list and selection in step with a StringIntervalMapperCF that
 * maps numeric intervals to text. The list is cleared and rebuilt whenever the mapper is replaced,
 * its intervals change, or a string is added or removed, and each rebuild reselects the item
 * matching the current value. SetValueBasedOnSelection turns a chosen string back into a number.
 */
using System;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    public class MultiTextLogicCF : IDisposable
    {
        protected IValueSelector m_ValueSelector;
        protected StringIntervalMapperCF m_StringIntervalMapper;

        public MultiTextLogicCF(IValueSelector valueSelector)
        {
            m_ValueSelector = valueSelector;
        }

        public StringIntervalMapperCF StringIntervalMapper
        {
            get
            {
                if (m_StringIntervalMapper == null)
                    m_StringIntervalMapper = new StringIntervalMapperCF();
                return m_StringIntervalMapper;
            }
            // Replacing the mapper subscribes to the new one's change event and rebuilds the list
            // at once; assigning the same instance does nothing.
            set
            {
                if (m_StringIntervalMapper == value)
                    return;
                m_StringIntervalMapper = value;
                if (value != null)
                    value.IntervalsChanged += OnIntervalsChanged;
                UpdateStringsInControl();
            }
        }

        private StringIntervalListCF Mappings => StringIntervalMapper.Intervals;

        public void SetValueBasedOnSelection()
        {
            if (m_ValueSelector.SelectedItem == null || !m_ValueSelector.IsInitialized)
                return;
            // The first interval whose text equals the selected item's text wins and its Start
            // becomes the value; with no match the value is left as it was.
            foreach(IInterval<string> stringInterval in Mappings)
            {
                if (stringInterval.Value == m_ValueSelector.SelectedItem.ToString())
                {
                    m_ValueSelector.Value = new VariantValue(stringInterval.Start);
                    break;
                }
            }
        }

        public virtual void UpdateSelectedItemBasedOnValue()
        {
            if (m_ValueSelector.Value == null || !m_ValueSelector.IsInitialized)
                return;
            string basedOnValue = GetStringBasedOnValue(Convert.ToDouble(m_ValueSelector.Value));
            // An unchanged selection is not reassigned; a value that maps to no text sets the
            // selection to null.
            if (m_ValueSelector.SelectedItem != null && basedOnValue == m_ValueSelector.SelectedItem.ToString())
                return;
            m_ValueSelector.SelectedItem = basedOnValue;
        }

        public void UpdateStringsInControl()
        {
            m_ValueSelector.Clear();
            InitStringsInControl();
        }

        /// <summary>
        /// Only an index that maps to no text yet is accepted, stored as the single-point interval
        /// [index, index]; otherwise false is returned and nothing changes.
        /// </summary>
        public bool AddString(int index, string stringToAdd)
        {
            if (GetStringBasedOnValue(index) != null)
                return false;
            StringIntervalMapper.AddInterval(index, index, stringToAdd);
            UpdateStringsInControl();
            return true;
        }

        public void RemoveString(int index, string stringToRemove)
        {
            StringIntervalMapper.RemoveInterval(index, index, stringToRemove);
            UpdateStringsInControl();
        }

        protected virtual void Dispose()
        {
            if (StringIntervalMapper == null)
                return;
            StringIntervalMapper.IntervalsChanged -= OnIntervalsChanged;
            StringIntervalMapper.Dispose();
        }

        protected string GetStringBasedOnValue(double value)
        {
            if (Mappings.Count == 0)
                return null;
            string mappedText = null;
            // Null also results when the value lies in no interval, since no default text is
            // substituted.
            return !StringIntervalMapper.GetValueWithoutDefaultValue(value, out mappedText) ? null : mappedText;
        }

        protected virtual void InitStringsInControl()
        {
            // Intervals without text still add an empty entry, so the list holds one item per
            // interval.
            foreach (IInterval<string> stringInterval in Mappings)
                m_ValueSelector.Add(stringInterval.Value ?? string.Empty);
            UpdateSelectedItemBasedOnValue();
        }

        private void OnIntervalsChanged(object sender, EventArgs e)
        {
            UpdateStringsInControl();
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
