using System;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// Interface for version comparer service implementations.
    /// </summary>
    public interface IVersionComparer
    {
        /// <summary>
        /// Gets the type of the version comparer.
        /// </summary>
        VersionComparerType VersionComparerType { get; }

        /// <summary>
        /// Checks whether the given versions are equal.
        /// </summary>
        /// <param name="a">Version of the project.</param>
        /// <param name="b">The DTVersion of the target.</param>
        bool IsMatch(Version a, Version b);
    }
}
