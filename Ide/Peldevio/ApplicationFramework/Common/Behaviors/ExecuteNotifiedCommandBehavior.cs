/*
 * Lets a derived behavior react whenever an IExecuteNotifiedCommand raises Executed, passing the
 * event's parameter to the abstract Executed method. The subscription follows the Command property
 * through the property-changed callback and is renewed on Loaded. On Unloaded or detaching it is
 * removed through a wrapper built by ActionExtensions.Once.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Interactivity;
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Extensions.System;


    public abstract class ExecuteNotifiedCommandBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(IExecuteNotifiedCommand), typeof(ExecuteNotifiedCommandBehavior),
                new PropertyMetadata(CommandPropertyChanged));

        public IExecuteNotifiedCommand Command
        {
            get { return (IExecuteNotifiedCommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }


        /// <summary>
        /// Null until the first Loaded, so an Unloaded or a detach before any load does nothing. It
        /// is rebuilt on every Loaded, so a reloaded element can unsubscribe again.
        /// </summary>
        private Action commandExecuted;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            CommandExecuted();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            commandExecuted = ActionExtensions.Once(UnsubscribeFromCommand, false);
            if (Command != null)
            {
                // Removing the handler before adding it keeps it from being attached twice when
                // CommandPropertyChanged already subscribed it before the element loaded.
                Command.Executed -= AssociatedObject_Executed;
                Command.Executed += AssociatedObject_Executed;
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            CommandExecuted();
        }

        private void UnsubscribeFromCommand()
        {
            if (Command != null)
            {
                Command.Executed -= AssociatedObject_Executed;
            }
        }

        private void CommandExecuted()
        {
            if (commandExecuted != null)
            {
                commandExecuted();
            }
        }

        /// <summary>
        /// Runs on every Command change, whether the element is loaded or not. The handler leaves
        /// the old command and joins the new one, and a null on either side is skipped.
        /// </summary>
        private static void CommandPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var executeNotifiedCommandBehavior = (ExecuteNotifiedCommandBehavior)dependencyObject;
            var oldValue = e.OldValue as IExecuteNotifiedCommand;
            if (oldValue != null)
            {
                oldValue.Executed -= executeNotifiedCommandBehavior.AssociatedObject_Executed;
            }

            var newValue = e.NewValue as IExecuteNotifiedCommand;
            if (newValue != null)
            {
                newValue.Executed += executeNotifiedCommandBehavior.AssociatedObject_Executed;
            }
        }

        private void AssociatedObject_Executed(object sender, CommandParameterEventArgs e)
        {
            Executed(e.Parameter);
        }

        /// <summary>
        /// Receives the Parameter of the CommandParameterEventArgs raised by the current Command.
        /// </summary>
        protected abstract void Executed(object parameter);
    }
}
