/*
 * Keeps a shared list of system requirements in step with a serial-port property page that has
 * three fixed ports and any number of extra ports added through a dialog. The fixed Com1 to Com3
 * properties read and write straight through to the SerialPortSystemRequirement whose
 * SerialPortNumber matches, so a fixed port is active exactly when such a requirement is in the
 * list. Each extra port is a DynamicComPortViewModel whose IsActivated and SelectedType changes
 * are copied into the list by a PropertyChanged handler, attached when the item is added and
 * detached when it is removed. Validation runs only in NotifySaveCompleted and keeps at most one
 * message per fixed port, stored under that port's Activate property name. NotifyPowerSavingChange
 * rebuilds the page from the list, while CleanupInvalidData drops serial-port entries that have no
 * type.
 */
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed class SerialPortsControlViewModel : NotifyPropertyChanged, ISystemRequirementsViewModel, INotifyDataErrorInfo
    {
        #region consts

        /// <summary>
        /// Port numbers of the three fixed slots. Com3Identifier also sets the cut-off in
        /// NotifyPowerSavingChange, where any serial requirement numbered above it is loaded as an
        /// extra port.
        /// </summary>
        private const int Com1Identifier = 1;
        private const int Com2Identifier = 4;
        private const int Com3Identifier = 34;

        #endregion

        #region fields

        /// <summary>
        /// Validation messages keyed by property name. SetError creates a list for a key the first
        /// time it is used and later only clears and refills that list, so a key is never removed.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
        /// <summary>
        /// Held by reference from the constructor, so every add and remove here lands in the
        /// caller's collection.
        /// </summary>
        private readonly ObservableCollection<SystemRequirement> _systemRequirements;
        private readonly string[] _availableSerialPortTypes;
        private readonly ObservableCollection<DynamicComPortViewModel> _dynamicComPorts;
        private readonly ICommand _addComPortCommand;
        private readonly ICommand _removeComPortCommand;
        /// <summary>
        /// Set only through ComPortsSectionIncluded. It is not worked out from the list except in
        /// NotifyPowerSavingChange.
        /// </summary>
        private bool _comPortsSectionIncluded;

        /// <summary>
        /// Backing delegate for ErrorsChanged. SetError invokes it, and it stays null while nothing
        /// is subscribed.
        /// </summary>
        private EventHandler<DataErrorsChangedEventArgs> _errorsChanged;

        #endregion

        #region constructor

        public SerialPortsControlViewModel(ObservableCollection<SystemRequirement> systemRequirementsList)
        {
            _systemRequirements = systemRequirementsList;
            // One display text per SerialPortType value, built once through ToText.
            _availableSerialPortTypes = Enum.GetValues(typeof(SerialPortType)).Cast<SerialPortType>().Select(t => t.ToText()).ToArray();
            _dynamicComPorts = new ObservableCollection<DynamicComPortViewModel>();
            _addComPortCommand = new Peldevio.ApplicationFramework.Tools.Utilities.RelayCommand(CreateAddComPortDialog, () => true);
            // The command parameter is the extra port to remove, and RemoveDynamicComPort ignores
            // a null parameter.
            _removeComPortCommand = new AutoDelegateCommand<DynamicComPortViewModel>(RemoveDynamicComPort, null);
        }
        #endregion

        #region properties

        public ObservableCollection<SystemRequirement> SystemRequirements
        {
            get { return _systemRequirements; }
        }

        public string[] AvailableSerialPortTypes
        {
            get { return _availableSerialPortTypes; }
        }

        public ObservableCollection<DynamicComPortViewModel> DynamicComPorts
        {
            get { return _dynamicComPorts; }
        }

        public ICommand AddComPortCommand
        {
            get { return _addComPortCommand; }
        }

        public ICommand RemoveComPortCommand
        {
            get { return _removeComPortCommand; }
        }

        public bool ComPortsSectionIncluded
        {
            get { return _comPortsSectionIncluded; }
            set
            {
                // Returning early on an unchanged value means the teardown below runs only on a
                // real switch from true to false.
                if (_comPortsSectionIncluded == value)
                {
                    return;
                }
                _comPortsSectionIncluded = value;
                // Turning the section off removes every serial requirement this page manages and
                // clears all errors. Turning it on only raises the change notice.
                if (value == false)
                {
                    Com1Activate = false;
                    // The snapshot is needed because RemoveDynamicComPort removes items from
                    // DynamicComPorts. Enumerating that collection directly while it changes would
                    // throw.
                    var tmp = DynamicComPorts.ToArray();
                    for (int i = 0; i < tmp.Length; ++i)
                    {
                        var comPort = tmp[i];
                        RemoveDynamicComPort(comPort);
                    }
                    Com2Activate = false;
                    Com3Activate = false;
                    ClearValidationErrors();
                }
                FirePropertyChanged(nameof(ComPortsSectionIncluded));
            }
        }

        public bool Com1Activate
        {
            get { return FindComPort(Com1Identifier) != null; }
            // Checking the box adds a requirement and unchecking removes it. Both cases also
            // refresh the matching SelectedType binding.
            set { UpdateCom(Com1Identifier, value, nameof(Com1Activate), nameof(Com1SelectedType)); }
        }

        public string Com1SelectedType
        {
            get
            {
                var com = FindComPort(Com1Identifier);
                // Returns null when the port is not active, which leaves the type selector empty.
                return com?.Value;
            }
            // Ignored while the port is unchecked, because UpdateComType only writes to a
            // requirement that already exists.
            set { UpdateComType(Com1Identifier, value, nameof(Com1SelectedType)); }
        }

        public bool Com2Activate
        {
            get { return FindComPort(Com2Identifier) != null; }
            set { UpdateCom(Com2Identifier, value, nameof(Com2Activate), nameof(Com2SelectedType)); }
        }

        public string Com2SelectedType
        {
            get
            {
                var com = FindComPort(Com2Identifier);
                return com?.Value;
            }
            set { UpdateComType(Com2Identifier, value, nameof(Com2SelectedType)); }
        }

        public bool Com3Activate
        {
            get { return FindComPort(Com3Identifier) != null; }
            set { UpdateCom(Com3Identifier, value, nameof(Com3Activate), nameof(Com3SelectedType)); }
        }

        public string Com3SelectedType
        {
            get
            {
                var com = FindComPort(Com3Identifier);
                return com?.Value;
            }
            set { UpdateComType(Com3Identifier, value, nameof(Com3SelectedType)); }
        }
        public string Com1ErrorMessage
        {
            // The error is stored under the Activate name, so this reads the message that
            // ValidateCom wrote for Com1.
            get { return GetErrorMessage(nameof(Com1Activate)); }
        }

        public string Com2ErrorMessage
        {
            get { return GetErrorMessage(nameof(Com2Activate)); }
        }

        public string Com3ErrorMessage
        {
            get { return GetErrorMessage(nameof(Com3Activate)); }
        }

        #endregion

        #region INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            add
            {
                EventHandler<DataErrorsChangedEventArgs> handler;
                var eventHandler = _errorsChanged;
                // Lock-free subscribe. The new delegate is swapped in only if _errorsChanged still
                // holds the value that was read, and the loop retries when another thread changed
                // it in between.
                do
                {
                    handler = eventHandler;
                    var newHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Combine(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref _errorsChanged, newHandler, handler);
                }
                while (handler != eventHandler);
            }
            remove
            {
                EventHandler<DataErrorsChangedEventArgs> handler;
                var eventHandler = _errorsChanged;
                // Same retry loop as add, but it removes the handler instead of combining it.
                do
                {
                    handler = eventHandler;
                    var newHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Remove(handler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref _errorsChanged, newHandler, handler);
                }
                while (handler != eventHandler);
            }
        }


        public bool HasErrors
        {
            // True if any key holds a message. A key that was cleared to an empty list does not
            // count.
            get { return _errors.Any(kv => kv.Value.Count > 0); }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null for an empty name or a property that was never validated, rather than
            // an empty sequence.
            if (string.IsNullOrEmpty(propertyName) || !_errors.ContainsKey(propertyName))
            {
                return null;
            }
            return _errors[propertyName];

        }

        #endregion

        #region methods

        internal void CleanupInvalidData()
        {
            // Removes serial-port requirements whose Value is null or empty. Materializing the
            // matches first lets them be removed from the collection being queried.
            var invalidComputerNames = SystemRequirements.OfType<SerialPortSystemRequirement>().Where(c => string.IsNullOrEmpty(c.Value)).ToArray();
            for (var i = 0; i < invalidComputerNames.Length; ++i)
            {
                var invalidComputerName = invalidComputerNames[i];
                SystemRequirements.Remove(invalidComputerName);
            }
            // The six properties are refreshed only when something was removed, because their
            // getters read straight from the list.
            if (invalidComputerNames.Length > 0)
            {
                FirePropertyChanged(nameof(Com1Activate));
                FirePropertyChanged(nameof(Com2Activate));
                FirePropertyChanged(nameof(Com3Activate));
                FirePropertyChanged(nameof(Com1SelectedType));
                FirePropertyChanged(nameof(Com2SelectedType));
                FirePropertyChanged(nameof(Com3SelectedType));
            }
        }

        #endregion

        private SerialPortSystemRequirement FindComPort(int comIdentifier)
        {
            // Returns the first requirement with that port number, or null if there is none.
            return SystemRequirements.OfType<SerialPortSystemRequirement>().FirstOrDefault(com => com.SerialPortNumber == comIdentifier);
        }

        private void UpdateComType(int comIdentifier, string comValue, string propertyName)
        {
            var com = FindComPort(comIdentifier);
            // Without a requirement there is nothing to store the type on, so the value is dropped
            // and no change is raised.
            if (com != null)
            {
                com.Value = comValue;
                FirePropertyChanged(propertyName);
            }
        }

        private void UpdateCom(int comIdentifier, bool isCheckboxChecked, string checkboxBoundPropertyName, string comTypeBoundPropertyName)
        {
            if (isCheckboxChecked)
            {
                // The null check stops a second requirement from being added for a port that is
                // already active.
                if (FindComPort(comIdentifier) == null)
                {
                    // A new port starts with SerialPortType RS232 (kept in its Value).
                    var com = new SerialPortSystemRequirement(comIdentifier)
                    {
                        SerialPortTypeValue = SerialPortType.RS232
                    };
                    SystemRequirements.Add(com);
                }
            }
            else
            {
                var com = FindComPort(comIdentifier);
                if (com != null)
                {
                    SystemRequirements.Remove(com);
                }
            }
            // Both notices are raised even when nothing changed, so the checkbox and type selector
            // always read the list again.
            FirePropertyChanged(checkboxBoundPropertyName);
            FirePropertyChanged(comTypeBoundPropertyName);
        }

        private void CreateAddComPortDialog()
        {
            // Port numbers already taken, from the list and from the extra-port items, are passed
            // to the dialog as a set. A number found in both places appears only once.
            var addComPort = new AddComPortDialog(new HashSet<int>(SystemRequirements.OfType<SerialPortSystemRequirement>().Select(systemRequirement => systemRequirement.SerialPortNumber).Concat(DynamicComPorts.Select(comPort => comPort.PortNumber)))) {
                Owner = Application.Current.MainWindow
            };
            var ret = addComPort.ShowDialog();

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null)
            // adds nothing.
            if (ret != true)
            {
                return;
            }

            var comId = ((AddComPortDialogViewModel)addComPort.DataContext).PortNumber;
            var systemReq = new SerialPortSystemRequirement(comId) { SerialPortTypeValue = SerialPortType.RS232 };
            SystemRequirements.Add(systemReq);

            // IsActivated is set in the initializer before the handler is attached, so
            // OnDynamicComPortChanged does not run for it. The requirement is added only by the
            // explicit line above.
            var comPort = new DynamicComPortViewModel(comId) { IsActivated = true };
            DynamicComPorts.Add(comPort);
            ((INotifyPropertyChanged)comPort).PropertyChanged += OnDynamicComPortChanged;
        }

        private void RemoveDynamicComPort(DynamicComPortViewModel comPort)
        {
            if (comPort == null)
            {
                return;
            }
            ((INotifyPropertyChanged)comPort).PropertyChanged -= OnDynamicComPortChanged;
            DynamicComPorts.Remove(comPort);

            // The matching requirement is removed by port number, so unchecking and then removing
            // an extra port leaves no entry behind.
            var systemReq = FindComPort(comPort.PortNumber);
            if (systemReq != null)
            {
                SystemRequirements.Remove(systemReq);
            }
        }

        private void OnDynamicComPortChanged(object sender, PropertyChangedEventArgs e)
        {
            var comPort = sender as DynamicComPortViewModel;
            if (comPort == null)
            {
                return;
            }
            // Only IsActivated and SelectedType are copied into the list. Changes to other
            // properties are ignored.
            if (e.PropertyName == nameof(DynamicComPortViewModel.IsActivated))
            {
                if (comPort.IsActivated)
                {
                    // Re-activating an extra port adds a fresh requirement with type RS232. The
                    // item's SelectedType is not copied at that point.
                    if (FindComPort(comPort.PortNumber) == null)
                    {
                        var systemReq = new SerialPortSystemRequirement(comPort.PortNumber)
                        {
                            SerialPortTypeValue = SerialPortType.RS232
                        };
                        SystemRequirements.Add(systemReq);
                    }
                }
                else
                {
                    var systemReq = FindComPort(comPort.PortNumber);
                    if (systemReq != null)
                    {
                        SystemRequirements.Remove(systemReq);
                    }
                }
            }
            else if (e.PropertyName == nameof(DynamicComPortViewModel.SelectedType))
            {
                var systemReq = FindComPort(comPort.PortNumber);
                if (systemReq != null)
                {
                    // The type is written only while the port is active. While it is inactive
                    // there is no requirement, so the selection is not stored.
                    systemReq.Value = comPort.SelectedType;
                }
            }
        }

        #region validation

        private void ValidateCom(int comIdentifier, String propertyName)
        {
            var com = FindComPort(comIdentifier);
            // A port that is absent gives no error, because only an active port with an empty type
            // is flagged. For example, Com2 checked with its type cleared stores FieldRequired
            // under "Com2Activate". Passing null clears that entry.
            var availableValue = com != null && string.IsNullOrEmpty(com.Value) ? TextsIde.SystemRequirementsPage_FieldRequired : null;
            SetError(propertyName, availableValue);
        }

        private void SetError(string propertyName, string error)
        {
            if (!_errors.ContainsKey(propertyName))
            {
                _errors[propertyName] = new List<string>();
            }
            // Clearing before adding keeps at most one message per key. ErrorsChanged below is
            // raised even when the error is being cleared.
            _errors[propertyName].Clear();
            if (!string.IsNullOrEmpty(error))
            {
                _errors[propertyName].Add(error);
            }
            _errorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void ClearValidationErrors()
        {
            // The keys are copied first because SetError writes to _errors through its indexer
            // while the loop runs.
            var propertyNames = _errors.Keys.ToArray();
            for (int i = 0; i < propertyNames.Length; ++i)
            {
                string propertyName = propertyNames[i];
                SetError(propertyName, null);
            }
            FirePropertyChanged(nameof(Com1ErrorMessage));
            FirePropertyChanged(nameof(Com2ErrorMessage));
            FirePropertyChanged(nameof(Com3ErrorMessage));
        }

        private string GetErrorMessage(string key)
        {
            // Only the first message is shown. The key is absent until ValidateCom or
            // ClearValidationErrors first touches it.
            if (_errors.ContainsKey(key) && _errors[key].Count > 0)
            {
                return _errors[key][0];
            }
            return null;
        }

        #endregion

        #region ISystemRequirementsViewModel explicit implementation

        IReadOnlyList<string> ISystemRequirementsViewModel.GetErrors()
        {
            var errorMessages = new List<string>
            {
                GetErrorMessage(nameof(Com1Activate)),
                GetErrorMessage(nameof(Com2Activate)),
                GetErrorMessage(nameof(Com3Activate))
            };

            // Holds zero to three messages, in Com1, Com2, Com3 order, with empty entries dropped.
            return errorMessages.Where(error => !string.IsNullOrEmpty(error)).ToList();
        }

        void ISystemRequirementsViewModel.NotifyPowerSavingChange()
        {
            // The section shows as included whenever any serial requirement exists. Because of the
            // setter's early return, nothing is removed when there are none and the section was
            // already off.
            ComPortsSectionIncluded = SystemRequirements.OfType<SerialPortSystemRequirement>().Any();

            var dynamicComPorts = SystemRequirements.OfType<SerialPortSystemRequirement>()
                .Where(systemReq => systemReq.SerialPortNumber > Com3Identifier).ToArray();
            for (var i = 0; i < dynamicComPorts.Length; ++i)
            {
                var systemReq = dynamicComPorts[i];
                // SelectedType and IsActivated are set before the handler is attached, so loading
                // an item does not write back into its requirement.
                var comPort = new DynamicComPortViewModel(systemReq.SerialPortNumber)
                {
                    IsActivated = true,
                    SelectedType = systemReq.Value
                };
                DynamicComPorts.Add(comPort);
                ((INotifyPropertyChanged)comPort).PropertyChanged += OnDynamicComPortChanged;
            }

            // The fixed-port getters read the list directly, so this refresh makes the bindings
            // pick up what was just loaded.
            FirePropertyChanged(nameof(Com1Activate));
            FirePropertyChanged(nameof(Com2Activate));
            FirePropertyChanged(nameof(Com3Activate));
            FirePropertyChanged(nameof(Com1SelectedType));
            FirePropertyChanged(nameof(Com2SelectedType));
            FirePropertyChanged(nameof(Com3SelectedType));
        }

        void ISystemRequirementsViewModel.NotifySaveCompleted()
        {
            // Each port's error notice follows its own validation, so the bound message shows the
            // result that was just stored.
            ValidateCom(Com1Identifier, nameof(Com1Activate));

            FirePropertyChanged(nameof(Com1ErrorMessage));
            ValidateCom(Com2Identifier, nameof(Com2Activate));
            FirePropertyChanged(nameof(Com2ErrorMessage));
            ValidateCom(Com3Identifier, nameof(Com3Activate));
            FirePropertyChanged(nameof(Com3ErrorMessage));
        }

        #endregion
    }
}
