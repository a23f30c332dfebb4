namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System;
    using System.Threading;

    /// <summary>
    /// An implementation of ICommand that notifies when it has been executed.
    /// </summary>
    public class ExecuteNotifiedCommand : DelegateCommand, IExecuteNotifiedCommand
    {
        /// <summary>
        /// The executed.
        /// </summary>
        private EventHandler<CommandParameterEventArgs> executed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteNotifiedCommand"/> class.
        /// </summary>
        /// <param name="execute">
        /// An action to execute.
        /// </param>
        public ExecuteNotifiedCommand(Action execute)
            : base(execute)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteNotifiedCommand"/> class.
        /// </summary>
        /// <param name="execute">
        /// An action to execute.
        /// </param>
        /// <param name="canExecute">
        /// A function indicating if the execute can be called.
        /// </param>
        public ExecuteNotifiedCommand(Action execute, Func<bool> canExecute)
            : base(execute, canExecute)
        {
        }

        /// <summary>
        /// The event that triggers when the command is executed with a parameter.
        /// </summary>
        public event EventHandler<CommandParameterEventArgs> Executed
        {
            add
            {
                EventHandler<CommandParameterEventArgs> snapshot;
                // Lock-free add: retry the compare-exchange until no concurrent change slipped in
                // between the read and the write.
                var executed = this.executed;
                do
                {
                    snapshot = executed;
                    var combinedHandler = (EventHandler<CommandParameterEventArgs>)Delegate.Combine(snapshot, value);
                    executed = Interlocked.CompareExchange(ref this.executed, combinedHandler, snapshot);
                } 
                
                while (executed != snapshot);
            }

            remove
            {
                EventHandler<CommandParameterEventArgs> snapshot;
                var executed = this.executed;
                // The loop ends once the field still held the snapshot, so a remove racing with an
                // add keeps both changes.
                do
                {
                    snapshot = executed;
                    var remainingHandler = (EventHandler<CommandParameterEventArgs>)Delegate.Remove(snapshot, value);
                    executed = Interlocked.CompareExchange(ref this.executed, remainingHandler, snapshot);
                }
                
                while (executed != snapshot);
            }
        }
        
        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void Execute(object parameter)
        {
            // Executed is raised even when the base skipped the action because CanExecute returned
            // false, so listeners cannot take it as proof the action ran.
            base.Execute(parameter);

            this.executed.Fire(this, new CommandParameterEventArgs(parameter));
        }
    }
}
