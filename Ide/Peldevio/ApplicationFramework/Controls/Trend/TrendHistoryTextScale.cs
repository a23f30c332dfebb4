/*
 * Shows a numeric value as text on one tick of a scale. Value reads and writes the inherited
 * MinimumProperty, and each render copies it into the second tick's text before the base scale
 * draws.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Shapes;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    public class TrendHistoryTextScale : Scale
    {
        public static readonly DependencyProperty ValueProperty;
        public const int MinValueForMajorTickCount = 2;

        static TrendHistoryTextScale() {
            // Defaults to true, and AffectsRender makes any change to it schedule a redraw.
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender);
            ValueProperty = DependencyProperty.Register(Peldevio.ApplicationFramework.Controls.Controls.UiPropertyNames.ValuePropertyName, typeof(bool), typeof(TrendHistoryTextScale), metadata);
        }

        /// <summary>
        /// Setting this also changes the scale's minimum, since both share MinimumProperty.
        /// </summary>
        public double Value
        {
            set
            {
                SetValue(MinimumProperty, value);
            }
            get
            {
                return (double)GetValue(MinimumProperty);
            }
        }

        private void UpdateValueText() {
            // Requires the tick at index 1 to be a TickText, or the cast throws.
            TickText text = (TickText)m_Ticks[1];
            text.Text = Value.ToString();
        }

        /// <summary>
        /// With five ticks, index 1 used above is in range.
        /// </summary>
        protected override int TotalTickCount => 5;
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext) {
            // Runs before base rendering so the drawn text reflects the current Value.
            UpdateValueText();
            base.OnRender(drawingContext);
        }
    }
}
