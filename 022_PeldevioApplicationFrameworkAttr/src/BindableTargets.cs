using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates bindable targets.
    /// </summary>
    [Flags]
    public enum BindableTargets
    {
        /// <summary>
        /// None indicates.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Desktop Runtime indicates.
        /// </summary>
        PC = 0x1,

        /// <summary>
        /// Compact Runtime indicates.
        /// </summary>
        CE = 0x2,

        /// <summary>
        /// All indicates.
        /// </summary>
        All = PC | CE,

        /// <summary>
        /// Property bindings indicates.
        /// </summary>
        Properties = 0x4
    }
}
