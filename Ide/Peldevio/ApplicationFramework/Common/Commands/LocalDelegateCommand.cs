using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Behaviors;
using Peldevio.ApplicationFramework.Common.ViewModels;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Command that calls supplied actions and is always registered with a local view model, either
    /// given directly or taken from an element's behavior.
    /// </summary>
    public class LocalDelegateCommand : CommandBase
    {
        /// <summary>The execute delegate</summary>
        protected Delegate m_Execute;

        /// <summary>The can execute delegate</summary>
        protected Delegate m_CanExecute;

        /// <summary>The containing view model</summary>
        protected LocalViewModel m_ContainingViewModel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingViewModel">The containing view model.</param>
        /// <param name="execute">The execute.</param>
        public LocalDelegateCommand(LocalViewModel containingViewModel, Action execute)
            : this(containingViewModel, execute, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
        /// <param name="execute">The execute.</param>
        public LocalDelegateCommand(FrameworkElement containingElement, Action execute)
            : this(containingElement, execute, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingViewModel">The containing view model.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public LocalDelegateCommand(LocalViewModel containingViewModel, Action execute, Func<bool> canExecute)
            : this(containingViewModel, (Delegate)execute, (Delegate)canExecute)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public LocalDelegateCommand(FrameworkElement containingElement, Action execute, Func<bool> canExecute)
            : this(containingElement, (Delegate)execute, (Delegate)canExecute)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingViewModel">The containing view model.</param>
        /// <param name="execute">The execute delegate.</param>
        /// <param name="canExecute">The can execute delegate.</param>
        protected LocalDelegateCommand(LocalViewModel containingViewModel, Delegate execute, Delegate canExecute)
            : this(execute, canExecute)
        {
            // Registration with the view model is required, so a null view model is rejected
            // rather than leaving the command unregistered.
            if (containingViewModel == null)
            {
                throw new ArgumentNullException(Resources.ParameterContainingViewModel);
            }

            this.m_ContainingViewModel = containingViewModel;
            this.m_ContainingViewModel.AddSimpleCommand(this);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand" /> class.
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
        /// <param name="execute">The execute delegate.</param>
        /// <param name="canExecute">The can execute delegate.</param>
        protected LocalDelegateCommand(FrameworkElement containingElement, Delegate execute, Delegate canExecute)
            : this(execute, canExecute)
        {
            if (containingElement == null)
            {
                throw new ArgumentNullException(Resources.ParameterContainingElement);
            }

            // An element without a view model gets a new one, so commands created for a bare
            // element still have an owner; later commands on the same element share it.
            var behavior = LocalViewModelBehavior.EnsureBehaviorExists(containingElement);
            if (behavior.ViewModel == null)
            {
                behavior.ViewModel = new LocalViewModel();
            }
            // The cast throws if the behavior already holds a view model of another type.
            this.m_ContainingViewModel = (LocalViewModel)behavior.ViewModel;
            this.m_ContainingViewModel.AddSimpleCommand(this);
        }

        /// <summary>
        ///     Private constructor. Used to make sure there was an explicit call to either instantiate via the
        ///     viewmodel constructor or via an element (ie. the behavior).
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        private LocalDelegateCommand(Delegate execute, Delegate canExecute)
        {
            // Every public path ends here, so a null execute action always throws before any
            // registration happens.
            if (execute == null)
            {
                throw new ArgumentNullException(Resources.ParameterExecute);
            }
            this.m_Execute = execute;
            // A null canExecute is allowed and means the command is always enabled.
            this.m_CanExecute = canExecute;
        }

        /// <summary>
        ///     The can execute current state of command.
        /// </summary>
        /// <param name="parameter">The parameter. Unused.</param>
        /// <returns>A value indicating whether the command can be executed in its current state.</returns>
        protected override bool CanExecute(object parameter)
        {
            // No predicate supplied: the command is always enabled.
            if (m_CanExecute == null)
            {
                return true;
            }
            // The cast holds only for the non-generic constructors; the generic subclass overrides
            // this method because it stores a Func of T and bool.
            return ((Func<bool>)this.m_CanExecute)();
        }

        /// <summary>
        ///     Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter. Unused.</param>
        protected override void Execute(object parameter)
        {
            // Never true after construction because the constructor rejects null, but a derived
            // class could clear the protected field.
            if (m_Execute == null)
            {
                return;
            }
            ((Action)this.m_Execute)();
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is can execute requery enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is can execute requery enabled; otherwise, <c>false</c>.</value>
        protected override bool IsCanExecuteRequeryEnabled
        {
            get
            {
                // Commands without a predicate never change state, so re-querying them would be
                // wasted work.
                return this.m_CanExecute != null;
            }
        }
    }

    /// <summary>
    ///     Generic class to support delegate command execution with a certain type of object
    /// </summary>
    /// <typeparam name="T">Parameter type</typeparam>
    public class LocalDelegateCommand<T> : LocalDelegateCommand
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand{T}" /> class.
        /// </summary>
        /// <param name="containingViewModel">The containing view model.</param>
        /// <param name="execute">The execute.</param>
        public LocalDelegateCommand(LocalViewModel containingViewModel, Action<T> execute)
            : this(containingViewModel, execute, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand{T}" /> class.
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
        /// <param name="execute">The execute.</param>
        public LocalDelegateCommand(FrameworkElement containingElement, Action<T> execute)
            : this(containingElement, execute, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand{T}" /> class.
        /// </summary>
        /// <param name="containingViewModel">The containing view model.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public LocalDelegateCommand(LocalViewModel containingViewModel, Action<T> execute, Func<T, bool> canExecute)
            : base(containingViewModel, execute, canExecute)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalDelegateCommand{T}" /> class.
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public LocalDelegateCommand(FrameworkElement containingElement, Action<T> execute, Func<T, bool> canExecute)
            : base(containingElement, execute, canExecute)
        {
        }

        /// <summary>
        ///     The can execute current state of command
        /// </summary>
        /// <param name="parameter"><see cref="Command.CanExecute" /> object parameter</param>
        /// <returns>True if command are enabled</returns>
        protected override bool CanExecute(object parameter)
        {
            // A null parameter cannot be cast to a value type; for example with T as int, casting
            // null would throw, so such commands report enabled instead of calling the predicate.
            if (parameter == null)
            {
                if (typeof(T).IsValueType)
                {
                    return true;
                }
            }
            // For reference types null passes through to the predicate as is, and a parameter of
            // another type throws an invalid cast.
            if (this.m_CanExecute != null)
            {
                return ((Func<T, bool>)this.m_CanExecute)((T)parameter);
            }
            return true;
        }

        /// <inheritdoc cref="LocalDelegateCommand.Execute"/>
        protected override void Execute(object parameter)
        {
            // As in CanExecute, a null parameter cannot be cast to a non-nullable value-type T, so
            // such a call does nothing instead of throwing on the cast.
            if (parameter == null && default(T) != null)
            {
                return;
            }
            if (this.m_Execute != null)
            {
                ((Action<T>)this.m_Execute)((T)parameter);
            }
        }
    }
}
