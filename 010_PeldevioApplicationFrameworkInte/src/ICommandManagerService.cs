using System.Collections.Generic;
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


        void UnregisterCommand(ICommand command);

        void RefreshCommandStates();

        void QueueRefresh(IList<ICommand> commands);
    }
}
