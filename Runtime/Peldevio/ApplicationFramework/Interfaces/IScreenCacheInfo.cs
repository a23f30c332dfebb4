namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Usage data used to choose which cached screens to evict.
    /// </summary>
    public interface IScreenCacheInfo
    {
        /// <summary>
        /// Gets the creation time of the screen in ticks.
        /// </summary>
        /// <value>
        /// The created.
        /// </value>
        long Created
        {
            get;
        }

        /// <summary>
        /// Gets the usage count.
        /// </summary>
        int UsageCount
        {
            get;
        }

        /// <summary>
        /// Calculate the Age (time in screen cache)
        /// </summary>
        /// <returns></returns>
        long Age();

        /// <summary>
        /// Increase the usage count.
        /// </summary>
        void IncreaseUsage();
    }
}
