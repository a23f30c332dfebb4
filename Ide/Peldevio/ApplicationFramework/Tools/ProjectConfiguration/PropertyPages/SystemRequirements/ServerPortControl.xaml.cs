/*
 * Code-behind and view model for editing a list of port entries of type T, kept inside a shared
 * collection of system requirements. The view binds to Ports, HasNoPorts and the two commands.
 * Each add or remove changes the shared collection in place and then raises change notices by
 * hand, because Ports and HasNoPorts are computed on every read. SectionIncluded ties an on/off
 * switch to whether any ports exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Tools.Utilities;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// Interaction logic for ServerPortControl.xaml
    /// </summary>
    public partial class ServerPortControl : UserControl
    {
        public ServerPortControl()
        {
            InitializeComponent();
        }
    }

    internal sealed class ServerPortControlViewModel<T> : NotifyPropertyChanged, ISystemRequirementsViewModel, INotifyDataErrorInfo where T : SystemRequirement, new()
    {
        /// <summary>
        /// Shared with the caller and may also hold other requirement kinds; only entries of type T
        /// count as ports here.
        /// </summary>
        private readonly ObservableCollection<SystemRequirement> _systemRequirements;
        private readonly string _headerText;
        private readonly string _noPortsConfiguredText;
        private readonly ICommand _addPortCommand;
        private readonly ICommand _removePortCommand;

        private bool _sectionIncluded;

        public ServerPortControlViewModel(ObservableCollection<SystemRequirement> systemRequirements, string headerText, string noPortsConfiguredText)
        {
            _systemRequirements = systemRequirements;
            _headerText = headerText;
            _noPortsConfiguredText = noPortsConfiguredText;
            // Adding is always enabled.
            _addPortCommand = new Peldevio.ApplicationFramework.Tools.Utilities.RelayCommand(AddPort, () => true);
            // The parameter is typed T; a null argument is ignored in RemoveSystemRequirement.
            _removePortCommand = new AutoDelegateCommand<T>(RemoveSystemRequirement, null);
        }

        public ObservableCollection<SystemRequirement> SystemRequirements => _systemRequirements;

        public string HeaderText => _headerText;

        public string NoPortsConfiguredText => _noPortsConfiguredText;

        public ICommand AddPortCommand => _addPortCommand;

        public ICommand RemovePortCommand => _removePortCommand;

        /// <summary>
        /// Filtered anew on each read, so nothing is cached and binding updates depend on
        /// RaisePortChangedEvents.
        /// </summary>
        public IEnumerable<T> Ports => _systemRequirements.OfType<T>();

        public bool HasNoPorts => !Ports.Any();

        public bool SectionIncluded
        {
            get => _sectionIncluded;
            set
            {
                // Skips identical values, so ports are not removed and events are not raised
                // twice.
                if (_sectionIncluded == value) return;
                _sectionIncluded = value;
                // If the section is being removed, its ports are deleted as well.
                if (!value)
                {
                    // Copied to an array first, because removing items while enumerating the live
                    // OfType query would throw.
                    var systemRequirements = Ports.ToArray();
                    for (int i = 0; i < systemRequirements.Length; i++)
                    {
                        var sr = systemRequirements[i];
                        _systemRequirements.Remove(sr);
                    }
                }
                RaisePortChangedEvents();
                FirePropertyChanged(nameof(SectionIncluded));
            }
        }

        /// <inheritdoc/>
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        /// <inheritdoc/>
        public bool HasErrors => this.Ports.Any(x => x is INotifyDataErrorInfo notifyDataErrorInfo && notifyDataErrorInfo.HasErrors);

        /// <inheritdoc/>
        public System.Collections.IEnumerable GetErrors(string propertyName) => null;

        void ISystemRequirementsViewModel.NotifyPowerSavingChange()
        {
            this.RaiseChangeEvents();
        }

        /// <summary>
        /// A null property name reports that the errors changed for the whole object rather than
        /// for one property.
        /// </summary>
        public void NotifySaveCompleted()
            => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(null));

        /// <inheritdoc/>
        public IReadOnlyList<string> GetErrors()
            => Ports.OfType<INotifyDataErrorInfo>().Where(x => x.HasErrors).SelectMany(x => (x.GetErrors(nameof(SystemRequirement.Value)) ?? Array.Empty<string>()).Cast<string>()).ToList();

        /// <summary>
        /// Sets the backing field directly, skipping the setter, so a false result does not delete
        /// anything. For example, 0 ports gives false and 2 ports gives true.
        /// </summary>
        internal void RaiseChangeEvents()
        {
            _sectionIncluded = Ports.Any();
            FirePropertyChanged(nameof(SectionIncluded));
            RaisePortChangedEvents();
        }

        /// <summary>
        /// Handler for RemovePortCommand.
        /// </summary>
        private void RemoveSystemRequirement(T systemRequirement)
        {
            if (systemRequirement == null)
                return;

            _systemRequirements.Remove(systemRequirement);
            RaisePortChangedEvents();
        }

        internal void RemovePorts()
        {
            // Only ports whose Value is null or empty are dropped. The array snapshot lets the
            // collection be changed inside the loop.
            var ports = this.Ports.Where(p => string.IsNullOrEmpty(p.Value)).ToArray();
            for (int i = 0; i < ports.Length; i++)
            {
                var port = ports[i];
                _systemRequirements.Remove(port);
            }

            // Notifies only when something was actually removed.
            if (ports.Length > 0)
                this.RaisePortChangedEvents();
        }

        private void AddPort()
        {
            // The new() constraint lets a default-constructed entry of the concrete type be added.
            _systemRequirements.Add(new T());
            RaisePortChangedEvents();
        }

        /// <summary>
        /// Needed after every collection change, because both properties are computed and raise no
        /// notices of their own.
        /// </summary>
        private void RaisePortChangedEvents()
        {
            FirePropertyChanged(nameof(Ports));
            FirePropertyChanged(nameof(HasNoPorts));
        }
    }
}
