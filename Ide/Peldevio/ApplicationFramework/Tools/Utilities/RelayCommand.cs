/*
 * Adapts parameterless delegates to the WPF ICommand interface. The constructor wraps execute and
 * the optional canExecute into object-taking delegates that discard the command parameter. Execute
 * and CanExecute just invoke those wrappers. CanExecuteChanged does not raise its own event:
 * subscriptions go to CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever the
 * command manager suggests it, such as after input or focus changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.Utilities
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// Both delegates take an object only to match ICommand; the wrappers built in the
        /// constructor ignore it.
        /// </summary>
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No check if delegate is null.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No check if delegate is null.")]
        public RelayCommand(System.Action execute, Func<bool> canExecute = null)
        {
            // The delegate is only captured here and runs later, on each Execute call; the command
            // parameter passed at that time is dropped.
            _execute = delegate(object o) { execute(); };

            // When canExecute is omitted, _canExecute stays null, and CanExecute treats that as
            // always executable.
            if (canExecute != null)
            {
                _canExecute = delegate(object o) { return canExecute(); };
            }
        }

        #endregion Constructors

        #region ICommand Members

        /// <summary>
        /// Occurs when changes occur that affect whether the relay command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CommandManager holds these handlers through weak references, so a subscriber must
            // keep its own strong reference to the handler.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Determines whether this <see cref="RelayCommand"/> can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// True if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // For example, with canExecute = () => count > 0 and count 0, this returns false; with
            // no canExecute it returns true for any parameter.
            return (_canExecute == null) ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Executes the <see cref="RelayCommand"/> on the current command target.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion // ICommand Members
    };
}
