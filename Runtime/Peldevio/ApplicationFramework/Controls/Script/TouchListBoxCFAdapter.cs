/*
 * Forwards the touch list box's alternate and selected brushes and colours, item height, separator
 * visibility and scroll bar width between scripts and the adapted TouchListBox.TouchListBoxHostCF.
 * There is no cached reference: every property casts AdaptedObject on each access. An access
 * throws InvalidCastException if the adapted object is of another type, and NullReferenceException
 * if none is assigned.
 */
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TouchListBoxCFAdapter : RescoCFAdapter
    {
        #region private properties

        /// <summary>
        /// Re-reads AdaptedObject on every call rather than storing a field, so a newly assigned
        /// host is used immediately.
        /// </summary>
        private TouchListBox.TouchListBoxHostCF TouchListBox
        {
            get { return (TouchListBox.TouchListBoxHostCF)AdaptedObject; }
        }
        #endregion

        #region Public properties

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrushCF AlternateBackground
        {
            get { return TouchListBox.AlternateBackground; }
            set { TouchListBox.AlternateBackground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color AlternateForeground
        {
            get { return TouchListBox.AlternateForeground; }
            set { TouchListBox.AlternateForeground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrushCF SelectedBackground
        {
            get { return TouchListBox.SelectedBackground; }
            set { TouchListBox.SelectedBackground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color SelectedForeground
        {
            get { return TouchListBox.SelectedForeground; }
            set { TouchListBox.SelectedForeground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ItemHeight
        {
            // ItemHeight and ScrollBarWidth are passed through unchanged; this adapter applies no
            // range check of its own.
            get { return TouchListBox.ItemHeight; }
            set { TouchListBox.ItemHeight = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsSeparatorVisible
        {
            get { return TouchListBox.IsSeparatorVisible; }
            set { TouchListBox.IsSeparatorVisible = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ScrollBarWidth
        {
            get { return TouchListBox.ScrollBarWidth; }
            set { TouchListBox.ScrollBarWidth = value; }
        }

        #endregion
    }
}
