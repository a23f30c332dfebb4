using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Operations on one value
    /// </summary>
    public enum UnaryOperations
    {
        /// <summary>
        /// Add one
        /// </summary>
        Incrementation = 0,

        /// <summary>
        /// Subtract one
        /// </summary>
        Decrementation = 1,

        /// <summary>
        /// Change the sign
        /// </summary>
        Negation = 2,
    }
}
