/*
 * Backs a dialog for adding one system requirement: it offers the settings that GetSettings
 * accepts, sorted by display text, and turns the chosen setting, interface and serial port number
 * into a new requirement view model with default values. The existing requirements given to the
 * constructor decide what is excluded: used serial port numbers, interfaces already taken for a
 * setting, and requirements identical to the candidate. Changing SettingSelectedIndex runs
 * OnPropertyChanged, which refreshes the dependent visibility and interface lists, resets the
 * interface choice and re-evaluates AddCommand; interface and port text changes only re-evaluate
 * the command. CanAdd checks the port range and then builds a candidate through
 * CreateNewSystemRequirementViewModel to reject duplicates, while DoAdd only sets DialogResult to
 * true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal partial class AddSystemRequirementViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Upper bound for serial port numbers, shared by CanAdd, GetFirstAvailablePort and the
        /// text of PortNumberToolTip.
        /// </summary>
        private const int MaximumPortNumber = 256;

        private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityServiceIde;
        /// <summary>
        /// Sixteen minutes, which becomes 960 seconds when CreateNewSystemRequirementViewModel
        /// converts it to a DisplayTimeoutOption.
        /// </summary>
        private static TimeSpan defaultPowerSavingDisplayValue = TimeSpan.FromMinutes(16);
        private readonly DelegateCommand x_AddCommand;
        /// <summary>
        /// Serial port numbers of the existing serial port requirements, excluded both from the
        /// prefilled port and from the suggestions.
        /// </summary>
        private readonly IReadOnlyCollection<int> x_ExistingPorts;
        private readonly IReadOnlyCollection<SystemRequirementsViewModel> x_ExistingRequirements;
        private int x_SettingSelectedIndex;
        private bool? x_DialogResult;
        private string x_PortNumberText;
        private int x_InterfaceSelectedIndex;
        /// <summary>
        /// Parallel to x_AvailableSettings: the text at index i names the setting at index i, so a
        /// list index can be used as SettingSelectedIndex directly.
        /// </summary>
        private readonly IReadOnlyList<string> x_AvailableSettingsTexts;
        private readonly IReadOnlyList<string> x_SuggestedPortNumbers;
        private readonly IReadOnlyList<SystemSetting> x_AvailableSettings;
        /// <summary>
        /// Zero-based interface numbers from 0 to 3 that are not yet used for the selected setting.
        /// </summary>
        private IReadOnlyList<int> x_AvailableInterfaces;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddSystemRequirementViewModel" /> class.
        /// </summary>
        /// <param name="existingRequirements">The existing requirements.</param>
        public AddSystemRequirementViewModel(IReadOnlyCollection<SystemRequirementsViewModel> existingRequirements)
            : this(existingRequirements, ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddSystemRequirementViewModel" /> class.
        /// </summary>
        /// <param name="existingRequirements">The existing requirements.</param>
        /// <param name="featureSecurityServiceIde">the feature security service ide</param>
        public AddSystemRequirementViewModel(IReadOnlyCollection<SystemRequirementsViewModel> existingRequirements, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            // spotless:off
            Assert.IsNotNull(existingRequirements, nameof(existingRequirements));
            // spotless:on

            x_AvailableSettings = GetSettings();
            x_ExistingRequirements = existingRequirements;

            m_FeatureSecurityServiceIde = featureSecurityServiceIde;
            Assert.IsNotNull(featureSecurityServiceIde, nameof(featureSecurityServiceIde));

            // spotless:off
            x_AvailableSettingsTexts = x_AvailableSettings.Select(x => x.ToText()).ToList();
            // GetUsedPortNumbers must run before GetExistingPorts and GetFirstAvailablePort,
            // because both of them exclude the numbers it returns.
            x_ExistingPorts          = GetUsedPortNumbers();
            x_SuggestedPortNumbers   = GetExistingPorts();

            // Both indices are set before the handler is subscribed below, so OnPropertyChanged
            // cannot run while x_AddCommand is still null. Index 0 needs GetSettings to have
            // returned at least one setting, because SelectedSetting indexes the list directly.
            SettingSelectedIndex = 0;
            InterfaceSelectedIndex = 0;

            // Prefills the lowest free port from 1 to 256; for example, existing ports {1, 2, 4}
            // give "3". When every number is taken the text is empty, and PortNumberTextParsed
            // treats empty text as unparsed.
            PortNumberText = GetFirstAvailablePort();
            // From here on, only OnPropertyChanged recomputes the interfaces, and only when the
            // setting changes.
            AvailableInterfaces = GetAvailableInterfaces(SelectedSetting);
            PropertyChanged += OnPropertyChanged;

            // The command asks CanAdd for its state; OnPropertyChanged calls
            // RaiseCanExecuteChanged whenever an input that CanAdd reads changes.
            x_AddCommand = new DelegateCommand(DoAdd, CanAdd);
            // spotless:on
        }

        public IReadOnlyList<string> AvailableSettingsTexts
        {
            get
            {
                return x_AvailableSettingsTexts;
            }
        }

        /// <summary>
        /// Must stay between 0 and AvailableSettings.Count - 1, because SelectedSetting has no
        /// guard for -1 or other out-of-range values.
        /// </summary>
        public int SettingSelectedIndex
        {
            get
            {
                return x_SettingSelectedIndex;
            }

            set
            {
                SetAndFirePropertyChanged(() => SettingSelectedIndex, ref x_SettingSelectedIndex, value);
            }
        }

        /// <summary>
        /// A position in AvailableInterfaces, not an interface number; SelectedInterface maps the
        /// position to the number.
        /// </summary>
        public int InterfaceSelectedIndex
        {
            get
            {
                return x_InterfaceSelectedIndex;
            }

            set
            {
                SetAndFirePropertyChanged(() => InterfaceSelectedIndex, ref x_InterfaceSelectedIndex, value);
            }
        }

        public SystemSetting SelectedSetting
        {
            get
            {
                return x_AvailableSettings[SettingSelectedIndex];
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return x_AddCommand;
            }
        }

        /// <summary>
        /// Shown only for the serial port, the same case in which PortNumberTextParsed returns a
        /// value.
        /// </summary>
        public Visibility IsPortNumberVisible
        {
            get
            {
                // spotless:off
                return SelectedSetting == SystemSetting.SerialPort
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                // spotless:on
            }
        }

        public Visibility IsInterfaceSelectorVisible
        {
            get
            {
                var visibility = Visibility.Collapsed;
                var selectedSetting = SelectedSetting;
                // The comparison uses the numeric values of SystemSetting, so reordering that enum
                // changes which settings show the selector.
                if (selectedSetting <= SystemSetting.AddressSubnetMask)
                {
                    visibility = Visibility.Visible;
                }

                return visibility;
            }
        }

        public IReadOnlyList<string> SuggestedPortNumbers
        {
            get
            {
                return x_SuggestedPortNumbers;
            }
        }

        public IReadOnlyList<string> AvailableInterfaceTexts
        {
            get
            {
                var availableInterfaces = AvailableInterfaces;
                // Turns zero-based numbers into one-based labels by character arithmetic; for
                // example, 0 becomes "1" and 3 becomes "4".
                return availableInterfaces.Select(x => ((char)(x + '1')).ToString()).ToList();
            }
        }

        /// <summary>
        /// Returns the interface number at the selected position; for example, with available {1,
        /// 3} and index 1 it returns 3. It returns -1 when the index is out of range, including
        /// every index on an empty list.
        /// </summary>
        public int SelectedInterface
        {
            get
            {
                // spotless:off
                return InterfaceSelectedIndex < 0 || InterfaceSelectedIndex >= AvailableInterfaces.Count
                    ? -1
                    : AvailableInterfaces[InterfaceSelectedIndex];
                // spotless:on
            }
        }

        public string PortNumberText
        {
            get
            {
                return x_PortNumberText;
            }

            set
            {
                SetAndFirePropertyChanged(() => PortNumberText, ref x_PortNumberText, value);
            }
        }

        /// <summary>
        /// Returns null for any setting other than the serial port, and also for empty or
        /// non-integer text. int.TryParse accepts a sign and surrounding spaces, so " -5 " parses
        /// to -5, and CanAdd then rejects it by range.
        /// </summary>
        public int? PortNumberTextParsed
        {
            get
            {
                if (SelectedSetting != SystemSetting.SerialPort)
                {
                    return null;
                }

                int portNumber = 0;

                // spotless:off
                var parsed = !string.IsNullOrEmpty(PortNumberText) 
                          && int.TryParse(PortNumberText, out portNumber);
                // spotless:on

                return parsed ? (int?)portNumber : null;
            }
        }

        /// <summary>
        /// The tooltip text is formatted with MaximumPortNumber, so it stays in step with the limit
        /// in CanAdd.
        /// </summary>
        public string PortNumberToolTip
        {
            get
            {
                return string.Format(
                    TextsIde.SystemRequirements_EnterOrSelectYourComPort,
                    MaximumPortNumber);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [dialog result].
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return x_DialogResult;
            }

            set
            {
                SetAndFirePropertyChanged(() => DialogResult, ref x_DialogResult, value);
            }
        }

        private IReadOnlyList<SystemSetting> AvailableSettings
        {
            get
            {
                return x_AvailableSettings;
            }
        }

        /// <summary>
        /// The setter raises no notification, which is why OnPropertyChanged fires
        /// AvailableInterfaceTexts itself after assigning this property.
        /// </summary>
        private IReadOnlyList<int> AvailableInterfaces
        {
            get
            {
                return x_AvailableInterfaces;
            }

            set
            {
                x_AvailableInterfaces = value;
            }
        }

        /// <summary>
        /// Builds a requirement from the current SelectedSetting, SelectedInterface and
        /// PortNumberTextParsed. CanRequirementBeAdded calls this on every CanAdd evaluation, so
        /// each evaluation creates a throwaway instance.
        /// </summary>
        public SystemRequirementsViewModel CreateNewSystemRequirementViewModel()
        {
            SystemRequirementsViewModel returnObject;
            switch (SelectedSetting)
            {
                case SystemSetting.NetworkTimeProtocol:
                    returnObject = new BoolRequiredSystemSettingViewModel(SelectedSetting)
                    {
                        BoolValue = true
                    };
                    break;
                case SystemSetting.TimeNtpServer:
                    returnObject = new TimeSntpServerSystemRequirementViewModel(SelectedSetting)
                    {
                        Value = "pool.ntp.org"
                    };
                    break;
                case SystemSetting.TimeUpdateInterval:
                    // 86400 seconds is 24 hours.
                    returnObject = new UpdateIntervalSystemRequirementViewModel(SelectedSetting)
                    {
                        UpdateIntervalValueSeconds = 86400
                    };
                    break;
                case SystemSetting.PowerSavingDisplayOff:
                    returnObject = new BoolRequiredSystemSettingViewModel(SelectedSetting)
                    {
                        BoolValue = true
                    };
                    break;
                case SystemSetting.PowerSavingDisplayTimeout:
                    // 16 minutes gives 960 seconds, which is cast to the enum member with that
                    // numeric value.
                    returnObject = new PowerSavingDisplayTimeoutSystemRequirementViewModel()
                    {
                        Value = (DisplayTimeoutOption)(int)defaultPowerSavingDisplayValue.TotalSeconds
                    };
                    break;
                case SystemSetting.SerialPort:
                    // .Value throws InvalidOperationException when the port text does not parse;
                    // CanAdd checks for null before it reaches this call.
                    returnObject = new SerialPortTypeSystemRequirementViewModel(PortNumberTextParsed.Value)
                    {
                        SelectedSystemSettingValue = SerialPortType.RS232
                    };
                    break;
                case SystemSetting.AddressDynamicHostConfiguration:
                    // SelectedInterface is -1 here when all four interfaces are already taken for
                    // this setting.
                    returnObject = new DhcpSystemRequirementViewModel(SelectedInterface)
                    {
                        BoolValue = true
                    };
                    break;
                case SystemSetting.AddressIp:
                    returnObject = new IPAddressSystemRequirementViewModel(SelectedInterface);
                    break;
                case SystemSetting.AddressSubnetMask:
                    returnObject = new SubnetMaskSystemRequirementViewModel(SelectedInterface);
                    break;
                case SystemSetting.DefaultGateway:
                    returnObject = new DefaultGatewayRequiredSystemSettingViewModel(SelectedInterface);
                    break;
                case SystemSetting.AddressPrimaryDnsServer:
                    returnObject = new PrimaryDnsServerRequiredSystemSettingViewModel(SelectedInterface);
                    break;
                case SystemSetting.AddressSecondaryDnsServer:
                    returnObject = new SecondaryDnsServerRequiredSystemSettingViewModel(SelectedInterface);
                    break;
                case SystemSetting.TcpServerPort:
                    returnObject = new TcpServerPortSystemRequirementViewModel
                    {
                        Value = string.Empty
                    };
                    break;
                case SystemSetting.UdpServerPort:
                    returnObject = new UdpServerPortSystemRequirementViewModel
                    {
                        Value = string.Empty
                    };
                    break;
                default:
                    // Any setting without a case above lands here, including during CanAdd, which
                    // calls this method through CanRequirementBeAdded.
                    throw new AssertException(
                        $"still need to hand the setting : {SelectedSetting}");
            }

            return returnObject;
        }

        /// <summary>
        /// Determines whether this instance can add.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can add; otherwise, <c>false</c>.
        /// </returns>
        private bool CanAdd()
        {
            // For the serial port, "0" and "257" fail the range check and "12" goes on to the
            // duplicate check; other settings go straight to the duplicate check.
            if (SelectedSetting == SystemSetting.SerialPort)
            {
                var parsedPortNumber = PortNumberTextParsed;
                // spotless:off
                if (    parsedPortNumber == null 
                    ||  parsedPortNumber.Value > MaximumPortNumber 
                    ||  parsedPortNumber.Value < 1)

                // spotless:on
                {
                    return false;
                }
            }

            return CanRequirementBeAdded();
        }

        /// <summary>
        /// Determines whether this instance's requirement can be added true by whether the requirement has already existed.
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is requirement can be added]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanRequirementBeAdded()
        {
            // Builds the candidate with its defaults and compares it against every existing
            // requirement through IsIdenticalSetting; any match blocks the add.
            var currentRequirement = CreateNewSystemRequirementViewModel();

            // spotless:off
            return !x_ExistingRequirements.Any(x => x.IsIdenticalSetting(currentRequirement));
            // spotless:on
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            // spotless:off
            if (propertyName == nameof(SettingSelectedIndex))
            {
                // Fires the properties derived from SelectedSetting, since only
                // SettingSelectedIndex was raised by its setter.
                FirePropertyChanged(nameof(SelectedSetting));
                FirePropertyChanged(nameof(IsPortNumberVisible));
                FirePropertyChanged(nameof(IsInterfaceSelectorVisible));
                // Must be recomputed before AvailableInterfaceTexts is fired, because that getter
                // reads AvailableInterfaces.
                AvailableInterfaces = GetAvailableInterfaces(SelectedSetting);
                FirePropertyChanged(nameof(AvailableInterfaceTexts));
                // If every interface 0 to 3 is already used for this setting, the list is empty
                // and SelectedInterface returns -1 for index 0.
                InterfaceSelectedIndex = 0;
                // The candidate depends on the new setting, so the command state is re-evaluated
                // even if the interface index did not change.
                x_AddCommand.RaiseCanExecuteChanged();
            }
            else if (propertyName == nameof(InterfaceSelectedIndex))
            {
                // A different interface changes the candidate requirement and therefore the result
                // of the duplicate check.
                x_AddCommand.RaiseCanExecuteChanged();
            }
            else if (propertyName == nameof(PortNumberText))
            {
                // Port text changes both the range check and the port number of the candidate.
                x_AddCommand.RaiseCanExecuteChanged();
            }
            // spotless:on
        }

        private IReadOnlyList<SystemSetting> GetSettings()
        {
            var availableSettings = new List<SystemSetting>();

            // Enumerates every enum value in numeric order and keeps only those that
            // CanSettingBeAdded accepts.
            var settingValues = Enum.GetValues(typeof(SystemSetting))
                .Cast<SystemSetting>()
                .OrderBy(x => x);

            foreach (var systemSetting in settingValues)
            {
                // spotless:off
                if (!CanSettingBeAdded(systemSetting))
                // spotless:on
                {
                    continue;
                }

                availableSettings.Add(systemSetting);
            }

            // Sorts by display text for the list; because OrderBy is stable, settings with equal
            // text keep their numeric order.
            return availableSettings.OrderBy(setting => setting.ToText()).ToArray();
        }

        /// <summary>
        /// True when any existing requirement has this setting, whatever its value or interface.
        /// </summary>
        private bool IsSettingExisting(SystemSetting systemSetting)
        {
            // spotless:off
            return x_ExistingRequirements.Any(
                    x => x.Setting == systemSetting);
            // spotless:on
        }

        /// <summary>
        /// Counts only NetworkTimeProtocol requirements whose BoolValue is true; one that is
        /// present but false does not count.
        /// </summary>
        private bool bool_sntpServerExists()
        {
            var boolRequiredSystemSettings = x_ExistingRequirements.OfType<BoolRequiredSystemSettingViewModel>();
            return boolRequiredSystemSettings.Where(x => x.Setting == SystemSetting.NetworkTimeProtocol)
                .Any(x => x.BoolValue);
        }

        /// <summary>
        /// Like bool_sntpServerExists, but for NvdDevice requirements whose BoolValue is true.
        /// </summary>
        private bool bool_rtcDeviceExists()
        {
            var boolRequiredSystemSettings = x_ExistingRequirements.OfType<BoolRequiredSystemSettingViewModel>();
            return boolRequiredSystemSettings.Where(x => x.Setting == SystemSetting.NvdDevice)
                .Any(x => x.BoolValue);
        }

        /// <summary>
        /// Duplicates are kept; they do not change the Contains and Except checks that use this
        /// list.
        /// </summary>
        private IReadOnlyList<int> GetUsedPortNumbers()
        {
            // spotless:off
            return x_ExistingRequirements
                .OfType<SerialPortTypeSystemRequirementViewModel>()
                .Select(x => x.SerialPortNumber)
                .ToArray();
            // spotless:on
        }

        private string GetFirstAvailablePort()
        {
            // Returns the first number from 1 to 256 that is not used, or an empty string when all
            // 256 are used.
            for (var i = 1; i <= MaximumPortNumber; i++)
            {
                // spotless:off
                if (x_ExistingPorts.Contains(i))
                    continue;

                return i.ToString();
                // spotless:on
            }

            return string.Empty;
        }

        /// <summary>
        /// Suggests only ports 1 to 9 minus the used ones; for example, used {1, 2, 4} gives "3"
        /// and "5" to "9". If all nine are used the list is empty, although higher numbers can
        /// still be typed.
        /// </summary>
        private List<string> GetExistingPorts()
        {
            // spotless:off
            return Enumerable.Range(1, 9)
                .Except(x_ExistingPorts)
                .Select(x => x.ToString())
                .ToList();
            // spotless:on
        }

        /// <summary>
        /// Returns the interfaces 0 to 3 minus those already taken for this setting; for example,
        /// existing IP requirements on 0 and 2 leave {1, 3}. Settings without a case here get all
        /// four.
        /// </summary>
        private IReadOnlyList<int> GetAvailableInterfaces(SystemSetting systemSetting)
        {
            IEnumerable<int> selectedInterfaces;

            switch (systemSetting)
            {
                case SystemSetting.AddressDynamicHostConfiguration:
                    // Every DHCP requirement counts, with no filter on Setting, and its Interface
                    // property is used.
                    selectedInterfaces = x_ExistingRequirements.OfType<DhcpSystemRequirementViewModel>()
                        .Select(x => x.Interface);
                    break;
                case SystemSetting.AddressIp:
                case SystemSetting.AddressSubnetMask:
                case SystemSetting.DefaultGateway:
                case SystemSetting.AddressPrimaryDnsServer:
                case SystemSetting.AddressSecondaryDnsServer:
                {
                    // Only requirements with the same setting count, so an interface can carry an
                    // IP requirement and a gateway requirement at the same time.
                    selectedInterfaces = x_ExistingRequirements.OfType<NetworkInterfaceTextSystemRequirementViewModel>()
                        .Where(x => x.Setting == systemSetting)
                        .Select(x => x.ModulePosition);
                    break;
                }
                default:
                    selectedInterfaces = Array.Empty<int>();
                    break;
            }

            return Enumerable.Range(0, 4).Except(selectedInterfaces).ToList();
        }

        /// <summary>
        /// Builds nothing itself; the new requirement comes from
        /// CreateNewSystemRequirementViewModel, which reads the current selections.
        /// </summary>
        private void DoAdd()
        {
            DialogResult = true;
        }
    }
}
