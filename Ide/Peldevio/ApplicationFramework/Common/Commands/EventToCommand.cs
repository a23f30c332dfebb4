namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    /// An action that allows a command to be executed from an event.
    /// </summary>
    public class EventToCommand : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// The dependency property for the command.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(ICommand),
            typeof(EventToCommand));

        /// <summary>
        /// Gets or sets the Command property.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)this.GetValue(CommandProperty);

            set => this.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Invokes the command, if it can execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        protected override void Invoke(object parameter)
        {
            // A null Command is ignored, and the event argument is passed as the command parameter
            // to both CanExecute and Execute.
            if (this.Command != null && this.Command.CanExecute(parameter))
            {
                this.Command.Execute(parameter);
            }
        }
    }
}
