using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Flags to determine the type of format to use.
    /// </summary>
    [Flags]
    public enum CeVolumeFlag : uint
    {
        /// <summary>
        /// Use transaction safe type
        /// </summary>
        TransactionSafe = 0x1,

        /// <summary>
        /// Use transaction type
        /// </summary>
        TransactWrite = 0x2,

        /// <summary>
        /// Use WFSC supporting type
        /// </summary>
        WfscSupported = 0x04,

        /// <summary>
        /// Use Lockfile supporting type
        /// </summary>
        LockfileSupported = 0x08,

        /// <summary>
        /// Use Network type
        /// </summary>
        Network = 0x10,

        /// <summary>
        /// Store defined as the Partition name passed to STORE_GetStoreInfo
        /// </summary>
        Store = 0x20,

        /// <summary>
        /// RAM file system volume
        /// </summary>
        RamFs = 0x40,

        /// <summary>
        /// File Security Enabled
        /// </summary>
        FileSecuritySupported = 0x80,

        /// <summary>
        /// Volume Supports 64-bit files
        /// </summary>
        Size64BitFilesSupported = 0x100
    }
}
