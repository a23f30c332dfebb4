/*
 * Keeps two size-limited stacks of undo units and routes each newly registered unit by what the
 * engine is doing at the time. A unit registered while an undo runs is the inverse of that undo,
 * so it goes onto the redo stack with the description of the unit being undone. A unit registered
 * while a redo replays goes onto the undo stack without clearing the redo stack and without asking
 * the top unit for permission. Any other unit is a new action: parent units may merge it, it is
 * filtered, the redo stack is cleared and the unit is pushed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    public class UndoEngine
    {
        /// <summary>
        /// Protected so derived units can inspect and pop the top entries when a new child arrives.
        /// </summary>
        protected  readonly SizeConstrainedStack<IUndoUnit> m_UndoUnits;
        readonly SizeConstrainedStack<IUndoUnit> m_RedoUnits;
        static readonly ILog Log = LogManager.GetLogger(typeof (UndoEngine));
        bool m_EnvisionRedo;
        IUndoUnit m_CurrentRedoUnit;
        bool m_IsEnabled;
        bool m_IsUndoInProgress;

        public UndoEngine(int maxUndoSize)
        {
            m_UndoUnits = new SizeConstrainedStack<IUndoUnit>(maxUndoSize);
            m_RedoUnits = new SizeConstrainedStack<IUndoUnit>(maxUndoSize);
            IsEnabled = true;
        }
        protected bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; }
        }

        public bool UndoInProgress
        {
            get { return m_IsUndoInProgress; }
            private set { m_IsUndoInProgress = value; }
        }

        public int UndoUnitCount
        {
            get { return m_UndoUnits.Count; }
        }

        /// <summary>
        /// Will return a blank string if there is no undo available.
        /// </summary>
        /// <returns></returns>
        protected string UndoDescription
        {
            get { return IsUndoAvailable() ? m_UndoUnits.Peek().UndoDescription : string.Empty; }
        }

        /// <summary>
        /// Will return a blank string if there is no redo available.
        /// </summary>
        /// <returns></returns>
        protected string RedoDescription
        {
            get { return IsRedoAvailable() ? m_RedoUnits.Peek().UndoDescription : string.Empty; }
        }

        /// <summary>
        /// Returns true if there is an undo available.
        /// </summary>
        protected bool IsUndoAvailable()
        {
            return m_UndoUnits.Any();
        }

        /// <summary>
        /// Returns true if there is a redo available.
        /// </summary>
        protected bool IsRedoAvailable()
        {
            return m_RedoUnits.Any();
        }

        /// <summary>
        /// Clears the undo and redo stacks.
        /// </summary>
        protected void ClearAllUndoUnits()
        {
            m_UndoUnits.Clear();
            m_RedoUnits.Clear();
        }

        protected virtual void RegisterUndoUnit(IUndoUnit undoUnit)
        {
            if (UndoInProgress)
            {
                RegisterRedoUnit(undoUnit);
                return;
            }

            // A merged unit is absorbed into the top unit: nothing is pushed and the redo stack is
            // kept.
            if (MergeUnit(undoUnit)) return;

            if (!ShouldAddUndoUnit(undoUnit)) return;

            // m_EnvisionRedo is true only while Redo replays a unit, so only fresh user actions
            // discard the redo history.
            if (!m_EnvisionRedo)
                m_RedoUnits.Clear();

            RemovePreviousChildUndoUnit(undoUnit);
            m_UndoUnits.Push(undoUnit);
        }

        protected IUndoUnit Undo()
        {
            return DoUndo();
        }

        protected void Undo(int numberOfUndos)
        {
            for (var i = 0; i < numberOfUndos; i++)
            {
                try
                {
                    // Passing true makes a failing unit end the loop. With 3 requested and the
                    // second failing, the first is undone, the second is already popped and lost,
                    // and the third stays on the stack.
                    DoUndo(true);
                }
                catch (UndoOperationNotSupportedException ex)
                {
                    Log.Error(PeldevioResourceManager.Instance.GetLocalizedString("ERR_UndoOperationNotPossible"), ex);
                    break;
                }
            }
        }

        protected IUndoUnit Redo()
        {
            if (!IsRedoAvailable()) return null;

            // Set before replaying, so units registered by undoUnit.Undo() land on the undo stack
            // without clearing the redo stack; the redo unit is popped only afterwards.
            m_EnvisionRedo = true;
            var undoUnit = m_RedoUnits.Peek();
            try
            {
                undoUnit.Undo();
                m_EnvisionRedo = false;
                m_RedoUnits.Pop();
            }
            catch (UndoOperationNotSupportedException ex)
            {
                Log.Error(PeldevioResourceManager.Instance.GetLocalizedString("ERR_RedoOperationNotPossible"), ex);
                // On failure the unit is dropped from the redo stack and the flag is cleared, so
                // later registrations are treated as new user actions.
                m_EnvisionRedo = false;
                m_RedoUnits.Pop();
            }
            return undoUnit;
        }
        protected List<string> UndoDescriptions()
        {
            return m_UndoUnits.Select(ur => ur.UndoDescription).ToList();
        }
        protected void UndoAll()
        {
            // Terminates even when units fail, because DoUndo pops each unit before calling its
            // Undo and swallows the exception in this path.
            while (IsUndoAvailable())
                Undo();
        }
        #region Private members
        protected virtual void RemovePreviousChildUndoUnit(IUndoUnit undoUnit)
        {
        }
        void RegisterRedoUnit(IUndoUnit undoUnit)
        {
            // m_CurrentRedoUnit is set for the whole time UndoInProgress is true, so the redo
            // entry carries the label of the unit being undone.
            undoUnit.UndoDescription = m_CurrentRedoUnit.UndoDescription;
            m_RedoUnits.Push(undoUnit);
        }

        bool MergeUnit(IUndoUnit undoUnit)
        {
            if (!(this is IParentUndoUnit)) return false;
            if (UndoUnitCount <= 0) return false;
            return undoUnit.Merge(m_UndoUnits.Peek());
        }

        bool ShouldAddUndoUnit(IUndoUnit undoUnit)
        {
            // An empty stack always accepts the unit; during redo replay the top unit's veto is
            // skipped.
            if (UndoUnitCount <= 0)
                return true;
            if (!m_EnvisionRedo)
            {
                if (!undoUnit.ShouldBeAddedToUndoStack(m_UndoUnits.Peek()))
                    return false;
            }
            return true;
        }

        IUndoUnit DoUndo(bool throwException = false)
        {
            if (!IsUndoAvailable()) return null;

            UndoInProgress = true;

            IUndoUnit undoneUnit = null;
            try
            {
                // Popped before Undo runs, so a unit that throws is still removed and is not
                // retried.
                m_CurrentRedoUnit = m_UndoUnits.Peek();
                m_UndoUnits.Pop();
                m_CurrentRedoUnit.Undo();
                undoneUnit = m_CurrentRedoUnit;
            }
            catch (UndoOperationNotSupportedException ex)
            {
                Log.Error(PeldevioResourceManager.Instance.GetLocalizedString("ERR_UndoOperationNotPossible"), ex);
                if (throwException)
                    throw;
            }
            finally
            {
                // Cleared in finally so a failure cannot leave later registrations routed to the
                // redo stack.
                m_CurrentRedoUnit = null;
                UndoInProgress = false;
            }
            return undoneUnit;
        }
        #endregion
    }
}
