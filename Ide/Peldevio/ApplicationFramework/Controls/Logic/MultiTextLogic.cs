using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    /// <summary>
    /// This class is used to handle advanced aspects of ValueSelector and Button controls.
    /// </summary>
    public class MultiTextLogic
    {
        #region Fields

        /// <summary>
        /// Base control for multi text functionality.
        /// </summary>
        protected IValueSelector m_ValueSelector;

        /// <summary>
        /// String intervals.
        /// </summary>
        protected StringIntervalMapper m_StringIntervalMapper;


        #endregion // Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiTextLogic" /> class.
        /// </summary>
        /// <param name="valueSelector"> Base control.  </param>
        public MultiTextLogic(IValueSelector valueSelector)
        {
            m_ValueSelector = valueSelector;
        }

        #endregion // Construction

        #region Public Properties

        /// <summary>
        /// Gets or sets the string intervals.
        /// </summary>
        public StringIntervalMapper StringIntervalMapper
        {
            get
            {
                if (m_StringIntervalMapper == null)
                {
                    m_StringIntervalMapper = new StringIntervalMapper();
                }

                return m_StringIntervalMapper;
            }

            set
            {
                if (m_StringIntervalMapper != value)
                {
                    m_StringIntervalMapper = value;
                    UpdateStringsInControl();
                }
            }
        }

        #endregion // Public Properties

        #region Private Properties

        private StringIntervalList Intervals
        {
            get { return StringIntervalMapper.Intervals; }
        }

        #endregion // Private Properties

        #region Public Methods

        /// <summary>
        /// Initializes the value of value selector based on the selected item and searched interval with the given string.
        /// </summary>
        public void SetValueBasedOnSelection()
        {
            // Only runs once the control is initialized and has a selection; otherwise the current
            // value is left untouched. The first interval whose text matches the selected item
            // wins, so duplicate texts always resolve to the earliest interval.
            if (m_ValueSelector.SelectedItem != null && m_ValueSelector.IsInitialized)
            {
                foreach (StringInterval interval in Intervals)
                {
                    // Find which state is associated
                    if (interval.Value == m_ValueSelector.SelectedItem.ToString())
                    {
                        // Update value to the start of the found interval
                        m_ValueSelector.Value = new VariantValue(interval.Start);
                        // Stop after the first match so a later interval with the same text cannot
                        // overwrite the value.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the selected item string based on the value of the value selector.
        /// </summary>
        public virtual void UpdateSelectedItemBasedOnValue()
        {
            m_ValueSelector.SelectedItem = GetStringBasedOnValue(Convert.ToDouble(m_ValueSelector.Value));
        }

        /// <summary>
        /// Clears the items and inits the items with the upated data.
        /// </summary>
        public void UpdateStringsInControl()
        {
            // Clearing first keeps items from piling up, since InitStringsInControl appends one
            // entry for each interval without checking for existing ones.
            m_ValueSelector.Clear();
            InitStringsInControl();
        }

        /// <summary>
        /// Add the specified string to the interval specified by index.
        /// </summary>
        /// <param name="index">Index of the interval that should be updated.</param>
        /// <param name="stringToAdd">String that should be present in the updated interval.</param>
        /// <returns>Operation was successful.</returns>
        public bool AddString(int index, string stringToAdd)
        {
            // Refuses the add when the index already maps to a text, so one index never holds two
            // strings.
            if (GetStringBasedOnValue(index) != null)
            {
                return false;
            }

            // Each string becomes a single-point interval, so start and end are both the index.
            // For example, index 3 maps only the value 3.
            StringIntervalMapper.AddInterval(index, index, stringToAdd);
            UpdateStringsInControl();
            return true;
        }

        /// <summary>
        /// Removes specific string from given interval.
        /// </summary>
        /// <param name="index">Index of the interval where string is located.</param>
        /// <param name="stringToRemove">String to remove.</param>
        public void RemoveString(int index, string stringToRemove)
        {
            StringIntervalMapper.RemoveInterval(index, index, stringToRemove);
            UpdateStringsInControl();
        }

        #endregion // Public Methods

        #region Protected Methods

        /// <summary>
        /// Returns the string based on given value.
        /// </summary>
        /// <param name="value">Value of the interval.</param>
        /// <returns>String from the interval.</returns>
        protected string GetStringBasedOnValue(double value)
        {
            // With no intervals there is nothing to look up, so the result is null rather than a
            // default text.
            if (Intervals.Count == 0)
            {
                return null;
            }

            string stringValue = null;
            // The lookup skips the mapper's default value, so an unmatched value gives null
            // instead of a fallback text.
            if (!StringIntervalMapper.GetValueWithoutDefaultValue(value, out stringValue))
            {
                return null;
            }

            return stringValue;
        }

        /// <summary>
        /// Add string array (from onscreentag) to the list view based on interval.
        /// (Note that it will force to update the selected item based after the addition.)
        /// </summary>
        protected virtual void InitStringsInControl()
        {
            foreach (StringInterval interval in Intervals)
            {
                // A null interval text is added as an empty string so the item list stays aligned
                // with the interval list.
                m_ValueSelector.Add(interval.Value ?? string.Empty);
            }

            // The selection is refreshed after every rebuild, because Clear dropped the previous
            // selected item.
            UpdateSelectedItemBasedOnValue();
        }

        #endregion // Protected Methods
    }
}
