#region Using directives

using System.Windows;
using Orientation = System.Windows.Controls.Orientation;
using Peldevio.ApplicationFramework.Controls.Shapes;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Panel that is arranging its children in linear fashion.
    /// </summary>
    public class MinorLinearPanel : LinearPanel
    {
        /// <summary>
        /// Number of major ticks between which the minor ticks are distributed.
        /// </summary>
        public static readonly DependencyProperty MajorTickCountProperty;

        /// <summary>
        /// Initializes static members of the <see cref="MinorLinearPanel"/> class.
        /// </summary>
        static MinorLinearPanel()
        {
            FrameworkPropertyMetadata majorTickCountMetadata =
                new FrameworkPropertyMetadata(
                MajorScale.MajorTickCountProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsArrange);

            MajorTickCountProperty =
                MajorScale.MajorTickCountProperty.AddOwner(typeof(MinorLinearPanel), majorTickCountMetadata);
        }

        /// <summary>
        /// Gets or sets the number of major scale ticks.
        /// </summary>
        public int MajorTickCount
        {
            get
            {
                return ( int )this.GetValue(MajorTickCountProperty);
            }
            set
            {
                this.SetValue(MajorTickCountProperty, value);
            }
        }

        /// <summary>
        /// Arranges the children of the panel. Arranges each child so it is aligned along the major tick
        /// and between the major ticks along with the previous minor elements.
        /// </summary>
        /// <param name="finalSize">The final size that should be used to position the minor tick elements.</param>
        /// <returns>
        /// The actual size that was used after the elements were arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double majorInterval;
            double length = 0;
            if (Orientation == Orientation.Horizontal)
            {
                length = finalSize.Width;
            }
            else if (Orientation == Orientation.Vertical)
            {
                length = finalSize.Height;
            }

            // Major ticks span the full length with one at each end. For example, a length of 400
            // with 5 ticks gives an interval of 100.
            majorInterval = length / (MajorTickCount - 1);
            // Integer division gives the minor ticks per segment. For example, 12 children across
            // 4 segments gives 3, and each minor interval is then 25.
            int minorTickCount = InternalChildren.Count / (MajorTickCount - 1);
            double minorInterval = majorInterval / (minorTickCount + 1);

            double currentInterval = 0;

            int i = 0;
            int j = 0;

            Rect r = new Rect();

            foreach (UIElement element in InternalChildren)
            {
                // The position resets to the start of each major segment. A minor tick count of
                // zero skips the modulo, which would otherwise divide by zero.
                if ((minorTickCount == 0) || (i % minorTickCount == 0))
                {
                    currentInterval = majorInterval * j;
                    j++;
                }

                currentInterval += minorInterval;

                if (Orientation == Orientation.Horizontal)
                {
                    // Each tick is offset by a third of its own width from its computed position.
                    r.X = currentInterval - (element.DesiredSize.Width / 3.0);
                    r.Height = finalSize.Height;
                    r.Width = element.DesiredSize.Width;
                }
                else
                {
                    // A vertical scale counts up from the bottom, so Y is measured from the
                    // panel's height.
                    r.Y = finalSize.Height - currentInterval - (element.DesiredSize.Height / 3.0);
                    r.Width = finalSize.Width;
                    r.Height = element.DesiredSize.Height;
                }

                element.Arrange(r);
                i++;
            }

            return finalSize;
        }
    }
}
