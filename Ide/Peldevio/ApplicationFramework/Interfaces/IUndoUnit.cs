namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// One undoable change as handled by the undo service.
    /// </summary>
    public interface IUndoUnit
    {
        #region Functions

        /// <summary>
        /// Called by the Undo Manager when it needs to undo this undo unit.
        /// </summary>
        void Undo();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the undo description.
        /// </summary>
        string UndoDescription
        {
            // The description can be set, so it can be replaced after the unit is created.
            get; set;
        }

        #endregion

        /// <summary>
        /// Determines if previous undo unit is absorbed/replaced by this undo unit.
        /// This must be used for undo unit pairs (like move unit)
        /// </summary>
        bool Merge(IUndoUnit previousUndoUnit);

        /// <summary>
        /// Determines if the undo unit should be added to the undo list.
        /// Implement this function for e.g. only adding one undo unit per selection (when using
        /// controls based undo algorithm)
        /// </summary>
        bool ShouldBeAddedToUndoStack(IUndoUnit previousUndoUnit);
    }
}
