using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides a list of names of all LEDs of the current project.
    /// </summary>
    public interface ILedService
    {
        /// <summary>
        /// Returns a new List, so callers can change it.
        /// </summary>
        List<string> LedNames { get; }
    }
}
