using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Wraps managed code to get around static constructor problem when using IL injection for global commands.
    /// </summary>
    public interface IGlobalCommandService : ICommandService
    {
        /// <summary>
        /// The screen that global commands act on.
        /// </summary>
        IScreen ActiveScreen { get; }

        bool CanExecute(ICommand command);
        void Execute(ICommand command);

        bool CanExecute<T>(ICommand command, T parameter);
        void Execute<T>(ICommand command, T parameter);        

        /// <summary>
        /// Executes the command without blocking the caller; the task ends when the command has run.
        /// </summary>
        System.Threading.Tasks.Task ExecuteAsync<T>(ICommand command, T parameter);
    }
}
