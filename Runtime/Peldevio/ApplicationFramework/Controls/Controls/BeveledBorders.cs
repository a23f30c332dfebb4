/*
 * Paints a beveled frame as four filled trapezoids, lighter on two sides and darker on the other
 * two, into an OffscreenGraphics or a supplied Graphics. The public Draw overloads decide how much
 * of the bevel uses the border color and how much the background color. Each ring is then handed
 * to the private Draw, which unpacks the rectangle for AddBevel. All of them read the shared
 * BitmapEffectCF: BevelWidth sets the total ring thickness and BevelLightAngle picks which sides
 * are lit.
 */
using System;

using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.TypeConverters;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class BeveledBorders
    {
        /// <summary>
        /// Created lazily by the BitmapEffect getter. AddBevel reads the field directly and draws
        /// nothing while it is still null.
        /// </summary>
        private BitmapEffectCF bitmapEffect = null;
        /// <summary>
        /// Ratio handed to ColorSpaceConverter when deriving the light and dark shades.
        /// </summary>
        private const double LightAndDarkColorRatio = 0.2;

        #region Properties

        public BitmapEffectCF BitmapEffect
        {
            get
            {
                if (this.bitmapEffect == null)
                    this.bitmapEffect = new BitmapEffectCF();

                return this.bitmapEffect;
            }
            set
            {
                this.bitmapEffect = value;
            }
        }
        #endregion

        #region methods

        public void Draw(OffscreenGraphics offscreenGraphics, System.Drawing.Rectangle bounds, System.Drawing.Color color)
        {
            // This reads the bevel width through the BitmapEffect property, which creates a
            // default effect when none was assigned first.
            this.Draw(offscreenGraphics, bounds, color, this.BitmapEffect.BevelWidth, null);
        }

        //This method first draws the outside border and then the inside border at the deflated rectangle
        public void Draw(OffscreenGraphics offscreenGraphics, Rectangle bounds, Color backgroundColor, Color borderColor, int borderThickness, Graphics graphics = null)
        {
            // A bevel width below 1 draws nothing at all. Reading through the BitmapEffect property
            // creates a default effect when none was assigned, so the reads below find one.
            if (this.BitmapEffect.BevelWidth < 1) return;
            // Example: BevelWidth 5 and borderThickness 2 give -3. A 2-pixel border-colored ring
            // is drawn at the edge, then a 3-pixel background-colored ring inside it, filling the
            // full 5 pixels.
            int inflateAmount = borderThickness - this.bitmapEffect.BevelWidth;
            // A borderThickness of 0 or less skips the border and paints the whole BevelWidth ring
            // in the background color.
            if (borderThickness > 0)
            {
                // A border thicker than the bevel takes the else branch, which paints one
                // BevelWidth ring in the border color only. Equal widths leave a zero-thickness
                // inner ring.
                if (inflateAmount <= 0)
                {
                    var x = bounds;
                    this.Draw(offscreenGraphics, x, borderColor, borderThickness, graphics);
                    x.Inflate(-borderThickness, -borderThickness);
                    this.Draw(offscreenGraphics, x, backgroundColor, System.Math.Abs(inflateAmount), graphics);
                }
                else
                    this.Draw(offscreenGraphics, bounds, borderColor, this.bitmapEffect.BevelWidth, graphics);
            }
            else
                this.Draw(offscreenGraphics, bounds, backgroundColor, this.bitmapEffect.BevelWidth, graphics);
        }
        
        void Draw(OffscreenGraphics offscreenGraphics, Rectangle bounds, Color color, int borderThickness, Graphics graphics=null)
        {
            int left = bounds.Left;
            int top = bounds.Top;
            int width = bounds.Width;
            int height = bounds.Height;
            this.AddBevel(offscreenGraphics, graphics, left, top, width, height, color, borderThickness);
        }

       private void AddBevel(OffscreenGraphics offscreenGraphics, System.Drawing.Graphics graphics, int x, int y, int width, int height, Color backColor, int thickness )
       {
            if (this.bitmapEffect != null && this.bitmapEffect.BevelWidth != 0)
            {
                if (backColor == Color.Empty) return;

                System.Drawing.Point upperLeft = new Point(x, y);
                System.Drawing.Point upperRight = new Point(x + width, y);
                System.Drawing.Point lowerRight = new Point(x + width, y + height);
                System.Drawing.Point lowerLeft = new Point(x, y + height);
                // Inner corners sit thickness pixels in from each outer corner. With x=0, y=0,
                // width=10, height=10 and thickness=2, the inner corners are (2,2) to (8,8), so
                // the top trapezoid is (0,0),(10,0),(8,2),(2,2).
                System.Drawing.Point innerUpperLeft = new Point(x + thickness, y + thickness);
                System.Drawing.Point innerUpperRight = new Point(x + width - thickness, y + thickness);
                System.Drawing.Point innerLowerRight = new Point(x + width - thickness, y + height - thickness);
                System.Drawing.Point innerLowerLeft= new Point(x + thickness, y + height - thickness);

                Color lightColor;
                Color darkColor;
                
                ColorSpaceConverter.GetLightAndDarkColorVariations(backColor, LightAndDarkColorRatio, out lightColor, out darkColor);
            
                SolidBrush lightColorBrush;
                SolidBrush darkColorBrush;

                // For any light angle other than UpperLeft the two shades swap, so top and left
                // get the dark shade and right and bottom the light one.
                if (this.bitmapEffect.BevelLightAngle != LightAngle.UpperLeft)
                {
                    lightColorBrush = offscreenGraphics.CreateSolidBrush(darkColor);
                    darkColorBrush = offscreenGraphics.CreateSolidBrush(lightColor);
                }
                else
                {
                    lightColorBrush = offscreenGraphics.CreateSolidBrush(lightColor);
                    darkColorBrush = offscreenGraphics.CreateSolidBrush(darkColor);
                }

                Point[] outerTopFrame = { upperLeft, upperRight, innerUpperRight, innerUpperLeft };
                Point[] outerLeftFrame = { upperLeft, innerUpperLeft, innerLowerLeft, lowerLeft};

                Point[] outerBottomFrame = { lowerLeft, lowerRight, innerLowerRight, innerLowerLeft};
                Point[] outerRightFrame = { upperRight, innerUpperRight, innerLowerRight, lowerRight};
                // A supplied Graphics takes precedence, but the brushes come from
                // offscreenGraphics either way. Dark sides are filled after light ones, so where a
                // light and a dark frame share a corner diagonal, the dark fill is painted last.
                if (graphics != null)
                {
                    graphics.FillPolygon(lightColorBrush, outerLeftFrame);
                    graphics.FillPolygon(lightColorBrush, outerTopFrame);
                    graphics.FillPolygon(darkColorBrush, outerRightFrame);
                    graphics.FillPolygon(darkColorBrush, outerBottomFrame);
                }
                else
                {
                    offscreenGraphics.FillPolygon(lightColorBrush, outerLeftFrame);
                    offscreenGraphics.FillPolygon(lightColorBrush, outerTopFrame);
                    offscreenGraphics.FillPolygon(darkColorBrush, outerRightFrame);
                    offscreenGraphics.FillPolygon(darkColorBrush, outerBottomFrame);
                }
            }
        }

        #endregion
    }
}
