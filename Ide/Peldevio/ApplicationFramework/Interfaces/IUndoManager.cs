/*
 * Declares a factory of undo services for designer hosts, with one settable active service and
 * undo-registered, after-undo and after-redo events.
 */
using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IUndoManager
    {
        #region Methods
        IUndoService CreateUndoService(IDesignerHost designerHost);
        #endregion

        #region Properties
        /// <summary>
        /// Settable, so the caller chooses which service is active.
        /// </summary>
        IUndoService ActiveUndoService
        {
            get;
            set;
        }
        #endregion

        #region Events
        event EventHandler UndoRegistered;

        event EventHandler<UndoEventArgs> AfterUndo;

        event EventHandler<UndoEventArgs> AfterRedo;
        #endregion
    }
}
