using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Flags to determine the type of format to use
    /// </summary>
    [Flags]
    public enum CeVolumeAttribute : uint
    {
        /// <summary>
        /// Set the volume as Read-Only
        /// </summary>
        ReadOnly = 0x1,

        /// <summary>
        /// Hide the volume
        /// </summary>
        Hidden = 0x2,

        /// <summary>
        /// Make the volume removable
        /// </summary>
        Removable = 0x4,

        /// <summary>
        /// Make the volume System
        /// </summary>
        System = 0x8,

        /// <summary>
        /// Make the volume Boot
        /// </summary>
        Boot = 0x10
    }
}
