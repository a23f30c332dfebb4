namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Summary description for ISelectionServiceActivation.
    /// </summary>
    public interface ISelectionServiceActivation
    {
        /// <summary>
        /// When true, selection changes here update the global active selection.
        /// </summary>
        bool UpdateGlobalActiveSelection
        {
            get;
            set;
        }
    }
}
