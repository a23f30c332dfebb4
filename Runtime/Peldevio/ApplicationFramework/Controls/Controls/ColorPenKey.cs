/*
 * Immutable key for a pen defined by color and width, with value equality so that equal pairs
 * match as dictionary keys. Storing ToArgb means two colors with the same ARGB match even if one
 * is a named Color and the other is not.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class ColorPenKey
    {
        private readonly float width;
        private readonly int colorArgb;

        public float Width
        {
            get { return width; }
        }

        public int ColorARgb
        {
            get { return colorArgb; }
        }

        public ColorPenKey(Color color, float width)
        {
            this.width = width;
            colorArgb = color.ToArgb();
        }

        protected bool Equals(ColorPenKey other)
        {
            return Width.Equals(other.Width) && (ColorARgb == other.ColorARgb);
        }

        public override int GetHashCode()
        {
            // Multiplies the float hash by 397 and XORs in the ARGB int, and an overflow wraps
            // around instead of throwing.
            return (Width.GetHashCode() * 397) ^ ColorARgb;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.GetType() == GetType() && Equals((ColorPenKey)obj);
        }
    }
}
