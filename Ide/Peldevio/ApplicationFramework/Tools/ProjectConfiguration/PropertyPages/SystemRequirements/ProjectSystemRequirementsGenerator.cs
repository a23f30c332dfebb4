/*
 * Turns the SystemRequirement entries edited on the property page into one SystemRequirements
 * object. Create starts from an empty SystemRequirements and hands each entry to Generate.
 * Generate switches on the entry's Setting, casts the entry to the subclass that setting uses, and
 * writes its value to one of three places: a scalar property, the NetworkInterfaceRequirements
 * entry for one interface, or a TCP or UDP server port list. All network entries for an interface
 * number share one NetworkInterfaceRequirements object, which AddInitializedForKey creates on
 * first use.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// システム要件のプロジェクトを生成するクラスです。
    /// </summary>
    internal static class ProjectSystemRequirementsGenerator
    {
        /// <summary>
        /// システム要件のプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirementCollection">システム要件のコレクションを指定します。</param>
        /// <returns>生成した <see cref="SystemRequirements"/> のインスタンスを返します。</returns>
        public static SystemRequirements Create(IReadOnlyCollection<SystemRequirement> systemRequirementCollection)
        {
            // A new instance is built on each call; with an empty collection the caller gets it
            // back holding only whatever its constructor sets.
            var generatedSystemRequirements = new SystemRequirements();

            // Order matters: scalar settings are assigned, so a later entry for the same setting
            // overwrites an earlier one, while each server port entry appends another list item.
            foreach (var systemRequirement in systemRequirementCollection)
            {
                Generate(generatedSystemRequirements, systemRequirement);
            }

            return generatedSystemRequirements;
        }

        /// <summary>
        /// システム要件のプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件プロジェクトを指定します。</param>
        /// <param name="requirement">システム要件を指定します。</param>
        private static void Generate(SystemRequirements systemRequirements, SystemRequirement requirement)
        {
            // The Setting must match the entry's runtime subclass, or the casts below throw
            // InvalidCastException; for example, an entry with Setting SntpTimeSynchronization
            // that is not a BoolSystemRequirement fails here. Settings with no case fall through
            // the switch and are dropped without error.
            switch (requirement.Setting)
            {
                case SystemSetting.SntpTimeSynchronization:
                    systemRequirements.SntpTimeSynchronization = ((BoolSystemRequirement)requirement).BoolValue;
                    break;
                case SystemSetting.SntpTimeServer:
                    systemRequirements.SntpTimeServer = requirement.Value;
                    break;
                case SystemSetting.SntpTimeUpdateInterval:
                    // IntegerValue parses the stored string on every read, so a non-numeric value
                    // throws FormatException at this point.
                    systemRequirements.SntpTimeUpdateInterval = ((IntegerSystemRequirement)requirement).IntegerValue;
                    break;
                case SystemSetting.PowerSavingActive:
                    // PowerSavingActive feeds the PowerSavingDisplay property, not a property of
                    // the same name.
                    systemRequirements.PowerSavingDisplay = ((BoolSystemRequirement)requirement).BoolValue;
                    break;
                case SystemSetting.DisplayTimeout:
                    // Parsed straight from the string rather than through a typed subclass; a null
                    // Value throws ArgumentNullException and a non-integer one throws
                    // FormatException.
                    systemRequirements.PowerSavingDisplayTimeout = int.Parse(requirement.Value);
                    break;
                case SystemSetting.SerialPort:
                    var serialPortSystemRequirement = (SerialPortSystemRequirement)requirement;
                    // Written by indexer under the entry's port number, so a second entry for the
                    // same port replaces the type set by the first.
                    systemRequirements.SerialPortTypes[serialPortSystemRequirement.SerialPortNumber] = serialPortSystemRequirement.SerialPortTypeValue;
                    break;
                case SystemSetting.Dhcp:
                {
                    // The cast makes overload resolution pick the DhcpSystemRequirement overload
                    // below instead of this method, so this call does not recurse.
                    Generate(systemRequirements, (DhcpSystemRequirement)requirement);
                    break;
                }

                case SystemSetting.IpAddress:
                {
                    Generate(systemRequirements, (IPAddressSystemRequirement)requirement);
                    break;
                }

                case SystemSetting.SubnetMask:
                {
                    // The subnet mask, gateway and DNS cases accept any NetworkSystemRequirement,
                    // so subclasses such as PrimaryDnsServerSystemRequirement also pass the cast.
                    GenerateSubnetMask(systemRequirements, (NetworkSystemRequirement)requirement);
                    break;
                }

                case SystemSetting.DefaultGateway:
                {
                    GenerateDefaultGateway(systemRequirements, (NetworkSystemRequirement)requirement);
                    break;
                }

                case SystemSetting.PrimaryDnsServer:
                {
                    GeneratePrimaryDnsServer(systemRequirements, (NetworkSystemRequirement)requirement);
                    break;
                }

                case SystemSetting.SecondaryDnsServer:
                {
                    GenerateSecondaryDnsServer(systemRequirements, (NetworkSystemRequirement)requirement);
                    break;
                }
                case SystemSetting.TcpServerPort:
                    // T is inferred from the list's element type, so one generic method builds
                    // both the TCP and the UDP entries.
                    Generate(systemRequirements.TcpServerPortRequirements, requirement);
                    break;
                case SystemSetting.UdpServerPort:
                    Generate(systemRequirements.UdpServerPortRequirements, requirement);
                    break;
            }
        }

        /// <summary>
        /// システム要件のプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">DHCPシステム要件を指定します。</param>
        private static void Generate(SystemRequirements systemRequirements, DhcpSystemRequirement systemRequirement)
        {
            // Ensures the entry for this interface exists before the indexer below reads it, so
            // the first requirement seen for a new interface does not hit a missing key.
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.NicNumber,
                () => new NetworkInterfaceRequirements());
            systemRequirements.NetworkInterfaceRequirements[systemRequirement.NicNumber].Dhcp =
                systemRequirement.BoolValue;
        }

        /// <summary>
        /// システム要件のプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">IPアドレスのシステム要件を指定します。</param>
        private static void Generate(SystemRequirements systemRequirements, IPAddressSystemRequirement systemRequirement)
        {
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.InterfaceNumber,
                () => new NetworkInterfaceRequirements());
            // This entry is keyed by InterfaceNumber in the same map the Dhcp entries key by
            // NicNumber. Both numbers must follow the same numbering to land on one interface
            // object.
            systemRequirements.NetworkInterfaceRequirements[systemRequirement.InterfaceNumber].IPAddress = systemRequirement.Value;
        }

        /// <summary>
        /// サブネットマスクのプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">ネットワークのシステム要件を指定します。</param>
        private static void GenerateSubnetMask(SystemRequirements systemRequirements, NetworkSystemRequirement systemRequirement)
        {
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.InterfaceNumber,
                () => new NetworkInterfaceRequirements());
            systemRequirements.NetworkInterfaceRequirements[systemRequirement.InterfaceNumber].SubnetMask =
                systemRequirement.Value;
        }

        /// <summary>
        /// デフォルトゲートウェイのプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">ネットワークのシステム要件を指定します。</param>
        private static void GenerateDefaultGateway(SystemRequirements systemRequirements, NetworkSystemRequirement systemRequirement)
        {
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.InterfaceNumber,
                () => new NetworkInterfaceRequirements());
            systemRequirements.NetworkInterfaceRequirements[systemRequirement.InterfaceNumber].DefaultGateway =
                systemRequirement.Value;
        }

        /// <summary>
        /// プライマリDNSサーバーのプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">ネットワークのシステム要件を指定します。</param>
        private static void GeneratePrimaryDnsServer(SystemRequirements systemRequirements, NetworkSystemRequirement systemRequirement)
        {
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.InterfaceNumber,
                () => new NetworkInterfaceRequirements());
            systemRequirements.NetworkInterfaceRequirements[systemRequirement.InterfaceNumber].PrimaryDnsServer =
                systemRequirement.Value;
        }

        /// <summary>
        /// セカンダリDNSサーバーのプロジェクト生成をします。
        /// </summary>
        /// <param name="systemRequirements">システム要件のプロジェクトを指定します。</param>
        /// <param name="systemRequirement">ネットワークのシステム要件を指定します。</param>
        private static void GenerateSecondaryDnsServer(SystemRequirements systemRequirements, NetworkSystemRequirement systemRequirement)
        {
            systemRequirements.NetworkInterfaceRequirements.AddInitializedForKey(
                systemRequirement.InterfaceNumber,
                () => new NetworkInterfaceRequirements());
            systemRequirements.NetworkInterfaceRequirements[
                    systemRequirement.InterfaceNumber].SecondaryDnsServer =
                systemRequirement.Value;
        }

        /// <summary>
        /// 与えられた <see cref="IDictionary{TKey, TValue}" />キーが既存の場合、設定値のみ更新をします。
        /// 与えられた <see cref="IDictionary{TKey, TValue}" />キーが存在しない場合、新規作成後更新をします。
        /// </summary>
        /// <typeparam name="TKey"> IDictionary{TKey, Tvalue} のキーの型です。 </typeparam>
        /// <typeparam name="TValue"> IDictionary{TKey, Tvalue} の要素の型です。 </typeparam>
        /// <param name="dictionary"> IDictionary{TKey, Tvalue} のインスタンスを指定します。 </param>
        /// <param name="keyForDictionary"> IDictionary{TKey, Tvalue} のキーを指定します。 </param>
        /// <param name="generateNewValue"> 与えられた IDictionary{TKey, Tvalue} に追加する値を指定します。 </param>
        private static void AddInitializedForKey<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey keyForDictionary,
            System.Func<TValue> generateNewValue)
        {
            // The factory runs only for a missing key and an existing entry is kept, so fields set
            // by earlier requirements survive. Example: a SubnetMask entry and then a
            // DefaultGateway entry for interface 0 create one object on the first call and reuse
            // it on the second.
            if (!dictionary.ContainsKey(keyForDictionary))
            {
                dictionary[keyForDictionary] = generateNewValue();
            }
        }

        /// <summary>
        /// プロジェクト システム要件のサーバーポート要件を生成します。
        /// </summary>
        /// <typeparam name="T"> 生成するサーバーポート要件のタイプを指定します。 </typeparam>
        /// <param name="requirements"> 生成した要件を追加するリストを指定します。 </param>
        /// <param name="requirement"> 生成したい <see cref="SystemRequirement"/> のインスタンスを指定します。 </param>
        private static void Generate<T>(IList<T> requirements, SystemRequirement requirement)
            where T : IServerPortRequirement, new()
        {
            // The TCP pattern is used for UDP ports as well, so both lists accept the same port
            // syntax.
            var regex = TcpServerPortUtility.PortsRegex;
            var match = regex.Match(requirement.Value);
            // A Value that does not match adds nothing and raises no error, so that port silently
            // drops out of the result.
            if (match.Success)
            {
                // int.Parse throws OverflowException if the captured digits exceed the int range.
                int number = int.Parse(match.Groups["Number"].Value);
                Group endOfRangeGroup = match.Groups["EndOfRange"];

                // EndOfRange stays null when the optional group took no part in the match, which
                // gives a single port. For example, a Number of 8080 with no end group yields
                // Number = 8080 and EndOfRange = null, while an end group of 8090 yields the range
                // 8080 to 8090.
                var endOfRange = endOfRangeGroup.Success ? int.Parse(endOfRangeGroup.Value) : new int?();
                requirements.Add(
                    new T()
                    {
                        Number = number,
                        EndOfRange = endOfRange,
                    });
            }
        }
    }
}
