using System;
using System.Threading.Tasks;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Its class of Task based Command interface
    /// </summary>    
    public class DelegateCommandAsync : AsyncCommand
    {
        #region private data
        private readonly Func<bool> canExecute;
        private readonly Func<Task> execute;
        #endregion

        #region Public methods
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="execute">Specifies the Task based Func method that performs the logic of command</param>
        /// <param name="canExecute">Check method that check whether the logic can be performed in current context or not.</param>
        public DelegateCommandAsync(Func<Task> execute, Func<bool> canExecute = null)
        {
            Assert.IsNotNull(execute, nameof(execute));
            this.execute = execute;
            this.canExecute = canExecute;
        }
        #endregion

        private EventHandler _canExecuteChanged;
        /// <summary>
        /// Overrides the RequerySuggested forwarding: this command refreshes only when
        /// RaiseCanExecuteChanged is called.
        /// </summary>
        public override event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
            }
            remove
            {
                _canExecuteChanged -= value;
            }
        }

        public void RaiseCanExecuteChanged()
        {
            // Copies the delegate first so a handler removed concurrently cannot cause a null
            // invocation.
            var handler = _canExecuteChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// The parameter is ignored; only the optional predicate decides, and no predicate means
        /// always enabled.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (this.canExecute != null)
            {
                return this.canExecute();
            }
            return true;
        }

        public async override Task ExecuteAsync(object parameter)
        {
            // Checked again at run time, so a call made while disabled completes without running
            // the delegate.
            if (CanExecute(parameter))
            {
                await execute();
            }
        }
    }
}
