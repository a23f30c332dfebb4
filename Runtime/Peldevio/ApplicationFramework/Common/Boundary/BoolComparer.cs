using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Boundary
{
    public class BoolComparer
    {
        private bool m_Value;

        #region Public Method
        
        /// <summary>
        /// Compare value for a rising or falling edge; other types never match.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="type">RISING_EDGE or FALLING_EDGE</param>
        /// <returns>return true if criteria match</returns>
        public bool Compare(bool value, ComparerTypes type)
        {
            switch (type)
            {
                case ComparerTypes.RisingEdge:
                    // Test for only raw boolean; true-outcome on change in value
                    if (value && !m_Value)
                    {
                        m_Value = value;
                        return true;
                    }
                    break;
                case ComparerTypes.FallingEdge:
                    // Test for not raw boolean; true-outcome on change in value
                    if (!value && m_Value)
                    {
                        m_Value = value;
                        return true;
                    }
                    break;
            }
            // Unmatched type or no change in value
            m_Value = value;
            return false;  
        }

        /// <summary>
        /// Return the compare value.
        /// </summary>
        public bool Value
        {
            get
            {
                return m_Value;
            }
        }
        #endregion
    }
}
