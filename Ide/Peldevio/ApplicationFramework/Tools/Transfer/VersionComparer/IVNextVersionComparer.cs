using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer
{
    /// <summary>
    /// Interface for a vNext version comparer.
    /// </summary>
    public interface IVNextVersionComparer
    {
        /// <summary>
        /// Gets the type of the version comparer.
        /// </summary>
        VNextVersionComparerType VNextVersionComparerType { get; }

        /// <summary>
        /// Checks whether the given versions are equal.
        /// </summary>
        /// <param name="a">Version of the project.</param>
        /// <param name="b">The DTVersion of the target.</param>
        bool IsMatch(Version a, Version b);
    }
}
