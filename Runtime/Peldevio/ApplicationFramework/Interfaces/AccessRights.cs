using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Describes how you can access a tag.
    /// </summary>
    [Flags]
    public enum AccessRights
    {
        /// <summary>
        /// Access to the tag is not set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Read from the tag.
        /// </summary>
        Read = 0x01, //00000001

        /// <summary>
        /// Read and write to the tag.
        /// </summary>
        ReadWrite = (Write | Read), // 0x00000010 | 0x00000001 ------> 00010001(binary)

        /// <summary>
        /// Write to the tag.
        /// </summary>
        Write = 0x10, //00010000

        /// <summary>
        /// Same as None: no access right of its own given.
        /// </summary>
        NoneAccess = None,

        /// <summary>
        /// Same as Read.
        /// </summary>
        SyncRead = Read,

        /// <summary>
        /// Same as Write.
        /// </summary>
        SyncWrite = Write
    }
}
