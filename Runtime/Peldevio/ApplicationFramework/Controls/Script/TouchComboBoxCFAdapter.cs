/*
 * Forwards the touch combo box's alternate and selected brushes and colours, item height and arrow
 * box width between scripts and the adapted TouchComboBox.TouchComboBoxHostCF. There is no cached
 * reference: every property casts AdaptedObject on each access. An access throws
 * InvalidCastException if the adapted object is of another type, and NullReferenceException if
 * none is assigned.
 */
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TouchComboBoxCFAdapter : RescoCFAdapter
    {
        #region private properties

        /// <summary>
        /// Re-reads AdaptedObject on every call rather than storing a field, so a newly assigned
        /// host is used immediately.
        /// </summary>
        private TouchComboBox.TouchComboBoxHostCF TouchComboBox
        {
            get { return (TouchComboBox.TouchComboBoxHostCF)AdaptedObject; }
        }
        #endregion

        #region Public properties

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrushCF AlternateBackground
        {
            get { return TouchComboBox.AlternateBackground; }
            set { TouchComboBox.AlternateBackground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color AlternateForeground
        {
            get { return TouchComboBox.AlternateForeground; }
            set { TouchComboBox.AlternateForeground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BrushCF SelectedBackground
        {
            get { return TouchComboBox.SelectedBackground; }
            set { TouchComboBox.SelectedBackground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color SelectedForeground
        {
            get { return TouchComboBox.SelectedForeground; }
            set { TouchComboBox.SelectedForeground = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ItemHeight
        {
            get { return TouchComboBox.ItemHeight; }
            // Values pass straight through with no range check in this adapter.
            set { TouchComboBox.ItemHeight = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ArrowBoxWidth
        {
            get { return TouchComboBox.ArrowBoxWidth; }
            set { TouchComboBox.ArrowBoxWidth = value; }
        }

        #endregion
    }
}
