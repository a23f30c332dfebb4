using System;

namespace Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer
{
    /// <summary>
    /// Comparer which compares the complete Version.
    /// </summary>
    class DefaultVersionComparer : IVNextVersionComparer
    {
        /// <summary>
        /// Gets the type of Version comparer.
        /// </summary>
        public VNextVersionComparerType VNextVersionComparerType => VNextVersionComparerType.Default;

        /// <summary>
        /// Checks whether the given versions are equal.
        /// </summary>
        public bool IsMatch(Version a, Version b)
        {
            return (a == b);
        }
    }
}
