/*
 * Extends UndoEngine with grouping into a parent undo unit and with notifications, and exposes it
 * through IUndoService by explicit members that forward to the engine. While a parent unit opened
 * by OpenParentUndo is tracked, each registered unit goes into it instead of the engine's history.
 * Registering raises UndoRegistered, and Undo or Redo through the interface raise AfterUndo or
 * AfterRedo with the unit the engine returned. When IsEnabled is false, opening, closing and
 * registering do nothing.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    public class UndoService : UndoEngine, IUndoService
    {
        #region Static Fields
        private static readonly int UndoLevels = 73;
        #endregion

        #region Fields
        /// <summary>
        /// Holds only the first parent unit opened; units opened while it is open are returned to
        /// callers but not tracked.
        /// </summary>
        private IParentUndoUnit _parentUndoUnit;
        /// <summary>
        /// Backs the explicit IUndoService.UndoRegistered event; protected so subclasses can reach
        /// it directly.
        /// </summary>
        protected EventHandler m_UndoRegistered;
        #endregion

        #region Constructors
        public UndoService() : base(UndoLevels)
        {
        }
        #endregion

        #region IUndoService Members
        public bool IsParentUndoUnitOpen
        {
            get { return (_parentUndoUnit != null); }
        }

        protected virtual IParentUndoUnit OpenParentUndo(string parentUndodescription)
        {
            // Returns null when disabled, so callers must handle a null unit.
            if (!IsEnabled)
            {
                return null;
            }

            var parentUndoUnit = new ParentUndoUnit(parentUndodescription, this);
            // A second open still creates and returns a new unit, but registrations keep going to
            // the first: open A then B leaves A tracked.
            if (!IsParentUndoUnitOpen)
            {
                _parentUndoUnit = parentUndoUnit;
            }
            return parentUndoUnit;
        }

        protected virtual void CloseParentUndo(IParentUndoUnit parentUndoUnit)
        {
            if (!IsEnabled)
            {
                return;
            }
            
            // Closing any unit other than the tracked one does nothing, so an untracked unit from
            // a later open is never closed here.
            if (parentUndoUnit != _parentUndoUnit)
            {
                return;
            }
            
            // The field is cleared before Close runs, so any registration made during Close
            // reaches the engine instead of the closing unit.
            _parentUndoUnit = null;
            parentUndoUnit.Close();
        }

        /// <summary>
        /// Units go into the open parent if there is one, else into the engine history unless they
        /// are empty parents; UndoRegistered fires in both stored cases but not for a dropped empty
        /// parent or when disabled.
        /// </summary>
        protected override void RegisterUndoUnit(IUndoUnit undoUnit)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (IsParentUndoUnitOpen)
            {
                _parentUndoUnit.RegisterUndoUnit(undoUnit);
            }
            else
            {
                // Dropping empty parent units means a group in which nothing was registered leaves
                // no undo step.
                if (IsEmptyParentUndoUnit(undoUnit))
                {
                    return;
                }
                base.RegisterUndoUnit(undoUnit);
            }
            OnUndoRegistered();
        }
        #endregion
        #region Bool Methods
        /// <summary>
        /// True only for a parent unit holding no units; any other unit counts as non-empty.
        /// </summary>
        private bool IsEmptyParentUndoUnit(IUndoUnit undoUnit)
        {
            var parentUndoUnit = undoUnit as IParentUndoUnit;
            return parentUndoUnit != null && parentUndoUnit.UndoUnitCount == 0;
        }
        #endregion
        #region OnUndoRegistered()
        private void OnUndoRegistered()
        {
            if (m_UndoRegistered != null)
            {
                m_UndoRegistered(this, EventArgs.Empty);
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Private backing event; the explicit IUndoService.AfterUndo accessors add and remove
        /// handlers on it.
        /// </summary>
        private event EventHandler<UndoEventArgs> AfterUndoInternal;

        event EventHandler<UndoEventArgs> IUndoService.AfterUndo
        {
            add { AfterUndoInternal += value; }
            remove { AfterUndoInternal -= value; }
        }
        #endregion
        #region AfterUndoRaised(IUndoUnit undoUnit)
        /// <summary>
        /// Handlers get the engine's returned unit as it is, without a check.
        /// </summary>
        private void AfterUndoRaised(IUndoUnit undoUnit)
        {
            if (AfterUndoInternal != null)
            {
                AfterUndoInternal.Invoke(this, new UndoEventArgs(undoUnit));
            }
        }
        #endregion
        #region Events

        private event EventHandler<UndoEventArgs> AfterRedoInternal;

        event EventHandler<UndoEventArgs> IUndoService.AfterRedo
        {
            add { AfterRedoInternal += value; }
            remove { AfterRedoInternal -= value; }
        }
        #endregion
        #region AfterRedoRaised(IUndoUnit undoUnit)
        private void AfterRedoRaised(IUndoUnit undoUnit)
        {
            if (AfterRedoInternal != null)
            {
                AfterRedoInternal.Invoke(this, new UndoEventArgs(undoUnit));
            }
        }
        #endregion
        #region IUndoService Explicit Members
        bool IUndoService.IsUndoAvailable()
        {
            return IsUndoAvailable();
        }

        void IUndoService.RegisterUndoUnit(IUndoUnit undoUnit)
        {
            // Calls the override, so interface callers get the same parent routing and enablement
            // check.
            this.RegisterUndoUnit(undoUnit);
        }

        bool IUndoService.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        void IUndoService.Undo()
        {
            // The event follows the engine's Undo, so handlers see the state after the undo.
            IUndoUnit undoUnit = Undo();
            AfterUndoRaised(undoUnit);
        }

        string IUndoService.UndoDescription
        {
            get { return UndoDescription; }
        }

        List<string> IUndoService.UndoDescriptions()
        {
            return UndoDescriptions();
        }

        bool IUndoService.IsRedoAvailable()
        {
            return IsRedoAvailable();
        }

        void IUndoService.Redo()
        {
            // As with Undo, the event follows the engine's Redo.
            IUndoUnit undoUnit = Redo();
            AfterRedoRaised(undoUnit);
        }

        string IUndoService.RedoDescription
        {
            get { return RedoDescription; }
        }

        event EventHandler IUndoService.UndoRegistered
        {
            add { m_UndoRegistered += value; }
            remove { m_UndoRegistered -= value; }
        }

        IParentUndoUnit IUndoService.OpenParentUndo(string parentUndodescription)
        {
            return OpenParentUndo(parentUndodescription);
        }

        void IUndoService.CloseParentUndo(IParentUndoUnit parentUndoUnit)
        {
            CloseParentUndo(parentUndoUnit);
        }

        void IUndoService.Undo(int index)
        {
            // Unlike the parameterless Undo, this overload raises no AfterUndo event.
            Undo(index);
        }

        void IUndoService.ClearAllUndoUnits()
        {
            // The tracked parent unit is a private field here, so clearing the history leaves any
            // open parent unit open.
            ClearAllUndoUnits();
        }
        #endregion
    }
}
