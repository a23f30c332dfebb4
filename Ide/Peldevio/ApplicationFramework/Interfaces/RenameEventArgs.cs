/*
 * Event data for a rename: a sender object plus the old and new names, all fixed at construction.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class RenameEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Readonly fields mean every handler given the same args sees the same values.
        /// </summary>
        private readonly object m_Sender;
        private readonly string m_OldName;
        private readonly string m_NewName;

        #endregion
        #region Constructors

        public RenameEventArgs(object sender, string oldName, string newName)
        {
            m_Sender = sender;
            m_OldName = oldName;
            m_NewName = newName;
        }

        #endregion
        #region Public Properties

        public object Sender
        {
            get { return m_Sender; }
        }

        public string OldName
        {
            get { return m_OldName; }
        }

        public string NewName
        {
            get { return m_NewName; }
        }

        #endregion
    }
}
