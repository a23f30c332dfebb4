using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// Comparer which always returns true regardless of input.
    /// </summary>
    class AlwaysTrueVersionComparer : IVersionComparer
    {
        /// <summary>
        /// default Constructor.
        /// </summary>
        public AlwaysTrueVersionComparer()
        {
            // Lets callers see that this comparer accepts any version pair.
            VersionComparerType = VersionComparerType.AlwaysTrue;
        }

        /// <summary>
        /// Gets enum for the type of comparer.
        /// </summary>
        public VersionComparerType VersionComparerType { get; }

        /// <summary>
        /// Compares the versions. Returns true.
        /// </summary>
        /// <param name="a">first Version.</param>
        /// <param name="b">second Version.</param>
        /// <returns>true.</returns>
        bool IVersionComparer.IsMatch(Version a, Version b)
        {
            // Ignores both arguments, so null versions are accepted as well.
            return true;
        }
    }
}
