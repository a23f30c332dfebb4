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
                EventHandler handler2;
                // Same lock-free compare-exchange loop as in DelegateCommand: retry until the
                // field still holds the snapshot the new list was built from.
                var canExecuteChanged = this.canExecuteChanged;
 
                do
                {
                    handler2 = canExecuteChanged;
                    var value2 = (EventHandler)Delegate.Combine(handler2, value);
                    canExecuteChanged = Interlocked.CompareExchange(
                        ref this.canExecuteChanged,
                        value2,
                        handler2);
                }
                
                while (canExecuteChanged != handler2);
            }

            remove
            {
                EventHandler handler2;
                // Delegate.Remove takes out the last matching subscription, so a handler added
                // twice must be removed twice.
                var canExecuteChanged = this.canExecuteChanged;

                do
                {
                    handler2 = canExecuteChanged;
                    var value2 = (EventHandler)Delegate.Remove(handler2, value);
                    canExecuteChanged = Interlocked.CompareExchange(
                        ref this.canExecuteChanged,
                        value2,
                        handler2);
                }
                
                while (canExecuteChanged != handler2);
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
