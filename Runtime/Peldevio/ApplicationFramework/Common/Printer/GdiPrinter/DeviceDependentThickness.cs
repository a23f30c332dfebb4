/*
 * Holds a four-sided inset in device pixels, as produced by GdiHelper from point-based thicknesses
 * and used for page margins and block padding. Each side can be set after construction.
 */
namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class DeviceDependentThickness
    {
        private int m_Bottom;
        private int m_Left;
        private int m_Right;
        private int m_Top;

        /// <summary>
        /// One value is applied to all four sides.
        /// </summary>
        public DeviceDependentThickness(int padding) : this(padding, padding, padding, padding)
        { }

        /// <summary>
        /// The order of the parameters is left, top, right, bottom.
        /// </summary>
        public DeviceDependentThickness(int left, int top, int right, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Bottom
        {
            get { return m_Bottom; }
            set { m_Bottom = value; }
        }

        public int Left
        {
            get { return m_Left; }
            set { m_Left = value; }
        }

        public int Right
        {
            get { return m_Right; }
            set { m_Right = value; }
        }

        public int Top
        {
            get { return m_Top; }
            set { m_Top = value; }
        }
    }
}
