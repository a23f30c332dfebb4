/*
 * Holds, in freely settable properties, what a circular meter needle needs: the indicator brush,
 * pens, the meter rectangle, needle size and margin, and a low-pass filter value. It has no logic
 * and checks no values, so keeping the fields consistent, such as a positive Width and Height, is
 * up to the code that fills it in. An instance can be passed as the ICircularMeterInfo argument of
 * INeedleRendererCF.DrawNeedle.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class CircularMeterInfo : ICircularMeterInfo
    {
        private BrushCF indicatorColor;
        /// <summary>
        /// The Pen fields are only referenced: nothing here creates or disposes them, so whoever
        /// assigns a pen keeps ownership of it and is responsible for disposing it.
        /// </summary>
        private Pen lighterPen;
        private Pen darkerPen;
        private double filterLowPass;
        /// <summary>
        /// Width, Height, Left and Top describe the meter rectangle, the same four values that
        /// CommonNeedleRendererCF.ApplyOffsetOnPoints takes to move needle points to its center.
        /// </summary>
        private int width;
        private int height;
        private int left;
        private int top;
        private double indicatorWidth;
        private double indicatorLength;
        private double needleTipLengthRatio;
        private ThicknessCF indicatorMargin;
        private bool isShortIndicator;
        private Pen thickerLightPen;

        public BrushCF IndicatorColor
        {
            get { return indicatorColor; }
            set { indicatorColor = value; }
        }

        public Pen LighterPen
        {
            set { lighterPen = value; }
            get { return lighterPen; }
        }

        public Pen DarkerPen
        {
            set { darkerPen = value; }
            get { return darkerPen; }
        }

        public double FilterLowPass
        {
            set { filterLowPass = value; }
            get { return filterLowPass; }
        }

        public int Width
        {
            set { width = value; }
            get { return width; }
        }

        public int Height
        {
            set { height = value; }
            get { return height; }
        }

        public int Left
        {
            set { left = value; }
            get { return left; }
        }

        public int Top
        {
            set { top = value; }
            get { return top; }
        }

        public double IndicatorWidth
        {
            set { indicatorWidth = value; }
            get { return indicatorWidth; }
        }

        public double IndicatorLength
        {
            set { indicatorLength = value; }
            get { return indicatorLength; }
        }

        public double NeedleTipLengthRatio
        {
            set { needleTipLengthRatio = value; }
            get { return needleTipLengthRatio; }
        }

        public ThicknessCF IndicatorMargin
        {
            set { indicatorMargin = value; }
            get { return indicatorMargin; }
        }

        public bool IsShortIndicator
        {
            set { isShortIndicator = value; }
            get { return isShortIndicator; }
        }

        public Pen ThickerLightPen
        {
            set { thickerLightPen = value; }
            get { return thickerLightPen; }
        }
    }
}
