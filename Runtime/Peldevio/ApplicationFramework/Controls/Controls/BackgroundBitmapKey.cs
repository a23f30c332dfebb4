/*
 * Captures, as an immutable value, the size, start and end fill colors, fill direction, border
 * color, per-side border thickness and bevel settings that describe a background bitmap. The
 * constructor flattens the brush, thickness and bevel objects into plain int, double and enum
 * fields, so the key holds no reference to them, and later changes to those objects leave it
 * unchanged. Equals and GetHashCode cover these fields together, so keys built from equal inputs
 * match as Dictionary or HashSet keys.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class BackgroundBitmapKey
    {
        private readonly int width;
        private readonly int height;
        private readonly int backgroundStartColorRgb;
        private readonly int borderColorRgb;
        private readonly int backgroundEndColorRgb;
        private readonly FillDirection fillDirection;
        private readonly double borderThicknessLeft;
        private readonly double borderThicknessRigh;
        private readonly double borderThicknessTop;
        private readonly double borderThicknessBottom;
        private readonly LightAngle lightAngle;
        private readonly int bevelWidth;
        private readonly int shadowDepth;

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public int BackgroundStartColorRgb
        {
            get { return backgroundStartColorRgb; }
        }

        public int BorderColorRgb
        {
            get { return borderColorRgb; }
        }

        public int BackgroundEndColorRgb
        {
            get { return backgroundEndColorRgb; }
        }

        public FillDirection FillDirection
        {
            get { return fillDirection; }
        }

        public double BorderThicknessLeft
        {
            get { return borderThicknessLeft; }
        }

        public double BorderThicknessRigh
        {
            get { return borderThicknessRigh; }
        }

        public double BorderThicknessTop
        {
            get { return borderThicknessTop; }
        }

        public double BorderThicknessBottom
        {
            get { return borderThicknessBottom; }
        }

        public LightAngle LightAngle
        {
            get { return lightAngle; }
        }

        public int BevelWidth
        {
            get { return bevelWidth; }
        }

        public int ShadowDepth
        {
            get { return shadowDepth; }
        }


        /// <summary>
        /// background, beveledBorders and its BitmapEffect are dereferenced here, so passing null
        /// for any of them throws NullReferenceException. Colors are kept as ToArgb integers, so
        /// comparison works on the packed color value alone.
        /// </summary>
        public BackgroundBitmapKey(int width, int height, BrushCF background, int borderColorRgb, ThicknessCF borderThickness, BeveledBorders beveledBorders)
        {
            this.width = width;
            this.height = height;
            bevelWidth = beveledBorders.BitmapEffect.BevelWidth;
            shadowDepth = beveledBorders.BitmapEffect.ShadowDepth;
            borderThicknessLeft = borderThickness.Left;
            borderThicknessRigh = borderThickness.Right;
            borderThicknessBottom = borderThickness.Bottom;
            this.borderColorRgb = borderColorRgb;
            borderThicknessTop = borderThickness.Top;
            backgroundStartColorRgb = background.StartColor.ToArgb();
            lightAngle = beveledBorders.BitmapEffect.BevelLightAngle;
            fillDirection = background.FillDirection;
            backgroundEndColorRgb = background.EndColor.ToArgb();
        }

        /// <summary>
        /// The double thicknesses are compared with Equals rather than ==, so two NaN values count
        /// as equal, which matches GetHashCode hashing those same doubles.
        /// </summary>
        protected bool Equals(BackgroundBitmapKey other)
        {
            return Width == other.Width && Height == other.Height && BackgroundEndColorRgb == other.BackgroundEndColorRgb
                    && BorderThicknessLeft.Equals(other.BorderThicknessLeft) && Height == other.Height
                    && BorderColorRgb == other.BorderColorRgb && FillDirection == other.FillDirection
                    && BackgroundStartColorRgb == other.BackgroundStartColorRgb && BorderThicknessRigh.Equals(other.BorderThicknessRigh)
                    && BorderThicknessTop.Equals(other.BorderThicknessTop) && BorderThicknessBottom.Equals(other.BorderThicknessBottom)
                    && LightAngle == other.LightAngle && BevelWidth == other.BevelWidth && ShadowDepth == other.ShadowDepth;
        }

        /// <summary>
        /// Folds each field in by multiplying the running value by 397 and XOR-ing the next one,
        /// and with no checked context the products wrap on overflow instead of throwing. For Width
        /// 2 and Height 3 the first step gives 2*397 = 794, and 794 ^ 3 = 793. Equal keys yield
        /// equal hashes because every field hashed here is also compared in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (((((((((((Width * 397 ^ Height) * 397 ^ BackgroundStartColorRgb) * 397 ^ BorderColorRgb)
                * 397 ^ BackgroundEndColorRgb) * 397 ^ (int)FillDirection) * 397 ^ BorderThicknessLeft.GetHashCode())
                * 397 ^ BorderThicknessRigh.GetHashCode()) * 397 ^ BorderThicknessTop.GetHashCode()) * 397 ^ BorderThicknessBottom.GetHashCode())
                * 397 ^ (int)LightAngle) * 397 ^ BevelWidth) * 397 ^ ShadowDepth;
        }

        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived class never equals a plain
        /// BackgroundBitmapKey, even when all fields match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.GetType() == GetType() && Equals((BackgroundBitmapKey) obj);
        }
    }
}
