namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Partition properties.
    /// </summary>
    public struct FormatOptions
    {
        /// <summary>
        /// Number of clusters. The minimum cluster size is 512 bytes and the maximum is 32 KB. Set this value to (*-1) to recommend a cluster size. 
        /// </summary>
        public uint dwClusSize;

        /// <summary>
        /// Number of root entries
        /// </summary>
        public uint dwRootEntries;

        /// <summary>
        /// FAT version to use. In general, exFAT is needed for cards above 32GB, and 12 or 16 for cards at or below this size.
        /// FatUtilCreateFat12 = 0,
        /// FatUtilCreateFat16 = 1,
        /// FatUtilCreateFat32 = 2,
        /// FatUtilCreateExfat = 3
        /// </summary>
        public uint dwFatVersion;

        /// <summary>
        /// Number of copies of the FAT table. The supported values are 1 or 2.
        /// </summary>
        public uint dwNumFats;

        /// <summary>
        /// Format flags.
        /// </summary>
        public uint dwFlags;
    }
}
