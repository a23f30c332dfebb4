using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Its abstract class that implements the IAsyncCommand
    /// </summary>
    public abstract class AsyncCommand : IAsyncCommand
    {        
        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so the UI re-queries
        /// CanExecute on input and focus changes without the command raising anything itself.
        /// </summary>
        public virtual event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Explicit ICommand member so bindings reach the public abstract CanExecute below.
        /// </summary>
        bool ICommand.CanExecute(object o)
        {
            return CanExecute(o);
        }
       
        /// <summary>
        /// Method to Check Whether the command can execute in current context of the application.
        /// </summary>
        /// <param name="parameter">the command parameter</param>
        /// <returns>Boolean value of whether the command can execute</returns>
        public abstract bool CanExecute(object parameter);


        /// <summary>
        /// Implementation of the ICommand Execute method. Execute implementation can be used to when need to implement the command raise in any class file 
        /// to execute the Task based command UI or based on the interface implementation.
        /// </summary>
        async void ICommand.Execute(object o)
        {
            // An async void handler: the binding cannot await it, and an exception thrown by
            // ExecuteAsync goes to the synchronization context rather than to the caller.
            await ExecuteAsync(o);
        }

        public abstract Task ExecuteAsync(object parameter);
    }
}
