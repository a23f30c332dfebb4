using System.Windows;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// This class adapts a Polyline object for use with the Peldevio InSight scripting system.
    /// </summary>
    public class PolylineAdapter : ColorElementAdapter
    {
        #region NOT USED

        /// <summary>
        /// Sets or retrieves the height of the polyline.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Height
        {
            // Hidden from script editors but still functional; the base implementation is used
            // unchanged.
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Sets or retrieves the width of the polyline.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        #endregion NOT USED
    }
}
