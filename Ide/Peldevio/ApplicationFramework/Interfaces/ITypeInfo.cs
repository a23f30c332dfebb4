using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for meta information about a managed or unmanaged type.
    /// </summary>
    public interface ITypeInfo
    {
        #region Properties

        /// <summary>
        /// Returns the corresponding type object
        /// </summary>
        Type Type { get; }

        #endregion
    }
}
