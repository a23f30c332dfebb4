/*
 * Declares an undo/redo stack. Undo units are registered one at a time or grouped between
 * OpenParentUndo and CloseParentUndo. Units can be undone one or several at a time and redone, and
 * the stack can be cleared or switched through IsEnabled. Descriptions of the next undo and redo
 * are exposed for display.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IUndoService
    {
        #region Functions
        void RegisterUndoUnit(IUndoUnit undoUnit);
        /// <summary>
        /// The returned unit is the one that CloseParentUndo takes to end the group.
        /// </summary>
        IParentUndoUnit OpenParentUndo(string parentUndodescription);
        void CloseParentUndo(IParentUndoUnit parentUndoUnit);
        bool IsUndoAvailable();
        void Undo();
        void Undo(int numberOfUndos);
        bool IsRedoAvailable();
        void Redo();
        void ClearAllUndoUnits();

        /// <summary>
        /// Returns a list of undo descriptions for all elements in the stack
        /// </summary>
        List<string> UndoDescriptions();

        #endregion
        #region Properties
        bool IsEnabled
        {
            get;
            set;
        }

        string UndoDescription
        {
            get;
        }

        string RedoDescription  
        {
            get;
        }
        #endregion
        #region Events
        event EventHandler UndoRegistered;

        event EventHandler<UndoEventArgs> AfterUndo;

        event EventHandler<UndoEventArgs> AfterRedo;
        #endregion
    }
}
