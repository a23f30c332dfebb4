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

        /// <summary>
        /// Returns true if the program runs emulated on a processor of another architecture (an x86 or
        /// x64 program on ARM64).
        /// </summary>
        bool IsOSArchitectureWoWEmulated();
    }
}
