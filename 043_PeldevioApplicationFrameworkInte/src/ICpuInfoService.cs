namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A Utility to retrieve CPU information.
    /// </summary>
    public interface ICpuInfoService
    {
        /// <summary>
        /// Returns true if only one CPU is detected.
        /// </summary>
        /// <returns>Returns true if only one CPU is detected.</returns>
        bool IsSingleCore();
    }
}
