/*
 * Converts the fields of an ISystemRequirements object into SystemRequirement view-model items and
 * adds them to an ObservableCollection the caller owns. AppendSystemRequrements runs the whole
 * conversion by calling the single-value, dictionary and list helpers one after another. Each
 * helper skips null input and adds zero or more items, so the order of the calls sets the order of
 * the items. The backlight items are added only through their own public methods, never by
 * AppendSystemRequrements. Nothing checks for items already present, so running the conversion
 * twice adds every item twice.
 */
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Core.Api.Feature;
using Core.Api.Utilities;


namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// Turns a requirements object into SystemRequirement items and appends them to the shared
    /// collection given at construction; the collection is never cleared here.
    /// </summary>
    internal class SettingsViewModelAppender
    {
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityService;

        /// <summary>
        /// The same collection instance is shared with the caller, so each Add here is seen at once
        /// by whoever holds it, and ObservableCollection raises a change notification for every
        /// single item.
        /// </summary>
        private readonly ObservableCollection<SystemRequirement> _systemRequirements;

        public SettingsViewModelAppender(
            ILazy<IFeatureSecurityServiceIde> featureSecurityService,
            ObservableCollection<SystemRequirement> systemRequirements)
        {
            _featureSecurityService = featureSecurityService;
            // Only the reference is stored; later changes the caller makes to the collection and
            // the additions made here act on one list.
            _systemRequirements = systemRequirements;
        }

        /// <summary>
        /// A null value adds nothing, so an unset setting leaves no entry; this applies to every
        /// single-value append below.
        /// </summary>
        public void AppendBoolSystemRequirement(bool? value)
        {
            if (value != null)
            {
                // The setting is always SntpTimeSynchronization, so this helper serves only that
                // one field whatever value it is given.
                var boolSystemRequirement = new BoolSystemRequirement(SystemSetting.SntpTimeSynchronization)
                                                {
                                                    BoolValue = value.Value
                                                };
                _systemRequirements.Add(boolSystemRequirement);
            }
        }

        /// <summary>
        /// Only null is skipped; an empty string is still added.
        /// </summary>
        public void AppendStringSystemRequirement(string value)
        {
            if (value != null)
            {
                // Always tagged as SntpTimeServer, and the text is stored unchanged without
                // trimming or format checks.
                _systemRequirements.Add(new SystemRequirement(SystemSetting.SntpTimeServer)
                                            {
                                                Value = value
                                            });
            }
        }

        public void AppendIntegerSystemRequirement(int? value)
        {
            if (value != null)
            {
                // Tagged as SntpTimeUpdateInterval, and the number is not range checked, so zero
                // or a negative interval is added as given.
                _systemRequirements.Add(new IntegerSystemRequirement(SystemSetting.SntpTimeUpdateInterval)
                                            {
                                                IntegerValue = value.Value
                                            });
            }
        }

        public void AppendPowerSavingDisplaySystemRequirement(bool? powerSavingDisplay)
        {
            if (powerSavingDisplay != null)
            {
                // Uses PowerSavingActive, a different setting from the SNTP flag in
                // AppendBoolSystemRequirement, even though both build a BoolSystemRequirement.
                var boolSystemRequirement = new BoolSystemRequirement(SystemSetting.PowerSavingActive)
                                                {
                                                    BoolValue = powerSavingDisplay.Value
                                                };
                _systemRequirements.Add(boolSystemRequirement);
            }
        }

        public void AppendDisplayTimeoutSystemRequirement(int? powerSavingDisplayTimeout)
        {
            // For example, a value of 2 becomes (DisplayTimeoutOption)2, whatever member that
            // number happens to match.
            if (powerSavingDisplayTimeout != null)
            {
                // The integer is cast straight to DisplayTimeoutOption with no range check, so an
                // undefined number becomes an undefined enum value.
                _systemRequirements.Add(new DisplayTimeoutSystemRequirement
                                            {
                                                PowerSavingTimeout =
                                                    (DisplayTimeoutOption)powerSavingDisplayTimeout.Value
                                            });
            }
        }

        /// <summary>
        /// A null dictionary adds nothing; items are added in the dictionary's enumeration order.
        /// </summary>
        public void AppendSerialPortSystemRequirements(
            System.Collections.Generic.IDictionary<int, SerialPortType> serialPortTypes)
        {
            if (serialPortTypes == null)
            {
                return;
            }

            // The key is the port number and the value its mode, so a dictionary holding ports 1
            // and 2 gives two items, one for each port.
            foreach (var serialPortType in serialPortTypes)
            {
                AppendSerialPortSystemRequirements(
                    serialPortType.Key,
                    serialPortType.Value);
            }
        }

        /// <summary>
        /// Adds an item for every call, even when a port number already exists in the collection.
        /// </summary>
        public void AppendSerialPortSystemRequirements(
            int serialPortNumber,
            SerialPortType serialPortType)
        {
            // Setting SerialPortTypeValue stores the mode's text in Value through ToText, so the
            // item holds text, not the enum itself.
            _systemRequirements.Add(
                new SerialPortSystemRequirement(serialPortNumber)
                {
                    SerialPortTypeValue = serialPortType
                });
        }

        public void AppendNetworkInterfaceSystemRequirements(
            System.Collections.Generic.IDictionary<int, NetworkInterfaceRequirements> networkInterfaceRequirements)
        {
            if (networkInterfaceRequirements == null)
            {
                // A null dictionary leaves the collection unchanged, in the same way as the serial
                // port overload.
                return;
            }

            foreach (var networkInterfaceRequirement in networkInterfaceRequirements)
            {
                // Items for one interface are all added before the next key's items, so the items
                // stay grouped by interface id.
                AppendNetworkInterfaceSystemRequirement(
                    networkInterfaceRequirement.Key,
                    networkInterfaceRequirement.Value);
            }
        }

        /// <summary>
        /// Each non-null field becomes its own item tagged with the interface id, so an interface
        /// can add from zero to six items.
        /// </summary>
        private void AppendNetworkInterfaceSystemRequirement(
            int networkInterfaceId,
            NetworkInterfaceRequirements networkInterfaceRequirement)
        {
            // The order of these six checks sets the order of the items within one interface:
            // DHCP, address, mask, gateway, primary DNS, secondary DNS.
            if (networkInterfaceRequirement.Dhcp != null)
            {
                _systemRequirements.Add(new DhcpSystemRequirement(networkInterfaceId)
                                            {
                                                BoolValue = networkInterfaceRequirement.Dhcp.Value
                                            });
            }

            // Only null is skipped, so an empty address string still adds an item, which the
            // item's own text can then show as no input.
            if (networkInterfaceRequirement.IPAddress != null)
            {
                _systemRequirements.Add(new IPAddressSystemRequirement(networkInterfaceId)
                                            {
                                                Value = networkInterfaceRequirement.IPAddress
                                            });
            }

            if (networkInterfaceRequirement.SubnetMask != null)
            {
                _systemRequirements.Add(new SubnetMaskSystemRequirement(networkInterfaceId)
                                            {
                                                Value = networkInterfaceRequirement.SubnetMask
                                            });
            }

            if (networkInterfaceRequirement.DefaultGateway != null)
            {
                _systemRequirements.Add(new DefaultGatewaySystemRequirement(networkInterfaceId)
                                            {
                                                Value = networkInterfaceRequirement.DefaultGateway
                                            });
            }

            if (networkInterfaceRequirement.PrimaryDnsServer != null)
            {
                _systemRequirements.Add(new PrimaryDnsServerSystemRequirement(networkInterfaceId)
                                            {
                                                Value = networkInterfaceRequirement.PrimaryDnsServer
                                            });
            }

            if (networkInterfaceRequirement.SecondaryDnsServer != null)
            {
                _systemRequirements.Add(new SecondaryDnsServerSystemRequirement(networkInterfaceId)
                                            {
                                                Value = networkInterfaceRequirement.SecondaryDnsServer
                                            });
            }
        }

        /// <summary>
        /// Each port requirement becomes one item whose Value is either the single number or
        /// "Number-EndOfRange", e.g. 8000 and 8100 give "8000-8100".
        /// </summary>
        public void AppendTransportProtocolPortNumberRequirements<TTransportProtocolProviderRequirement, TTransportProtocolPortSystemRequirement>(
            System.Collections.Generic.IList<TTransportProtocolProviderRequirement> transportProtocolProviderRequirements)
            where TTransportProtocolProviderRequirement : IServerPortRequirement
            where TTransportProtocolPortSystemRequirement : SystemRequirement, new()
        {
            // A null list adds nothing, and an empty list likewise adds no items.
            if (transportProtocolProviderRequirements == null)
            {
                return;
            }

            foreach (var transportProtocolRequirement in transportProtocolProviderRequirements)
            {
                // The new() constraint lets this method build the UDP or TCP item the caller
                // names, whose parameterless constructor sets the setting; only Value is set here.
                // For example, Number 502 with a null EndOfRange gives "502".
                _systemRequirements.Add(
                    new TTransportProtocolPortSystemRequirement
                    {
                        Value = transportProtocolRequirement.EndOfRange == null
                                    ? transportProtocolRequirement.Number.ToString()
                                    : $"{transportProtocolRequirement.Number}-{transportProtocolRequirement.EndOfRange.Value}"
                    });
            }
        }

        /// <summary>
        /// Sets the order of items in the collection: SNTP, network interfaces, UDP ports, TCP
        /// ports, serial ports, display timeout, then display power saving. A null argument throws
        /// on the first property read.
        /// </summary>
        public void AppendSystemRequrements(ISystemRequirements systemRequirements)
        {

            // The three SNTP items come first and are added separately, so any one of them can be
            // missing while the others are still added.
            AppendBoolSystemRequirement(systemRequirements.SntpTimeSynchronization);
            AppendStringSystemRequirement(systemRequirements.SntpTimeServer);
            AppendIntegerSystemRequirement(systemRequirements.SntpTimeUpdateInterval);
            AppendNetworkInterfaceSystemRequirements(systemRequirements.NetworkInterfaceRequirements);
            // The type arguments pick both the input type and the item type; mixing UDP and TCP
            // here would tag ports with the wrong setting.
            AppendTransportProtocolPortNumberRequirements<UdpServerPortRequirement, UdpServerPortSystemRequirement>
                (systemRequirements.UdpServerPortRequirements);
            AppendTransportProtocolPortNumberRequirements<TcpServerPortRequirement, TcpServerPortSystemRequirement>
                (systemRequirements.TcpServerPortRequirements);
            // Serial port modes pass through ToText into Value, so the items keep text that
            // SerialPortTypeValue later turns back into the enum.
            AppendSerialPortSystemRequirements(systemRequirements.SerialPortTypes);
            AppendDisplayTimeoutSystemRequirement(systemRequirements.PowerSavingDisplayTimeout);
            AppendPowerSavingDisplaySystemRequirement(systemRequirements.PowerSavingDisplay);
        }

        /// <summary>
        /// Whether the backlight is kept on (the old project's setting), as its own requirement.
        /// </summary>
        public void AppendBacklightOption(bool value)
        {
            // The argument is a plain bool, so unlike the nullable helpers this always adds
            // exactly one item, and it must be called separately from AppendSystemRequrements.
            _systemRequirements.Add(new BoolSystemRequirement(SystemSetting.BacklightOption)
                                        {
                                            BoolValue = value
                                        });
        }

        public void AppendBacklightBrightness(int value)
        {
            // The brightness is added as given with no range check and always adds one item, also
            // outside AppendSystemRequrements.
            _systemRequirements.Add(new IntegerSystemRequirement(SystemSetting.BacklightBrightness)
                                        {
                                            IntegerValue = value
                                        });
        }
    }
}
