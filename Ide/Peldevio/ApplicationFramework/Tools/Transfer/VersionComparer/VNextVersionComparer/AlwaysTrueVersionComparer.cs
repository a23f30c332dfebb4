using System;

namespace Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer
{
    /// <summary>
    /// Comparer which accepts any Version.
    /// </summary>
    class AlwaysTrueVersionComparer : IVNextVersionComparer
    {
        /// <summary>
        /// Gets the type of Version comparer.
        /// </summary>
        public VNextVersionComparerType VNextVersionComparerType => VNextVersionComparerType.AlwaysTrue;

        /// <summary>
        /// Checks whether the given versions are equal.
        /// </summary>
        public bool IsMatch(Version a, Version b)
        {
            return true;
        }
    }
}
