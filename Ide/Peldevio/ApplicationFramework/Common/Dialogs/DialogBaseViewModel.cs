/*
 * A base view model for dialogs with three commands: confirm, left, and cancel by X. Closing is
 * reported through the bindable IsClosed and DialogResult properties. The constructor builds each
 * command from a protected virtual execute and can-execute pair, and the CommandType passed in
 * picks the command class. Subclasses override those virtuals and call the RaiseCanExecute helpers
 * when their can-execute answer changes. Confirm sets DialogResult to true and then closes, while
 * left and cancel by X only close.
 */
namespace Peldevio.ApplicationFramework.Common.Dialogs
{
    using System;
    using System.Windows.Input;
    using Commands;
    using Data;
    using Serialization;

    public abstract class DialogBaseViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Each command holds delegates to the virtual methods, so a subclass's overrides are the
        /// ones that run.
        /// </summary>
        protected DialogBaseViewModel(CommandType commandType = CommandType.Auto)
        {
            this.ConfirmCommand = this.CreateCommand(commandType, this.OnConfirmCommand, this.CanConfirmCommand);

            this.LeftCommand = this.CreateCommand(commandType, this.OnLeftCommand, this.CanLeftCommand);

            this.CancelByXCommand = this.CreateCommand(commandType, this.OnCancelByXCommand, this.CanCancelByXCommand);
            
        }

        /// <summary>
        /// All and Default share Auto's value, so the switch in CreateCommand reaches them through
        /// the Auto case.
        /// </summary>
        public enum CommandType
        {
            Auto,
            Delegate,
            // A dialog with only its confirm button; its commands are made as Auto's.
            OkOnly,
            // Not the default (Auto) commands: made as Delegate's, whose CanExecute the dialog raises itself.
            NoDefaultCommand,
            // Every button with the default commands: Auto's.
            All = Auto,
            // The default command type the dialogs name.
            Default = Auto
        }

        /// <summary>
        /// OkOnly gets the same class as Auto, and NoDefaultCommand the same as Delegate; any value
        /// outside the named members, such as a cast integer, throws ArgumentException.
        /// </summary>
        private ICommand CreateCommand(CommandType commandType, Action action, Func<bool> canExecuteAction)
        {
            switch (commandType)
            {
                case CommandType.Auto:
                case CommandType.OkOnly:
                    return new AutoDelegateCommand(action, canExecuteAction);
                case CommandType.Delegate:
                case CommandType.NoDefaultCommand:
                    return new DelegateCommand(action, canExecuteAction);
                default:
                    throw new ArgumentException();
            }
        }

        protected virtual bool CanConfirmCommand()
        {
            return true;
        }

        protected virtual bool CanLeftCommand()
        {
            return true;
        }

        /// <summary>
        /// This returns the left command's answer, so overriding CanLeftCommand also changes the X
        /// button unless this method is overridden too.
        /// </summary>
        protected virtual bool CanCancelByXCommand()
        {
            return this.CanLeftCommand();
        }

        /// <summary>
        /// DialogResult is set before IsClosed, so a handler reacting to the IsClosed change
        /// already reads true.
        /// </summary>
        protected virtual void OnConfirmCommand()
        {
            this.DialogResult = true;
            this.IsClosed = true;
        }

        protected virtual void OnLeftCommand()
        {
            this.IsClosed = true;
        }

        protected virtual void OnCancelByXCommand()
        {
            this.OnLeftCommand();
        }

        public ICommand ConfirmCommand { get; }
        public ICommand LeftCommand { get; }
        public ICommand CancelByXCommand { get; }

        public bool IsClosed
        {
            get { return this.isClosed; }
            set { this.SetAndFirePropertyChanged(() => this.IsClosed, ref this.isClosed, value); }
        }

        private bool? dialogResult;
        private bool isClosed;
        private bool isDisposed;

        public bool? DialogResult
        {
            get { return this.dialogResult; }
            set { this.SetAndFirePropertyChanged(() => this.DialogResult, ref this.dialogResult, value); }
        }

        /// <summary>
        /// The as-cast yields null when the command is not a DelegateCommand, and then nothing is
        /// raised; the two helpers below work the same way.
        /// </summary>
        protected void RaiseCanExecuteConfirmCommandChanged()
        {
            var command = this.ConfirmCommand as DelegateCommand;

            if (command == null)
            {
                return;
            }

            command.RaiseCanExecuteChanged();
        }

        protected void RaiseCanExecuteLeftCommandChanged()
        {
            var command = this.LeftCommand as DelegateCommand;

            if (command == null)
            {
                return;
            }

            command.RaiseCanExecuteChanged();
        }

        protected void RaiseCanExecuteCancelByXCommandChanged()
        {
            var command = this.CancelByXCommand as DelegateCommand;

            if (command == null)
            {
                return;
            }

            command.RaiseCanExecuteChanged();
        }

        public bool IsDisposed
        {
            get { return this.isDisposed; }
            private set { this.isDisposed = value; }
        }

        /// <summary>
        /// With disposing false it returns at once; an override that skips the base call also skips
        /// GC.SuppressFinalize.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed turns true only after Dispose(true) returns, so an exception thrown there
        /// leaves it false.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            this.IsDisposed = true;
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }
    }
}
