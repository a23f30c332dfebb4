using System;

namespace Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer
{
    /// <summary>
    /// Comparer which compares the major and minor Version.
    /// </summary>
    class MajorMinorVersionComparer : IVNextVersionComparer
    {
        /// <summary>
        /// Gets the type of Version comparer.
        /// </summary>
        public VNextVersionComparerType VNextVersionComparerType => VNextVersionComparerType.MajorMinor;

        /// <summary>
        /// Checks whether the given versions are equal.
        /// </summary>
        public bool IsMatch(Version a, Version b)
        {
            return (a.Major == b.Major) && (a.Minor == b.Minor);
        }
    }
}
