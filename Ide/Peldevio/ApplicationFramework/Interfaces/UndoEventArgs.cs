using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class is used with the <see cref="IUndoUnit"/>
    /// </summary>
    public class UndoEventArgs : EventArgs
    {
        #region Private Members

        private readonly IUndoUnit m_UndoUnit;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the UndoEventArgs class.
        /// </summary>
        public UndoEventArgs(IUndoUnit undoUnit)
        {
            // The undo unit is stored as given; null is not checked.
            m_UndoUnit = undoUnit;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the unit changed.
        /// </summary>
        public IUndoUnit UndoUnit
        {
            get { return m_UndoUnit; }
        }

        #endregion
    }
}
