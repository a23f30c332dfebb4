using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Structure holding information about a volume.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CeVolumeInfo
    {
        /// <summary>
        /// Size of this structure.
        /// </summary>
        public uint cbSize;

        /// <summary>
        /// Partition type as defined by CeVolumeAttribute
        /// </summary>
        public uint dwAttributes;

        /// <summary>
        /// Partition type as defined by CeVolumeFlag
        /// </summary>
        public uint dwFlags;

        /// <summary>
        /// Partition block size.
        /// </summary>
        public uint dwBlockSize;

        /// <summary>
        /// Storage name
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szStoreName;

        /// <summary>
        /// Parition name where volume is stored.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szPartitionName;
    }
}
