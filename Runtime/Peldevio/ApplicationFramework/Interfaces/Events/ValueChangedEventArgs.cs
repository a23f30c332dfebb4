/*
 * Event data that carries a new value as an untyped object, stored in one backing field that both
 * the constructor and the public setter write.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ValueChangedEventArgs : EventArgs
    {
        #region Fields

        private object m_Value;

        #endregion

        #region Properties

        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        #endregion

        #region Constructors

        public ValueChangedEventArgs(object value)
        {
            m_Value = value;
        }

        #endregion
    }
}
