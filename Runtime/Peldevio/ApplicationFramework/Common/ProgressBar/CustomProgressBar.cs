/*
 * Wraps the OpenNETCF ProgressBar2 and hides its GradientStyle and DrawStyle with same-named
 * properties. Each property keeps the value it was given and passes a translated value on to the
 * base control.
 */
using OpenNETCF.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.ProgressBar
{
    /// <summary>
    /// Simple progress bar component designed to be one component for both a/c and we.
    /// </summary>
    public class CustomProgressBar : OpenNETCF.Windows.Forms.ProgressBar2
    {
        private GradientStyle _gradientStyle;
        private DrawStyle _drawStyle;

        public new GradientStyle GradientStyle
        {
            get => _gradientStyle;
            set
            {
                _gradientStyle = value;
                // Only Middle maps to the base Middle; every other value falls back to Left.
                base.GradientStyle = value == GradientStyle.Middle
                    ? OpenNETCF.Windows.Forms.GradientStyle.Middle
                    : OpenNETCF.Windows.Forms.GradientStyle.Left;
            }
        }

        public new DrawStyle DrawStyle
        {
            get => _drawStyle;
            set
            {
                _drawStyle = value;
                // Only Gradient is passed through as a gradient; any other value draws Solid.
                base.DrawStyle = value == DrawStyle.Gradient
                    ? OpenNETCF.Windows.Forms.DrawStyle.Gradient
                    : OpenNETCF.Windows.Forms.DrawStyle.Solid;
            }
        }
    }
}
