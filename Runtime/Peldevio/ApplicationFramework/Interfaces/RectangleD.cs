/*
 * A mutable rectangle with double-precision left, top, width and height, and value equality over
 * all four fields. The == and != operators go through Equals, and IsEmpty compares against the
 * all-zero Empty value.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct RectangleD
    {
        private double m_Left;
        private double m_Top;
        private double m_Width;
        private double m_Height;

        public static readonly RectangleD Empty = new RectangleD(0,0,0,0);

        public RectangleD(double left, double top, double width, double height)
        {
            m_Left = left;
            m_Top = top;
            m_Width = width;
            m_Height = height;
        }

        public double Left
        {
            get
            {
                return m_Left;
            }

            set
            {
                m_Left = value;
            }
        }

        public double Top
        {
            get
            {
                return m_Top;
            }

            set
            {
                m_Top = value;
            }
        }

        public double Width
        {
            get
            {
                return m_Width;
            }

            set
            {
                m_Width = value;
            }
        }

        public double Height
        {
            get
            {
                return m_Height;
            }

            set
            {
                m_Height = value;
            }
        }

        /// <summary>
        /// Compares each field with double.Equals, under which NaN equals NaN and 0.0 equals -0.0.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Any object that is not a RectangleD, including another boxed struct, returns false
            // before the unboxing cast below.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var that = (RectangleD)obj;

            if (!m_Left.Equals(that.Left))
            {
                return false;
            }

            if (!m_Top.Equals(that.Top))
            {
                return false;
            }

            if (!m_Width.Equals(that.Width))
            {
                return false;
            }

            return m_Height.Equals(that.Height);
        }

        public override int GetHashCode()
        {
            // XOR ignores the order of the fields, so (0,0,2,3) and (0,0,3,2) share a hash; Equals
            // still tells them apart.
            return m_Left.GetHashCode() ^ m_Top.GetHashCode() ^ m_Width.GetHashCode() ^ m_Height.GetHashCode();
        }
        
        public bool IsEmpty
        {
            get
            {
                // Only the all-zero rectangle counts as empty. A zero-size rectangle elsewhere,
                // such as (5,5,0,0), returns false.
                return this == Empty;
            }
        }

        public static bool operator == (RectangleD rectangleOne, RectangleD rectangleTwo)
        {
            // Passes the second operand to Equals(object), which boxes it.
            return rectangleOne.Equals(rectangleTwo);
        }

        public static bool operator != (RectangleD rectangleOne, RectangleD rectangleTwo)
        {
            return !(rectangleOne == rectangleTwo);
        }
    }
}
