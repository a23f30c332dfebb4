using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Symbols, whose behavior can be configured via a string interval list, can implement this interface.
    /// </summary>
    public interface ISupportStringIntervals
    {
        #region Properties

        /// <summary>
        /// Returns a list of intervals for a more detailed configuration of the behavior
        /// </summary>
        IList Intervals { get; }

        #endregion
    }
}
