namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System;
    using System.Threading;
    using System.Windows.Input;

    /// <summary>
    /// A class that implements the <see cref="ICommand"/> interface.
    /// </summary>
    /// <typeparam name="T">
    /// The type in method call.
    /// </typeparam>
    public class DelegateCommand<T> : Command<T>, ICommand
    {
        /// <summary>
        /// Can-execute-changed event handler.
        /// </summary>
        private EventHandler canExecuteChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand{T}"/> class.
        /// </summary>
        /// <param name="execute">
        /// An action to execute.
        /// </param>
        /// <param name="canExecute">
        /// A function that determines if <paramref name="execute"/> can be called.
        /// </param>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        /// <summary>
        /// Occurs on CanExecute change.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                EventHandler snapshot;
                // Same lock-free compare-exchange loop as in DelegateCommand: retry until the
                // field still holds the snapshot the new list was built from.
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
                // Delegate.Remove takes out the last matching subscription, so a handler added
                // twice must be removed twice.
                var canExecuteChanged = this.canExecuteChanged;

                do
                {
                    snapshot = canExecuteChanged;
                    var remainingHandler = (EventHandler)Delegate.Remove(snapshot, value);
                    canExecuteChanged = Interlocked.CompareExchange(
                        ref this.canExecuteChanged,
                        remainingHandler,
                        snapshot);
                }
                
                while (canExecuteChanged != snapshot);
            }
        }

        /// <summary>
        /// Raise this after any change that canExecute depends on, since the command never raises
        /// it on its own.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            this.canExecuteChanged.Fire(this, EventArgs.Empty);
        }
    }
}
