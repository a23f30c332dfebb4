using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    /// <summary>
    /// This class can be used when using actions such as cut/copy and paste to create a higher
    /// level undo that encompasses all the lower level undo units.  This is needed if every action
    /// is a seperate undo unit.  This prevents a pasting control showing up as 5 seperate undo
    /// units in the undo combo box.  Instead, the undo will acutally show as
    /// Paste &lt;groupName&gt;(5 Controls).  When this undo unit is then undone all of the childrens'
    /// undos will be receieved with the collapse child functionality.
    /// </summary>
    public class ParentUndoUnit : UndoEngine, IParentUndoUnit
    {
        static readonly int MaxUndoSize = 75;

        readonly IUndoService m_OwningUndoService;
        string m_Description;
        bool m_Closed;
        IParentUndoUnit m_CurrentParentUndoUnit;

        /// <summary>
        /// Must pass in a description for the undo unit.
        /// </summary>
        /// <param name="description"> </param>
        /// <param name="undoService"> </param>
        public ParentUndoUnit(string description, IUndoService undoService)
            : base(MaxUndoSize)
        {
            m_Description = description;
            m_OwningUndoService = undoService;
        }

        public string Description
        {
            get { return m_Description; }
            set
            {
                if (m_Description == value)
                    return;
                m_Description = value;
            }
        }

        /// <summary>
        /// This should always be called when finished.  Otherwise this item will never get an
        /// undo unit.
        /// </summary>
        protected virtual void Close(bool registerUndoUnit)
        {
            if (m_Closed)
                return;
            // Set before calling the service so a re-entrant Close from CloseParentUndo returns
            // early instead of closing and registering this unit a second time.
            m_Closed = true; //don't allow it to be closed twice!
            m_OwningUndoService.CloseParentUndo(this);
            // A unit with a null description is closed but never registered, so its steps are
            // dropped from the owning history.
            if (registerUndoUnit && Description != null)
                m_OwningUndoService.RegisterUndoUnit(this);
        }

        protected override void RemovePreviousChildUndoUnit(IUndoUnit undoUnit)
        {
            // Collapses repeated element steps: when the top two units are UndoFrameworkElement
            // steps and the one below the top has the same type and description as the incoming
            // unit, the top is popped before the new unit is pushed.
            if (UndoUnitCount <= 0)
                return;
            var lastUndoUnit = m_UndoUnits.Peek();
            // A nested parent group on top is never collapsed.
            if (lastUndoUnit is IParentUndoUnit)
                return;

            var parentLastUndoUnit = lastUndoUnit as UndoFrameworkElement;
            if (!(undoUnit is UndoFrameworkElement) || parentLastUndoUnit == null)
                return;

            var previousUndoUnit = m_UndoUnits.PeekNext();
            if (previousUndoUnit == null)
                return;

            if (!(previousUndoUnit is UndoFrameworkElement))
                return;

            if (!EqualUndoDescription(previousUndoUnit, undoUnit))
                return;

            m_UndoUnits.Pop();
        }

        bool EqualUndoDescription(IUndoUnit previousUndoUnit, IUndoUnit undoUnit)
        {
            // Different runtime types never match, even with equal descriptions; a null
            // description on the earlier unit throws here.
            if (previousUndoUnit.GetType() == undoUnit.GetType())
                return previousUndoUnit.UndoDescription.Equals(undoUnit.UndoDescription);

            return false;
        }
        #region IParentUndoUnit Members

        int IParentUndoUnit.UndoUnitCount

        {
            get { return UndoUnitCount; }
        }

        bool IParentUndoUnit.Closed
        {
            get { return m_Closed; }
        }

        void IParentUndoUnit.Close()
        {
            Close(true);
        }

        void IParentUndoUnit.Close(bool registerUndoUnit)
        {
            Close(registerUndoUnit);
        }

        void IParentUndoUnit.RegisterUndoUnit(IUndoUnit undoUnit)
        {
            RegisterUndoUnit(undoUnit);
        }

        string IUndoUnit.UndoDescription
        {
            get { return Description; }
            set { Description = value; }
        }

        bool IUndoUnit.Merge(IUndoUnit undoUnit)
        {
            // A parent group never merges into the unit before it.
            return false;
        }

        bool IUndoUnit.ShouldBeAddedToUndoStack(IUndoUnit undoUnit)
        {
            return true;
        }

        void IUndoUnit.Undo()
        {
            // While this parent undoes its children, the owning service is in undo mode, so every
            // step the children record is routed to its redo stack; the new parent gathers those
            // steps so redo replays the whole group as one entry.
            OpenUndoOnundo();
            UndoAll();
            CloseUndoOnundo();
        }
        void OpenUndoOnundo()
        {
            if (m_OwningUndoService == null)
                return;
            m_CurrentParentUndoUnit = m_OwningUndoService.OpenParentUndo(Description);
        }

        void CloseUndoOnundo()
        {
            if (m_CurrentParentUndoUnit != null)
                m_CurrentParentUndoUnit.Close();
        }

        #endregion
    }
}
