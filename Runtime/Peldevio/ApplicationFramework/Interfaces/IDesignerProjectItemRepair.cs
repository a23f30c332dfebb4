namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Processes project items to repair, prepare and adjust the issues.
    /// </summary>
    public interface IDesignerProjectItemRepair
    {
        /// <summary>
        /// Gets a value indicating whether this instance is repaired on load.
        /// </summary>
        bool IsRepairedOnLoad { get; }
        /// <summary>
        /// Marks project item as 'need to be saved'.
        /// </summary>
        void SetDirty();
        /// <summary>
        /// Gets a value indicating whether this instance was already marked as 'need to be saved'.
        /// </summary>
        bool IsDirty { get; }
    }
}
