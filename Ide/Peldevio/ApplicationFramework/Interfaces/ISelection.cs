using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for selection of a UI list.
    /// </summary>
    public interface ISelection
    {
        #region Properties

        /// <summary>
        /// The value of a user selection.
        /// Null means no selection was made.
        /// </summary>
        string Value { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Event of a user selection.
        /// </summary>
        event EventHandler SelectionDone;

        #endregion events
    }
}
