namespace Storage.Common
{
    /// <summary>
    /// Storage related action
    /// </summary>
    public enum StorageRequestAction
    {
        /// <summary>
        /// no action needed
        /// </summary>
        None,

        /// <summary>
        /// repair the storage
        /// </summary>
        CorruptRequestRepair,

        /// <summary>
        /// request an upgrade
        /// </summary>
        CorruptRequestUpgrade
    }
}
