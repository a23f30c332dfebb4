/*
 * Converts an application's declared system requirements and the runtime requirements of a
 * collection of RuntimeRequirements into manifest metadata types. Each method maps one kind of
 * entry: certificates into v1 or v2 settings, network interfaces, network ports, serial ports and
 * reverse proxy settings. Methods that take both sources merge them: ports by a set union, and
 * serial ports keyed by port number, where system entries take precedence. The enum mappers throw
 * on values that have no manifest equivalent, and that exception escapes from any merging method
 * that reaches one. No fields are kept, so each call builds new objects.
 */
using Userland.Packaging.Metadata;
using Core.Api.RuntimeRequirement;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using v1 = Userland.Packaging.Metadata.v1;
using v2 = Userland.Packaging.Metadata.v2;
using Metadata = Userland.Packaging.Metadata;
using Types = Userland.Packaging.Metadata.Types;
using Net = System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ApplicationManifestCreatorHelpers
{
    public static IList<v1.CertificateSetting> CreateCertificateSettingsForNetProtocol(
        IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection)
    {
        // Flattens the certificates of every runtime requirement in collection order; an empty
        // collection, or requirements with no certificates, yields an empty list.
        var list = new List<v1.CertificateSetting>();
        foreach (var certificateSetting in runtimeRequirementsCollection.SelectMany(x => x.Certificates)
            .Select(x => CreateCertificateSetting(x)))
        {
            list.Add(certificateSetting);
        }

        return list;
    }

    /// <summary>
    /// Produces the same flattening as the v1 variant, but into v2 settings, which can also carry
    /// key usages.
    /// </summary>
    public static IList<v2.CertificateSetting> CreateCertificateSettingsForOpcUAProtocol(
        IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection)
    {
        var list = new List<v2.CertificateSetting>();
        foreach (var certificateSetting in runtimeRequirementsCollection.SelectMany(x => x.Certificates)
            .Select(x => CreateCertificateSettingOpcUA(x)))
        {
            list.Add(certificateSetting);
        }

        return list;
    }

    public static v1.CertificateSetting CreateCertificateSetting(ICertificateSetting certificateSetting)
    {
        return new v1.CertificateSetting
        {
            SubjectName = certificateSetting.SubjectName,
            StoreName = certificateSetting.StoreName,
            FriendlyName = certificateSetting.FriendlyName,
            IssuerName = certificateSetting.IssuerName
        };
    }

    public static v2.CertificateSetting CreateCertificateSettingOpcUA(ICertificateSetting certificateSetting)
    {
        var settingOpcUA = new v2.CertificateSetting
        {
            SubjectName = certificateSetting.SubjectName,
            StoreName = certificateSetting.StoreName,
            FriendlyName = certificateSetting.FriendlyName,
            IssuerName = certificateSetting.IssuerName
        };
        // Only the CertificateSettingOpcUA subtype supplies key usages; for any other certificate,
        // KeyUsage and ExtendedKeyUsage are not assigned here.
        var certificateSettingOpcUA = certificateSetting as CertificateSettingOpcUA;
        if (certificateSettingOpcUA != null)
        {
            // Splits on '|' and trims each part, so "digitalSignature | keyEncipherment" becomes
            // ["digitalSignature", "keyEncipherment"]. A string with no '|' gives a one-element
            // array, an empty string gives [""], and a null string throws NullReferenceException.
            settingOpcUA.KeyUsage = certificateSettingOpcUA.KeyUsage.Split('|').Select(x => x.Trim()).ToArray();
            settingOpcUA.ExtendedKeyUsage = certificateSettingOpcUA.ExtendedKeyUsage.Split('|').Select(x => x.Trim()).ToArray();
        }
        return settingOpcUA;
    }

    public static Metadata.NetworkInterfaceRequirements CreateNetworkInterfaceRequirement(
        Peldevio.ApplicationFramework.Interfaces.SystemRequirements.NetworkInterfaceRequirements networkInterfaceRequirements)
    {
        return new Metadata.NetworkInterfaceRequirements
        {
            Dhcp = networkInterfaceRequirements.Dhcp,
            IPAddress = networkInterfaceRequirements.IPAddress,
            SubnetMask = networkInterfaceRequirements.SubnetMask,
            DefaultGateway = networkInterfaceRequirements.DefaultGateway,
            PrimaryDnsServer = networkInterfaceRequirements.PrimaryDnsServer,
            SecondaryDnsServer = networkInterfaceRequirements.SecondaryDnsServer
        };
    }

    /// <summary>
    /// Only TCP and UDP have a manifest protocol; any other socket protocol type, such as Icmp,
    /// throws AssertException.
    /// </summary>
    public static NetworkPortProtocol CreateNetworkPortProtocol(Net.ProtocolType protocolType)
    {
        NetworkPortProtocol result;
        if (protocolType == Net.ProtocolType.Tcp)
        {
            result = NetworkPortProtocol.Tcp;
        }
        else if (protocolType == Net.ProtocolType.Udp)
        {
            result = NetworkPortProtocol.Udp;
        }
        else
        {
            throw new AssertException($"There is no protocol that uses the protocol type '{protocolType}'.");
        }
        return result;
    }

    public static NetworkPortRequirement CreateNetworkPortRequirement(IServerPortRequirement serverPortRequirement)
    {
        // The interface-typed overload copies the port range (Number through EndOfRange) and the
        // protocol as given, and leaves the interface list empty.
        return new NetworkPortRequirement
        {
            Port = new NetworkPortNumberRequirement
            {
                Number = serverPortRequirement.Number,
                EndOfRange = serverPortRequirement.EndOfRange
            },
            Protocol = serverPortRequirement.NetworkProtocol,
            Interface = new List<Types.NetworkInterface>()
        };
    }

    public static NetworkPortRequirement CreateNetworkPortRequirement(ServerPortRequirement serverPortRequirement)
    {
        // The concrete overload sets only the port number, not an end of range. It maps each
        // interface through CreateNetworkInterface, so any interface other than eth0 throws. The
        // protocol is converted from the socket protocol type.
        return new NetworkPortRequirement
        {
            Interface = serverPortRequirement.Interfaces.Select(CreateNetworkInterface).ToArray(),
            Port = new NetworkPortNumberRequirement
            {
                Number = serverPortRequirement.PortNumber
            },
            Protocol = CreateNetworkPortProtocol(serverPortRequirement.ProtocolType)
        };
    }

    public static IList<NetworkPortRequirement> CreateNetworkPortRequirement(
        ISystemRequirements info,
        IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection)
    {
        // TCP entries come first, then UDP. Both are cast to IServerPortRequirement, so the
        // interface-typed overload builds them with empty interface lists.
        IEnumerable<NetworkPortRequirement> systemRequirements = info
                .TcpServerPortRequirements.Cast<IServerPortRequirement>()
                .Concat(info
                .UdpServerPortRequirements.Cast<IServerPortRequirement>())
                .Select(CreateNetworkPortRequirement);

        IEnumerable<NetworkPortRequirement> runtimeRequirements = runtimeRequirementsCollection
              .SelectMany(x => x.ServerPorts
              .Select(CreateNetworkPortRequirement));

        var unionList = new List<NetworkPortRequirement>();
        // Union keeps first-occurrence order and drops duplicates using NetworkPortRequirement's
        // default equality. If that type does not override Equals, only the same reference counts
        // as a duplicate, so two equal-looking ports from the two sources would both remain.
        foreach (var port in systemRequirements.Union(runtimeRequirements))
        {
            unionList.Add(port);
        }

        return unionList;
    }

    public static Dictionary<int, Types.SerialPortType>
        CreateSerialPortTypeCollection(
            ISystemRequirements info,
            IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection)
    {

        // System serial port types are copied first, keyed by port number; a null SerialPortTypes
        // starts from an empty dictionary.
        var result = info.SerialPortTypes?.ToDictionary(x => x.Key, x => CreateSerialPortType(x.Value)) ??
            new Dictionary<int, Types.SerialPortType>();

        foreach (var serialPortRequirement in
            runtimeRequirementsCollection.SelectMany(x => x.SerialPorts.ToArray()))
        {
            // A runtime port is added only when its number is still free, so system entries win.
            // For example, system {1: RS232} plus runtime ports 1 Rs422 and 2 Rs232 gives {1:
            // Rs232, 2: Rs232}. A runtime port type is converted only when it is added, so an
            // unmappable type on an already present port does not throw.
            if (!result.ContainsKey(serialPortRequirement.PortNumber))
            {
                result.Add(serialPortRequirement.PortNumber, CreateSerialPortType(serialPortRequirement.SerialPortType));
            }
        }
        
        return result;
    }

    public static List<Metadata.ReverseProxySetting> CreateReverseProxySettingsCollection(
        IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection)
    {
        var list = new List<Metadata.ReverseProxySetting>();
        // Each runtime reverse proxy setting becomes one metadata setting with Address, Path and
        // ProxyAuthentication copied, in collection order, with no duplicate removal.
        foreach (var reverseProxySetting in runtimeRequirementsCollection.SelectMany(x => x.ReverseProxySettings)
            .Select(x => new Metadata.ReverseProxySetting
            {
                Address = x.Address,
                Path = x.Path,
                ProxyAuthentication = x.ProxyAuthentication
            }))
        {
            list.Add(reverseProxySetting);
        }

        return list;
    }

    public static Types.SerialPortType CreateSerialPortType(Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType serialPortType)
    {
        // Maps five framework serial port types onto the manifest types of matching meaning; only
        // the spelling of the RS values changes, for example RS232 becomes Rs232.
        switch (serialPortType)
        {
            case Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType.RS232:
                return Types.SerialPortType.Rs232;

            case Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType.RS422:
                return Types.SerialPortType.Rs422;

            case Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType.SmartCard:
                return Types.SerialPortType.SmartCard;

            case Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType.Rs232Left:
                return Types.SerialPortType.Rs232Left;

            case Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType.Rs232Right:
                return Types.SerialPortType.Rs232Right;

            // Any other value, including a number cast to the enum with no named member, throws
            // ArgumentException naming the parameter.
            default:
                throw new ArgumentException($"There is no SerialPortType with value = {serialPortType}", nameof(serialPortType));
        }
    }

    /// <summary>
    /// The same mapping for the port type a runtime requirement names (a driver's port mode);
    /// a mode the manifest has no type for throws ArgumentException.
    /// </summary>
    public static Types.SerialPortType CreateSerialPortType(Core.Api.RuntimeRequirement.SerialPortType serialPortType)
    {
        switch (serialPortType)
        {
            case Core.Api.RuntimeRequirement.SerialPortType.Rs232:
                return Types.SerialPortType.Rs232;

            case Core.Api.RuntimeRequirement.SerialPortType.Rs422:
                return Types.SerialPortType.Rs422;

            default:
                throw new ArgumentException($"There is no SerialPortType with value = {serialPortType}", nameof(serialPortType));
        }
    }

    public static Types.NetworkInterface CreateNetworkInterface(Core.Api.RuntimeRequirement.NetworkInterface networkInterface)
    {
        // Only eth0 is mapped. Every other interface throws AssertException, which escapes through
        // the concrete port overload and the merging CreateNetworkPortRequirement.
        if (networkInterface == Core.Api.RuntimeRequirement.NetworkInterface.eth0)
        {
            return Types.NetworkInterface.eth0;
        }

        throw new AssertException($"NetworkInterface = {networkInterface} is not supported yet in SoftwareRequirements.");
    }
}
