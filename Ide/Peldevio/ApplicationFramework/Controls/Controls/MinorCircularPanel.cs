#region Using directives

using System.Windows;
using Peldevio.ApplicationFramework.Common.Logic;

#endregion

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Panel that is arranging its children in circular fashion.
    /// </summary>
    public class MinorCircularPanel : CircularPanel
    {
        /// <summary>
        /// Number of major ticks between which the minor ticks are distributed.
        /// </summary>
        public static readonly DependencyProperty MajorTickCountProperty;

        /// <summary>
        /// Initializes static members of the <see cref="MinorCircularPanel"/> class.
        /// </summary>
        static MinorCircularPanel()
        {
            FrameworkPropertyMetadata majorTickCountMetadata =
                new FrameworkPropertyMetadata(
                MajorScale.MajorTickCountProperty.DefaultMetadata.DefaultValue,
                 FrameworkPropertyMetadataOptions.AffectsArrange);

            MajorTickCountProperty =
                MajorScale.MajorTickCountProperty.AddOwner(typeof(MinorCircularPanel), majorTickCountMetadata);
        }

        /// <summary>
        /// Gets or sets the number of major scale ticks.
        /// </summary>
        public int MajorTickCount
        {
            get
            {
                return (int)this.GetValue(MajorTickCountProperty);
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
            // Ticks run from StartAngle towards decreasing angles, in steps of majorInterval per
            // major segment.
            double scaleSweepAngle = ArcLogic.CalculateSweepAngle(StartAngle, EndAngle);
            double angle = 0.0;
            // For example, a 270 degree sweep with 5 major ticks gives a major interval of 67.5
            // degrees.
            double majorInterval = scaleSweepAngle / (MajorTickCount - 1);
            // This is the number of minor ticks per major segment. For example, 12 children across
            // 4 segments gives 3. Integer division drops any remainder.
            int minorTickCount = Children.Count / (MajorTickCount - 1);
            // The minor ticks split a segment into minorTickCount + 1 equal gaps, so none falls on
            // a major tick. For example, 3 minor ticks give gaps of 16.875 degrees.
            double minorInterval = majorInterval / (minorTickCount + 1);

            int i = 0;
            int j = 0;
            foreach (UIElement item in Children)
            {
                // At the first minor of each segment, the angle restarts from that segment's major
                // tick. The zero test avoids a modulo by zero when there are fewer children than
                // segments.
                if (((minorTickCount == 0) || (i % minorTickCount == 0)))
                {
                    angle = StartAngle - (majorInterval * j);
                    j++;
                }

                angle -= minorInterval;

                AddTransform(item, angle, finalSize);
                i++;
            }
            return finalSize;
        }
    }
}
