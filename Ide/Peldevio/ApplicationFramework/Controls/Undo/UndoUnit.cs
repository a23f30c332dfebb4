using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Base of the undo units: undoing a unit first takes its redo unit (the state as it is now),
    /// then restores the state the unit holds, then hands the redo unit to the undo service. While
    /// the service undoes, it files what is registered under redo (and under undo while it redoes).
    /// </summary>
    public abstract class UndoUnit : IUndoUnit
    {
        #region Constructors

        protected UndoUnit(string undoDescription)
        {
            UndoDescription = undoDescription;
        }

        #endregion

        #region Properties

        public string UndoDescription { get; set; }

        /// <summary>
        /// The undo service the unit is registered with: the active designer's.
        /// </summary>
        protected virtual IUndoService UndoService
        {
            get
            {
                var undoManager = ServiceContainerCF.GetServiceSafe<IUndoManager>();
                return undoManager != null ? undoManager.ActiveUndoService : null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers this unit with the undo service.
        /// </summary>
        public void Register()
        {
            var undoService = UndoService;
            if (undoService != null)
            {
                undoService.RegisterUndoUnit(this);
            }
        }

        public void Undo()
        {
            // The redo unit is taken before the restore, so it holds the state being undone.
            IUndoUnit redoUnit = CreateRedoUnit();
            DoUndo();
            if (redoUnit != null)
            {
                var undoService = UndoService;
                if (undoService != null)
                {
                    undoService.RegisterUndoUnit(redoUnit);
                }
            }
        }

        /// <summary>
        /// Restores the state this unit holds.
        /// </summary>
        protected abstract void DoUndo();

        /// <summary>
        /// The unit that undoes this unit's undo; null where the undo registers its own.
        /// </summary>
        protected virtual IUndoUnit CreateRedoUnit()
        {
            return null;
        }

        public virtual bool Merge(IUndoUnit previousUndoUnit)
        {
            return false;
        }

        public virtual bool ShouldBeAddedToUndoStack(IUndoUnit previousUndoUnit)
        {
            return true;
        }

        #endregion
    }
}
