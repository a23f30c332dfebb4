using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Partition properties
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PartInfo
    {
        /// <summary>
        /// Size of this structure, in bytes.
        /// </summary>
        public uint cbSize;

        /// <summary>
        /// file name
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szPartitionName;

        /// <summary>
        /// file system name (FAT)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szFileSys;

        /// <summary>
        /// volume label 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szVolumeName;

        /// <summary>
        /// Number of 512-byte sectors.  Incuding the boot sector, MBR,
        /// FAT space etc.
        /// </summary>
        public ulong snNumSectors;

        /// <summary>
        /// Date and time the partition was created.
        /// </summary>
        public Filetime ftCreated;

        /// <summary>
        /// Date and the the partition was last modified.
        /// </summary>
        public Filetime ftLastModified;

        /// <summary>
        /// Partition attribute.
        /// </summary>
        public uint dwAttributes;

        /// <summary>
        /// partition type
        /// </summary>
        public byte bPartType;
    }
}
