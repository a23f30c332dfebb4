using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Adds task-based execution to CommandBase; ICommand.Execute is routed to ExecuteAsync.
    /// </summary>
    public abstract class CommandBaseAsync :
                    CommandBase, IAsyncCommand
    {
        /// <summary>
        /// Implementation of the ICommand Execute method.
        /// </summary>
        async void ICommand.Execute(object o)
        {
            // Not awaited by the caller, so a fault inside ExecuteAsync surfaces on the
            // synchronization context.
            await ExecuteAsync(o);
        }
        
        /// <summary>
        /// Async Task to execute the command
        /// </summary>
        public abstract Task ExecuteAsync(object parameter);
    }
}
