using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Cloneable, so a brush can be copied before it is changed.
    /// </summary>
    public interface IBrushCF : ICloneable
    {
        /// <summary>
        /// Gets the start color of the brush.
        /// </summary>
        Color StartColor { get; set; }

        /// <summary>
        /// Gets the end color of the brush.
        /// </summary>
        Color EndColor { get; set; }

        /// <summary>
        /// Gets or sets the fill direction.
        /// </summary>
        FillDirection FillDirection { get; set; }
    }
}
