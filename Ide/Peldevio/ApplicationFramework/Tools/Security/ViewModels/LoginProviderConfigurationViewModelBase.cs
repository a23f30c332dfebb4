namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Data;

    /// <summary>
    /// A base class for specific login provider configuration <see cref="System.ComponentModel.INotifyDataErrorInfo">view models</see>.
    /// </summary>
    internal abstract class LoginProviderConfigurationViewModelBase : NotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// The errors collection.
        /// </summary>
        protected readonly Dictionary<string, List<string>> m_Errors = new Dictionary<string, List<string>>();
        /// <summary>
        /// Created once in the constructor; its can-execute state is refreshed only through
        /// OnErrorChanged.
        /// </summary>
        private readonly DelegateCommandAsync m_TestConfigurationCommand;
        private readonly ObservableCollection<ConfigurationValidationResultViewModel> m_ValidationResults = new ObservableCollection<ConfigurationValidationResultViewModel>();
        /// <summary>
        /// Backing delegate for ErrorsChanged, updated with compare-and-swap instead of a lock.
        /// </summary>
        private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChanged;

        /// <summary>
        /// Custom accessors so subscribing and unsubscribing stay atomic if handlers are added from
        /// more than one thread.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            add
            {
                EventHandler<DataErrorsChangedEventArgs> initialHandler;
                EventHandler<DataErrorsChangedEventArgs> currentHandler;

                // Retry until no other thread replaced the delegate between the read and the swap;
                // otherwise a concurrent add would be lost.
                do
                {
                    initialHandler = m_ErrorsChanged;
                    currentHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Combine(initialHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ErrorsChanged, currentHandler, initialHandler) != initialHandler);
            }

            remove
            {
                EventHandler<DataErrorsChangedEventArgs> initialHandler;
                EventHandler<DataErrorsChangedEventArgs> currentHandler;

                // Same compare-and-swap loop as add; removing a handler that was never added
                // leaves the delegate unchanged.
                do
                {
                    initialHandler = m_ErrorsChanged;
                    currentHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Remove(initialHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ErrorsChanged, currentHandler, initialHandler) != initialHandler);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginProviderConfigurationViewModelBase"/> class.
        /// </summary>
        public LoginProviderConfigurationViewModelBase()
        {
            // The command's CanExecute is bound to CanExecuteTest, so Test stays disabled while
            // any property has a validation error.
            m_TestConfigurationCommand = new DelegateCommandAsync(TestConfigurationAsync, CanExecuteTest);
        }

        /// <summary>
        /// Gets the header of the GroupBox containing the UI elements.
        /// </summary>
        /// <value>
        /// The group box header.
        /// </value>
        public abstract string GroupBoxHeader { get; }

        /// <summary>
        /// Gets all property errors.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public IEnumerable GetErrors(string propertyName)
        {
            // An unknown or error-free property yields an empty sequence, never null, as WPF
            // binding expects. A null property name throws from TryGetValue.
            return !m_Errors.TryGetValue(propertyName, out var errorsForName) ? Array.Empty<string>() : errorsForName;
        }

        /// <summary>
        /// Gets the test configuration command.
        /// </summary>
        /// <value>
        /// The test configuration command.
        /// </value>
        public DelegateCommandAsync TestConfigurationCommand => m_TestConfigurationCommand;

        /// <summary>
        /// Gets the validation results.
        /// </summary>
        /// <value>
        /// The validation results.
        /// </value>
        public ObservableCollection<ConfigurationValidationResultViewModel> ValidationResults => m_ValidationResults;

        /// <summary>
        /// Gets a value indicating whether there are any errors in the <see cref="m_Errors">errors collection</see>.
        /// </summary>
        /// <value>
        /// <c>true</c> if there are any errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors => m_Errors.Any();

        /// <summary>
        /// Used to test the configuration. This method is called when <see cref="TestConfigurationCommand"/> has been executed.
        /// </summary>
        protected abstract Task TestConfigurationAsync();

        /// <summary>
        /// Raises the <see cref="ErrorsChanged" />.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnErrorChanged([CallerMemberName] string propertyName = null)
        {
            // Copy to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation.
            var handler = m_ErrorsChanged;
            handler?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            // Every error change re-evaluates the Test command, because HasErrors may have
            // flipped.
            TestConfigurationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Depends on setters removing a property's key when it becomes valid; an empty list left
        /// in m_Errors would still count as an error.
        /// </summary>
        private bool CanExecuteTest()
        {
            return !HasErrors;
        }
    }
}
