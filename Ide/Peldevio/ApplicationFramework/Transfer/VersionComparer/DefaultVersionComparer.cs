using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// Comparer which compares the complete Version.
    /// </summary>
    class DefaultVersionComparer : IVersionComparer
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public DefaultVersionComparer()
        {
            // Identifies the strict comparer, which is the one registered when no relaxing feature
            // is active.
            VersionComparerType = VersionComparerType.Default;
        }

        /// <summary>
        /// Gets the type of Version comparer.
        /// </summary>
        public VersionComparerType VersionComparerType { get; }

        bool IVersionComparer.IsMatch(Version a, Version b)
        {
            return (a == b);
        }
    }
}
