using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// PrintSetting Color Type
    /// </summary>
    public enum ColorType
    {
        /// <summary>
        /// Monochrome color type
        /// </summary>
        MONOCHROME = 1,

        /// <summary>
        /// Color type
        /// </summary>
        COLOR = 2,

        BlackAndWhite = MONOCHROME,
    }
}
