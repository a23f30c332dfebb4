using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Base class for adapters of filled controls. Subclasses supply the brush and outline storage.
    /// </summary>
    public abstract class ColorControlCFAdapter : ControlCFAdapter, IColorControlAdapter
    {
        /// <summary>
        /// Gets or sets the brush used for painting the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract BrushCF Fill { get; set; }

        /// <summary>
        /// Gets or sets the brush used for painting the outline of the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract BrushCF Outline { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the drawing border for a control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract double OutlineThickness { get; set; }

        #region IColorControlAdapter Members

        IBrushCF IColorControlAdapter.Fill
        {
            get { return Fill; }
            // Uses as, so an IBrushCF that is not a BrushCF is stored as null rather than
            // throwing.
            set { Fill = value as BrushCF; }
        }

        IBrushCF IColorControlAdapter.Outline
        {
            get { return Outline; }
            // Same conversion as Fill: a non-BrushCF brush becomes null.
            set { Outline = value as BrushCF; }
        }

        double IColorControlAdapter.OutlineThickness
        {
            get { return OutlineThickness; }
            set { OutlineThickness = value; }
        }
        #endregion
    }
}
