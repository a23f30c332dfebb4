/*
 * Keeps a rendered control's size out of script hands: Width and Height read through to the base
 * adapter, are hidden from editor listings, and assignments to them are silently ignored.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class RenderableCFAdapter : ControlCFAdapter
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Width
        {
            get => base.Width;
            set { /* Read-only */ }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Height
        {
            get => base.Height;

            set { /* Read-only */ }
        }
    }
}
