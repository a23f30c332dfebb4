using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Partition attributes.
    /// </summary>
    [Flags]
    public enum PartitionAttribute : uint
    {
        /// <summary>
        /// This partition will be the first to have it's in-ROM files deleted when ROM space is low.
        /// </summary>
        Expendable = 0x00000001,

        /// <summary>
        /// This partition can never be written to.
        /// </summary>
        Readonly = 0x00000002,

        /// <summary>
        /// The associated non-persistent partition is allowed to be formatted automatically if it cannot be mounted.
        /// </summary>
        Autoformat = 0x00000004,

        /// <summary>
        /// Reserved. 
        /// </summary>
        Active = 0x08,

        /// <summary>
        /// Reserved. 
        /// </summary>
        Boot = 0x08,

        /// <summary>
        /// This partition is currently mounted.
        /// </summary>
        Mounted = 0x00000010
    }
}
