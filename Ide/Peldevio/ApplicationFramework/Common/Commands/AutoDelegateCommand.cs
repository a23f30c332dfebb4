namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System;
    using System.Windows.Input;

    using global::Core.Utilities.Assertion;

    /// <summary>
    /// Delegate-based command.
    /// Note 1: Only use this class if your can execute function can be inferred from the properties of your viewmodel (usually when binding directly to a property).
    /// If your can execute function uses other properties of the viewmodel, use <see cref="DelegateCommand"/> instead,
    /// and you will have to manually raise the can execute changed event.
    /// Note 2: If you absolutely must use the can execute function, because your command is executed by a remote command,
    /// then make sure that whenever any member in the VM that the can execute uses is changed, raise the can execute changed event manually
    /// or call UpdateCommands in <see cref="Common.ViewModel.CommandViewModel"/>.
    /// </summary>
    public class AutoDelegateCommand : ICommand
    {
        /// <summary>
        /// An action.
        /// </summary>
        private readonly Action action;

        /// <summary>
        /// A delegate returning a boolean.
        /// </summary>
        private readonly Func<bool> canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoDelegateCommand"/> class.
        /// </summary>
        /// <param name="execute">
        /// The action to execute.
        /// </param>
        /// <param name="canExecute">
        /// A function that returns true if the action can be executed.
        /// </param>
        /// <summary>
        /// A command that can always execute.
        /// </summary>
        public AutoDelegateCommand(Action execute)
            : this(execute, () => true)
        {
        }

        public AutoDelegateCommand(Action execute, Func<bool> canExecute)
        {
            // Unlike DelegateCommand, both delegates are required here.
            Assert.IsNotNull(execute, $"{nameof(execute)} delegate cannot be NULL.");
            Assert.IsNotNull(canExecute, $"{nameof(canExecute)} delegate cannot be NULL.");
            this.action = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// The can execute changed event handler.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribers go to the static CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own input and focus changes; there is no way to raise the event
            // for just this command.
            add => CommandManager.RequerySuggested += value;

            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">
        /// Not used.
        /// </param>
        public void Execute(object parameter)
        {
            // CanExecute is not checked here, so a caller that skips CanExecute runs the action
            // even when it is disabled.
            this.action();
        }

        /// <summary>
        /// Checks if the command can execute.
        /// </summary>
        /// <param name="parameter">
        /// Not used.
        /// </param>
        /// <returns>
        /// A value indicating that the flag can execute the command.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Called on every requery, so the delegate should be cheap and free of side effects.
            return this.canExecute();
        }
    }
}
