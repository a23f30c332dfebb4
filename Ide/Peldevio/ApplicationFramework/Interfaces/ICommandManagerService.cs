namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Methods for interacting with the CommandManager (for testability of the code).
    /// </summary>
    public interface ICommandManagerService
    {
        /// <summary>
        /// Registers a command with the CommandManager.
        /// </summary>
        /// <param name="command">Command to register.</param>
        void RegisterCommand(ICommand command);

        /// <summary>
        /// Unregisters a command.
        /// </summary>
        void UnregisterCommand(ICommand command);

        /// <summary>
        /// Runs the CommandManager's QueryCommandState on the main application window.
        /// </summary>
        void RefreshCommandStates();

        /// <summary>
        /// Queues the commands for a refresh of their states.
        /// </summary>
        void QueueRefresh(System.Collections.Generic.IList<ICommand> commands);
    }
}
