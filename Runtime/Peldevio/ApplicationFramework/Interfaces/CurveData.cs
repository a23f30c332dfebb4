/*
 * A value type for one curve point: a timestamp, its value boxed as object, and a pixel position.
 * Assignment copies the struct, so setting a property on a copy leaves the original unchanged. A
 * default instance has DateTime.MinValue, a null value and pixel 0.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct CurveData
    {
        private DateTime m_Time;
        private object m_Value;
        private int m_PixelValue;

        public CurveData(DateTime time, object value, int pixelValue)
        {
            m_Time = time;
            m_Value = value;
            m_PixelValue = pixelValue;
        }

        public DateTime Time
        {
            get
            {
                return m_Time;
            }

            set
            {
                m_Time = value;
            }
        }

        public object Value
        {
            get
            {
                return m_Value;
            }

            set
            {
                m_Value = value;
            }
        }

        public int PixelValue
        {
            get
            {
                return m_PixelValue;
            }

            set
            {
                m_PixelValue = value;
            }
        }
    }
}
