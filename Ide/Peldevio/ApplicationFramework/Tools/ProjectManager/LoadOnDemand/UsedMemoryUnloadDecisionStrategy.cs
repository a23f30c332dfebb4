using System;
using System.Diagnostics;
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand
{
    /// <summary>
    /// Unload decision strategy based on the applications current memory usage
    /// </summary>
    public class UsedMemoryUnloadDecisionStrategy : UnloadDecisionStrategyBase
    {
        #region constructors
        /// <summary>
        /// Ctor
        /// </summary>
        public UsedMemoryUnloadDecisionStrategy()
        { }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="minimumLoadedDesigners"></param>
        public UsedMemoryUnloadDecisionStrategy(int minimumLoadedDesigners)
            : base(minimumLoadedDesigners)
        { }
        #endregion
        protected override bool ShouldUnload()
        {
            // Memory pressure alone is not enough: the count must also exceed the minimum before
            // unloading is asked for.
            if (IsTwoGigabyteProcessUsage)
                return base.ShouldUnload();

            return false;
        }
        /// <summary>
        /// Determine, if a process running as 32bit has more memory used than 2GB
        /// </summary>
        private bool IsTwoGigabyteProcessUsage
        {
            get
            {
                if (Is32BitProcess)
                    return GetUsedPrivateBytes() > int.MaxValue;

                // A 64-bit process never triggers this strategy.
                return false;
            }
        }

        /// <summary>
        /// Returns the current private bytes used by the process
        /// </summary>
        /// <returns></returns>
        protected virtual long GetUsedPrivateBytes()
        {
            using (Process process = Process.GetCurrentProcess())
                return process.PrivateMemorySize64;
        }

        private bool Is32BitProcess
        {
            get
            {
                // Pointer size is 4 bytes only when running as a 32-bit process, including 32-bit
                // on a 64-bit OS.
                return IntPtr.Size == 4;
            }
        }
    }
}
