namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System;
    using System.Threading;
    using System.Windows.Input;

    using global::Core.Utilities.Assertion;

    /// <summary>
    /// Base command class.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// The can execute function.
        /// </summary>
        private readonly Func<bool> canExecute;

        /// <summary>
        /// The execute function.
        /// </summary>
        private readonly Action execute;

        /// <summary>
        /// The can-execute-changed event handler.
        /// </summary>
        private EventHandler canExecuteChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand"/> class.
        /// </summary>
        /// <param name="execute">
        /// The action to execute.
        /// </param>
        /// <param name="canExecute">
        /// A function that says if it's okay to execute a method.
        /// </param>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            // The execute delegate is required; canExecute may be null, in which case the command
            // can always execute.
            Assert.IsNotNull(execute, $"{nameof(execute)} delegate cannot be NULL.");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Occurs on can-execute change.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                EventHandler snapshot;
                // Lock-free subscribe: combine with a snapshot and publish only if no other thread
                // changed the field meanwhile, otherwise retry with the newer value.
                var canExecuteChanged = this.canExecuteChanged;
                
                do
                {
                    snapshot = canExecuteChanged;
                    var combinedHandler = (EventHandler)Delegate.Combine(snapshot, value);
                    canExecuteChanged = Interlocked.CompareExchange(
                        ref this.canExecuteChanged,
                        combinedHandler,
                        snapshot);
                } 
                
                while (canExecuteChanged != snapshot);
            }

            remove
            {
                EventHandler snapshot;
                var comparand = this.canExecuteChanged;
                
                do
                {
                    snapshot = comparand;
                    // Removing a handler that was never added leaves the list unchanged, so the
                    // loop still ends after one pass.
                    var remainingHandler = (EventHandler)Delegate.Remove(snapshot, value);
                    comparand = Interlocked.CompareExchange(
                        ref this.canExecuteChanged,
                        remainingHandler,
                        snapshot);
                }

                while (comparand != snapshot);
            }
        }

        /// <summary>
        /// Must be called by hand whenever the state read by canExecute changes; nothing here
        /// raises it automatically.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            this.canExecuteChanged.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// See if the command can execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter for the code; not used.
        /// </param>
        /// <returns>
        /// A flag if the command can execute.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            return this.canExecute != null ? this.canExecute() : true;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">
        /// Not used.
        /// </param>
        public virtual void Execute(object parameter)
        {
            // Execute checks CanExecute again, so a direct call while disabled does nothing
            // instead of running the action.
            if (this.CanExecute(parameter))
            {
                this.execute();
            }
        }
    }
}
