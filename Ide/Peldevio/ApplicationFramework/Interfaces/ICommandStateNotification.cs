namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for notifying that the state of the command has changed.
    /// </summary>
    public interface ICommandStateNotification
    {
        /// <summary>
        /// Notifies that the state is changed.
        /// </summary>
        void NotifyCanExecuteChanged();

        /// <summary>
        /// Whether the command takes part in the automatic can-execute requery.
        /// </summary>
        bool IsCanExecuteRequeryEnabled { get; }
    }
}
