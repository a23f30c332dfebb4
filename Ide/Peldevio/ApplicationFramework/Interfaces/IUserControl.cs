using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for UI lists.
    /// </summary>
    public interface IUserControl
    {
        #region Methods

        /// <summary>
        /// Commit the user control
        /// </summary>
        void Apply();

        /// <summary>
        /// Cancel the user control
        /// </summary>
        void Cancel();

        #endregion

        #region Properties

        /// <summary>
        /// Checks whether the selection is valid.
        /// </summary>
        bool Valid { get; }

        #endregion

        #region Events

        /// <summary>
        /// Event of a user selection.
        /// </summary>
        event EventHandler SelectionDone;

        #endregion events
    }
}
