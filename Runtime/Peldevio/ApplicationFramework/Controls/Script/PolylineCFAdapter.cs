/*
 * Hides Height and Width from editor and IntelliSense listings for polyline scripts; both still
 * forward to the shape adapter unchanged.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class PolylineCFAdapter : ShapeCFAdapter
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                base.Height = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
            }
        }
    }
}
