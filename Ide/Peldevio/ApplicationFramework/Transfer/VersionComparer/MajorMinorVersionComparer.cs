using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// Comparer which just compare Major and minor Version.
    /// </summary>
    class MajorMinorVersionComparer : IVersionComparer
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MajorMinorVersionComparer()
        {
            // Identifies the comparer that ignores the build and revision numbers.
            VersionComparerType = VersionComparerType.MajorMinor;
        }

        /// <summary>
        /// Gets enum type of comparer.
        /// </summary>
        public VersionComparerType VersionComparerType { get; }

        bool IVersionComparer.IsMatch(Version a, Version b)
        {
            return (a.Major == b.Major) && (a.Minor == b.Minor);
        }
    }
}
