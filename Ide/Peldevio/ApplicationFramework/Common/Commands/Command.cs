/*
 * Wraps an action and an optional predicate over a typed parameter as a command. Execute checks
 * the parameter's type, asks CanExecute, and only then runs the action. AutoDelegateCommand adds
 * the WPF ICommand interface and ties CanExecuteChanged to CommandManager, so bound controls
 * re-query on their own.
 */
using Core.Utilities.Assertion;
using System;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Generic command to execute delegates
    /// </summary>
    public class AutoDelegateCommand<T> : Command<T>, ICommand
    {
        public AutoDelegateCommand(Action<T> execute, Func<T, bool> canExecute = null) : base(execute, canExecute)
        {
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF raises them when it
            // re-queries command state.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }

    /// <summary>
    ///  Generic command to execute delegates.
    /// </summary>
    public class Command<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public Command(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            if (parameter != null)
            {
                // A null parameter skips the type check; a non-null one of another type makes the
                // command unavailable.
                if (!(parameter is T))
                    return false;
            }

            // With no predicate, every accepted parameter can execute.
            return this.canExecute == null || this.canExecute((T)parameter);
        }

        /// <summary>
        /// Method to execute the command
        /// </summary>
        /// <param name="parameter">Method parameter as object</param>
        public void Execute(object parameter)
        {
            if (parameter != null)
            {
                if (!(parameter is T))
                {
                    // Unlike CanExecute, which returns false here, Execute throws for a parameter
                    // of the wrong type.
                    throw new ArgumentException("Parameter is not a type of " + typeof(T));
                }
            }

            // When the predicate says no, the action is skipped silently.
            if (this.CanExecute(parameter))
            {
                this.execute((T)parameter);
            }
        }
    }
}
