/*
 * Edits the network settings of one server entry, selected by IndexedServer, by reading and
 * writing typed requirement objects in a SystemRequirement collection supplied by the owner. Each
 * getter reads the first requirement of its type whose interface or NIC number equals
 * IndexedServer. Each setter creates that requirement on its first non-empty write, stores the
 * value, reruns Validate and raises PropertyChanged. Turning SectionIncluded on makes sure a DHCP
 * requirement exists; turning it off removes all of this server's network requirements and clears
 * errors. Validation messages are kept per property name and reported both through
 * INotifyDataErrorInfo and through ISystemRequirementsViewModel.GetErrors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed partial class NetworkControlViewModel : NotifyPropertyChanged, ISystemRequirementsViewModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Backing flag for SectionIncluded. The setter changes it and edits the collection, while
        /// NotifyPowerSavingChange recomputes it from the collection without touching any
        /// requirement.
        /// </summary>
        private bool _IncludeNetworkSection;
        /// <summary>
        /// The caller's collection instance. This view model adds and removes requirements in it
        /// directly, so other holders of the same collection see every change.
        /// </summary>
        private readonly ObservableCollection<SystemRequirement> _SystemRequirements;
        /// <summary>
        /// Matched against InterfaceNumber on network requirements and against NicNumber on DHCP
        /// requirements to pick out this server's entries.
        /// </summary>
        private readonly int _IndexedServer;
        private readonly string _HeaderText;

        /// <summary>
        /// Keyed by the same property names passed to FirePropertyChanged. SetError keeps at most
        /// one message per list, and cleared properties stay in the map with an empty list.
        /// </summary>
        private readonly Dictionary<string, List<string>> _ErrorsByPropertyName = new Dictionary<string, List<string>>();
        /// <summary>
        /// Explicit backing delegate, so SetError can copy it and invoke it directly.
        /// </summary>
        private EventHandler<DataErrorsChangedEventArgs> _ErrorsChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="indexedServer">Indexed server that needs export.</param>
        /// <param name="systemRequirements">A collection of system requirements to use.</param>
        /// <param name="header">The header text to show on the section.</param>
        public NetworkControlViewModel(int indexedServer, ObservableCollection<SystemRequirement> systemRequirements, string header)
        {
            // The collection reference is stored as given. Until a requirement is found or created
            // for IndexedServer, the getters return null or false.
            _IndexedServer = indexedServer;
            _SystemRequirements = systemRequirements;
            _HeaderText = header;
        }

        public ObservableCollection<SystemRequirement> SystemRequirements
        {
            get { return _SystemRequirements; }
        }

        public int IndexedServer
        {
            get { return _IndexedServer; }
        }


        public string HeaderText
        {
            get { return _HeaderText; }
        }

        public bool SectionIncluded
        {
            get
            {
                return _IncludeNetworkSection;
            }
            set
            {
                // Returning early on an unchanged value means re-setting the same state neither
                // creates nor removes requirements.
                if (_IncludeNetworkSection == value) { return; }
                _IncludeNetworkSection = value;
                if (value)
                {
                    // One of these needs to exist
                    FindOrCreateDhcpRequirement();
                }
                else
                {
                    // Removal runs before errors are cleared and events are raised, so bindings
                    // re-read properties that already fall back to null or false.
                    RemoveExtraneousNetworkRequirements();
                    ClearErrorMessages();
                }
                // Raised on both paths because including or excluding the section changes what
                // every getter returns.
                FirePropertyChangedEvents();
            }
        }


        public bool Dhcp
        {
            get
            {
                // With no DHCP requirement for this server, the getter reports false rather than
                // failing.
                var requirement = FindDhcpRequirement();
                return requirement != null ? requirement.BoolValue : false;
            }
            set
            {
                // Writing Dhcp always leaves a DHCP requirement in the collection, even when the
                // value written is false.
                var requirement = FindOrCreateDhcpRequirement();
                requirement.BoolValue = value;
                // Validation runs after the value is stored, because Validate reads Dhcp and the
                // address properties back from the collection.
                Validate();
                FirePropertyChanged("Dhcp");
            }

        }

        public string IpAddress
        {
            get { return GetValueOfFirst<IPAddressSystemRequirement>(); }
            set
            {
                // An empty or null value on a property that has no requirement yet adds nothing.
                // If the requirement already exists, the empty value is stored in it and the
                // requirement stays in the collection.
                SetValueOfFirstOrAdd(value, CreateIPAddressSystemRequirement);
                Validate();
                FirePropertyChanged("IpAddress");
            }
        }

        public string SubnetMask
        {
            get { return GetValueOfFirst<SubnetMaskSystemRequirement>(); }
            set
            {
                SetValueOfFirstOrAdd(value, CreateSubnetMaskSystemRequirement);
                Validate();
                FirePropertyChanged("SubnetMask");
            }
        }

        public string DefaultGateway
        {
            get { return GetValueOfFirst<DefaultGatewaySystemRequirement>(); }
            set
            {
                SetValueOfFirstOrAdd(value, CreateDefaultGatewaySystemRequirement);
                Validate();
                FirePropertyChanged("DefaultGateway");
            }
        }

        public string PrimaryDns
        {
            get { return GetValueOfFirst<PrimaryDnsServerSystemRequirement>(); }
            set
            {
                SetValueOfFirstOrAdd(value, CreatePrimaryDnsServerSystemRequirement);
                Validate();
                FirePropertyChanged("PrimaryDns");
            }
        }
        public string SecondaryDns
        {
            get { return GetValueOfFirst<SecondaryDnsServerSystemRequirement>(); }
            set
            {
                SetValueOfFirstOrAdd(value, CreateSecondaryDnsServerSystemRequirement);
                Validate();
                FirePropertyChanged("SecondaryDns");
            }
        }

        #region INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
        {
            add => _ErrorsChanged += value;
            remove => _ErrorsChanged -= value;
        }

        /// <summary>
        /// Cleared properties keep an empty list, so this checks the counts instead of whether any
        /// key is present.
        /// </summary>
        public bool HasErrors => _ErrorsByPropertyName.Any(e => e.Value.Count > 0);

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name, which asks for entity-level errors, returns null, as does a
            // property that has never been validated.
            if (string.IsNullOrEmpty(propertyName) || !_ErrorsByPropertyName.ContainsKey(propertyName))
            {
                return null;
            }
            // Returns the live list that SetError later clears and refills, not a copy.
            return _ErrorsByPropertyName[propertyName];
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Checks to see if any property has been specified, which will include the network region.
        /// </summary>
        /// <returns>Returns true if a network property has been specified.</returns>
        private bool SectionExists()
        {
            // Any requirement for this server counts, DHCP included, so a lone DHCP entry is
            // enough to mark the section as present.
            return SystemRequirements.Any(SectionSpecified);
        }

        /// <summary>
        /// Gets the existing DHCP system requirement.
        /// </summary>
        /// <returns>Returns null or the existing DHCP system requirement.</returns>
        private DhcpSystemRequirement FindDhcpRequirement()
        {
            // Filters by NicNumber, because DHCP requirements identify the server by NicNumber
            // rather than by InterfaceNumber.
            return SystemRequirements.OfType<DhcpSystemRequirement>().FirstOrDefault(IsForIndexedServerDhcp);
        }

        /// <summary>
        /// Return the existing, or creates a new DHCP system requirement for this network control.
        /// </summary>
        /// <returns>Returns the existing, or creates a new DHCP system requirement for this network control.</returns>
        private DhcpSystemRequirement FindOrCreateDhcpRequirement()
        {
            var requirement = FindDhcpRequirement();
            if (requirement == null)
            {
                requirement = new DhcpSystemRequirement(IndexedServer);
                SystemRequirements.Add(requirement);
            }
            return requirement;
        }

        /// <summary>
        /// Returns the value of the first requirement of this type for the indexed server.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="NetworkSystemRequirement"/>.</typeparam>
        private string GetValueOfFirst<T>() where T : NetworkSystemRequirement
        {
            // Only the first match for this server is read. A null result means no requirement of
            // type T exists for it.
            var systemRequirement = SystemRequirements.OfType<T>().FirstOrDefault(IsForIndexedServer);
            return systemRequirement == null ? null : systemRequirement.Value;
        }

        /// <summary>
        /// Checks to see if the value was specified, and creates or updates that requirement.
        /// </summary>
        /// <typeparam name="T">Type of network requirement to set.</typeparam>
        /// <param name="value">Value to be set.</param>
        /// <param name="createRequirement">Method to call to create the property.</param>
        private void SetValueOfFirstOrAdd<T>(string value, Func<T> createRequirement) where T : NetworkSystemRequirement
        {
            // Looks only at requirements of type T for this server. Requirements of the same type
            // belonging to other servers are left alone.
            var requirement = SystemRequirements.OfType<T>().FirstOrDefault(HasMatchingServerId);
            if (requirement == null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                requirement = createRequirement.Invoke();
                SystemRequirements.Add(requirement);
            }
            if (requirement != null)
            {
                requirement.Value = value;
            }
        }
        

        /// <summary>
        /// Removes all network requirements of the indexed server.
        /// </summary>
        private void RemoveExtraneousNetworkRequirements()
        {
            // The matches are copied into an array first, so removing items from the collection
            // does not disturb the enumeration of that same collection.
            var requirementsToRemove = SystemRequirements
                .Where(IsForIndexedServerSpecified)
                .ToArray();
                                   
            for (var index = 0; index < requirementsToRemove.Length; index++)
            {
                var requirement = requirementsToRemove[index];
                SystemRequirements.Remove(requirement);
            }
        }

        private void SetError(string propertyName, string error)
        {
            if (!_ErrorsByPropertyName.ContainsKey(propertyName))
            {
                // The entry is created on first use and reused afterwards, so it is cleared rather
                // than replaced.
                _ErrorsByPropertyName[propertyName] = new List<string>();
            }
            // Clearing before adding keeps at most one message per property. A null or empty error
            // therefore acts as a clear.
            _ErrorsByPropertyName[propertyName].Clear();
            if (!string.IsNullOrEmpty(error))
            {
                _ErrorsByPropertyName[propertyName].Add(error);
            }
            // The handler is copied to a local first, so a handler detached between the null check
            // and the call cannot cause a null invocation. The event is raised even when the error
            // is only being cleared.
            var eventHandler = _ErrorsChanged;
            if (eventHandler == null) { return; }
            eventHandler(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void ClearError(string propertyName)
        {
            SetError(propertyName, null);
        }

        /// <summary>
        /// Clear out all error messages.
        /// </summary>
        private void ClearErrorMessages()
        {
            // These five names are the set that Validate can fill and that the explicit GetErrors
            // reads.
            ClearError("SectionIncluded");
            ClearError("Dhcp");
            ClearError("IpAddress");
            ClearError("SubnetMask");
            ClearError("DefaultGateway");
        }

        private void FirePropertyChangedEvents()
        {
            FirePropertyChanged("SectionIncluded");
            FirePropertyChanged("Dhcp");
            FirePropertyChanged("IpAddress");
            FirePropertyChanged("SubnetMask");
            FirePropertyChanged("DefaultGateway");
            FirePropertyChanged("PrimaryDns");
            FirePropertyChanged("SecondaryDns");
        }

        /// <summary>
        /// Verify's that an IP Address is in the proper format.
        /// </summary>
        /// <param name="ipAddress">The string to test.</param>
        /// <returns>Returns true if the <paramref name="ipAddress"/> is a valid format.</returns>
        private static bool IsValidIpAddress(string ipAddress)
        {
            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                return false;
            }
            // Needs exactly four dot-separated parts. For example, "10.0.0" fails here with three
            // parts, and "1.2.3.4.5" fails with five.
            var values = ipAddress.Split('.');
            if (values.Length != 4)
            {
                return false;
            }
            foreach (var value in values)
            {
                if (!int.TryParse(value, out var test))
                {
                    return false;
                }
                // Round-tripping the parsed number rejects text that parses but is not written in
                // plain form. For example, "01" gives 1 and is rejected because "1" differs from
                // "01", and " 7" and "+7" fail the same way.
                if (value != test.ToString())
                {
                    return false;
                }
                // Negative numbers survive the round-trip, so this range check is what rejects
                // "-1". It also rejects "256".
                if (test < 0 || test > 255)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the error message to display for the specified property name.
        /// </summary>
        /// <param name="propertyName">The property name to return the message for.</param>
        /// <returns>Returns the error message to display for the specified property name.</returns>
        private string GetErrorMessage(string propertyName)
        {
            if (!_ErrorsByPropertyName.TryGetValue(propertyName, out var messages))
            {
                return null;
            }
            // Only the first message is used. SetError never stores more than one anyway.
            return messages.Count > 0 ? messages[0] : null;
        }
        #endregion

        #region ISystemRequirementsValidation
        IReadOnlyList<string> ISystemRequirementsViewModel.GetErrors()
        {
            // Collects the current message for each validated property, or null where there is
            // none. The filter below drops the nulls and empty strings, so an error-free page
            // returns an empty list.
            var messages = new List<string>
            {
                GetErrorMessage("SectionIncluded"),
                GetErrorMessage("Dhcp"),
                GetErrorMessage("IpAddress"),
                GetErrorMessage("SubnetMask"),
                GetErrorMessage("DefaultGateway")
            };
            return messages.Where(error => !string.IsNullOrEmpty(error)).ToList();
        }

        void ISystemRequirementsViewModel.NotifySaveCompleted()
        {
            // Reruns validation against whatever the collection now holds, so the error state
            // matches the saved values.
            Validate();
        }

        void ISystemRequirementsViewModel.NotifyPowerSavingChange()
        {
            // Writes the field directly instead of going through SectionIncluded. No DHCP
            // requirement is created, nothing is removed and nothing is validated; the flag is
            // just recomputed from whether any requirement for this server exists.
            _IncludeNetworkSection = SectionExists();

            FirePropertyChanged("SectionIncluded");
            FirePropertyChanged("Dhcp");
            FirePropertyChanged("IpAddress");
            FirePropertyChanged("SubnetMask");
            FirePropertyChanged("DefaultGateway");
            FirePropertyChanged("PrimaryDns");
            FirePropertyChanged("SecondaryDns");
        }

        private IPAddressSystemRequirement CreateIPAddressSystemRequirement()
        {
            // Each factory binds the new requirement to this server. The first write of a value
            // therefore adds an entry that the getters and IsForIndexedServer will match.
            return new IPAddressSystemRequirement(IndexedServer);
        }

        private SubnetMaskSystemRequirement CreateSubnetMaskSystemRequirement()
        {
            return new SubnetMaskSystemRequirement(IndexedServer);
        }

        private DefaultGatewaySystemRequirement CreateDefaultGatewaySystemRequirement()
        {
            return new DefaultGatewaySystemRequirement(IndexedServer);
        }

        private PrimaryDnsServerSystemRequirement CreatePrimaryDnsServerSystemRequirement()
        {
            return new PrimaryDnsServerSystemRequirement(IndexedServer);
        }

        private SecondaryDnsServerSystemRequirement CreateSecondaryDnsServerSystemRequirement()
        {
            return new SecondaryDnsServerSystemRequirement(IndexedServer);
        }
        #endregion

        private bool SectionSpecified(SystemRequirement requirement)
        {
            // DHCP requirements are matched by NicNumber and other network requirements by
            // InterfaceNumber. Any other kind of requirement never counts.
            if (!(requirement is DhcpSystemRequirement dhcp))
            {
                return requirement is NetworkSystemRequirement network && network.InterfaceNumber == IndexedServer;
            }
            return dhcp.NicNumber == IndexedServer;
        }

        private bool IsForIndexedServerDhcp(DhcpSystemRequirement requirement)
        {
            return requirement.NicNumber == IndexedServer;
        }

        private bool IsForIndexedServer<T>(T requirement) where T : NetworkSystemRequirement
        {
            return requirement.InterfaceNumber == IndexedServer;
        }

        private bool HasMatchingServerId<T>(T requirement) where T : NetworkSystemRequirement
        {
            return requirement.InterfaceNumber == IndexedServer;
        }
        private bool IsForIndexedServerSpecified(SystemRequirement requirement)
        {
            // Uses the same matching as SectionSpecified, so removal covers exactly the
            // requirements whose presence marks the section as included.
            if (!(requirement is DhcpSystemRequirement dhcp))
            {
                return requirement is NetworkSystemRequirement network && network.InterfaceNumber == IndexedServer;
            }
            return dhcp.NicNumber == IndexedServer;
        }

        /// <summary>
        /// A section without DHCP needs a well-formed IP address and subnet mask; a default
        /// gateway, when given, must be well-formed too.
        /// </summary>
        private void Validate()
        {
            // Old errors are cleared first, raising ErrorsChanged for each of the five names, so
            // messages from an earlier state never linger.
            ClearErrorMessages();
            // An excluded section or DHCP mode skips all address checks and leaves every error
            // cleared.
            if (!SectionIncluded || Dhcp)
            {
                return;
            }

            if (!IsValidIpAddress(IpAddress))
            {
                SetError("IpAddress", Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InvalidIPAddress);
            }
            if (!IsValidIpAddress(SubnetMask))
            {
                SetError("SubnetMask", Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InvalidIPAddress);
            }
            // An empty gateway is allowed. A gateway that is filled in must pass the same format
            // check as the address and the mask.
            if (!string.IsNullOrEmpty(DefaultGateway) && !IsValidIpAddress(DefaultGateway))
            {
                SetError("DefaultGateway", Peldevio.ApplicationFramework.Resources.Texts.TextsIde.InvalidIPAddress);
            }
        }
    }
}
