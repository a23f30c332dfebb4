using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Exposes the printer implementation type.
    /// </summary>
    public interface IPrinterService
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        Type Type { get; }
    }
}
