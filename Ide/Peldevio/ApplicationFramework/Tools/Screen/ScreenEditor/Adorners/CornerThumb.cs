/*
 * Supplies the small square handles used to resize an element in the screen editor. Every handle
 * is 4 by 4, half transparent and painted with one shared blue brush. Each handle records the
 * corner or edge it sits on, plus two factors that turn raw drag movement into width and height
 * changes. It also reports the opposite corner or edge, which stays put while that handle is
 * dragged.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    public class CornerThumb : Thumb
    {
        /// <summary>
        /// Appearance values are static and set once in the static constructor, so every thumb
        /// starts identical and InitialWidth and InitialHeight can be read without an instance.
        /// </summary>
        private static readonly double m_InitialWidth;
        private static readonly double m_InitialHeight;
        private static readonly double m_InitialOpacity;
        private static readonly Brush m_Background;
        private Corner m_Corner;
        private double m_HorizontalChangeFactor;
        private double m_VerticalChangeFactor;

        static CornerThumb()
        {
            m_InitialWidth = 4.0;
            m_InitialHeight = 4.0;
            m_InitialOpacity = 0.5;
            // The brush is frozen so it is read-only and can be shared by every thumb, across
            // threads if needed, instead of each thumb holding its own copy.
            m_Background = new SolidColorBrush(Colors.MediumBlue);
            m_Background.Freeze();
        }

        /// <summary>
        /// Only appearance is set here; both public constructors chain through this one, so every
        /// thumb gets the same size, brush and opacity.
        /// </summary>
        private CornerThumb()
        {
            Width = m_InitialWidth;
            Height = m_InitialHeight;
            Background = m_Background;
            Opacity = m_InitialOpacity;
        }

        public CornerThumb(Corner corner)
            : this()
        {
            m_Corner = corner;
        }

        /// <summary>
        /// Chains through the single-corner constructor, which already ran the appearance setup,
        /// then stores the two change factors.
        /// </summary>
        public CornerThumb(Corner corner, double horizontalChangeFactor, double verticalChangeFactor)
            : this(corner)
        {
            m_Corner = corner;
            HorizontalChangeFactor = horizontalChangeFactor;
            VerticalChangeFactor = verticalChangeFactor;
        }

        public Corner Corner
        {
            get { return m_Corner; }
            set { m_Corner = value; }
        }

        /// <summary>
        /// CornerThumbHelper multiplies the drag's raw HorizontalChange by this factor to get the
        /// width change, and does the same with VerticalChange for height; for example, a factor of
        /// -1 with a drag of -10 gives a width change of +10.
        /// </summary>
        public double HorizontalChangeFactor
        {
            get { return m_HorizontalChangeFactor; }
            set { m_HorizontalChangeFactor = value; }
        }

        public double VerticalChangeFactor
        {
            get { return m_VerticalChangeFactor; }
            set { m_VerticalChangeFactor = value; }
        }

        /// <summary>
        /// Maps the dragged handle to its opposite, for example Top to Bottom and LeftTop to
        /// RightBottom, so the resizer knows which side to anchor; any unlisted value falls back to
        /// RightBottom.
        /// </summary>
        public Corner FixedCorner
        {
            get
            {
                switch (m_Corner)
                {
                    case Corner.LeftTop:
                        return Corner.RightBottom;

                    case Corner.Top:
                        return Corner.Bottom;

                    case Corner.RightTop:
                        return Corner.LeftBottom;

                    case Corner.Right:
                        return Corner.Left;

                    case Corner.RightBottom:
                        return Corner.LeftTop;

                    case Corner.Bottom:
                        return Corner.Top;

                    case Corner.LeftBottom:
                        return Corner.RightTop;

                    case Corner.Left:
                        return Corner.Right;

                    default:
                        return Corner.RightBottom;
                }
            }
        }

        public static double InitialWidth
        {
            get { return m_InitialWidth; }
        }

        public static double InitialHeight
        {
            get { return m_InitialHeight; }
        }
    }
}
