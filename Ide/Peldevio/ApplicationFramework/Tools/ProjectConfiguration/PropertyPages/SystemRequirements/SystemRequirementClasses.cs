/*
 * Subclasses of SystemRequirement for integer settings and for settings tied to one network
 * interface. Every subclass keeps its data in the base string Value. IntegerSystemRequirement
 * converts Value on each access, and NetworkSystemRequirement adds an interface number that is
 * used in IsIdenticalSetting and in the display text. IPAddressSystemRequirement and
 * PrimaryDnsServerSystemRequirement fix the Setting in their constructors and change only the
 * format used for RequirementText.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 整数型システム要件を定義するクラスです。
    /// </summary>
    internal class IntegerSystemRequirement
        : SystemRequirement
    {
        /// <summary>
        /// 与えられた <see cref="SystemSetting"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="setting">設定を指定します。</param>
        public IntegerSystemRequirement(SystemSetting setting)
            : base(setting)
        {
        }

        /// <summary>
        /// 整数型の値を取得または設定します。
        /// </summary>
        public int IntegerValue
        {
            // Nothing is cached: each read parses Value, so null throws ArgumentNullException,
            // text that is not a number throws FormatException, and out-of-range numbers throw
            // OverflowException.
            get
            {
                return int.Parse(this.Value);
            }

            set
            {
                // Uses the current culture's ToString; for example, 300 is stored as "300", which
                // the getter parses back.
                this.Value = value.ToString();
            }
        }
    }

    /// <summary>
    /// ネットワーク インターフェイス関連のシステム要件を定義するクラスです。
    /// </summary>
    internal class NetworkSystemRequirement
        : SystemRequirement
    {
        /// <summary>
        /// Fixed at construction; it serves as the dictionary key in the generator and as the
        /// letter in the display text.
        /// </summary>
        private readonly int interfaceNumber;

        /// <summary>
        /// 与えられた <see cref="SystemSetting"/> および <see cref="interfaceNumber"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="setting">設定を指定します。</param>
        /// <param name="interfaceNumber">ネットワークインターフェイス番号を指定します。</param>
        public NetworkSystemRequirement(SystemSetting setting, int interfaceNumber)
            : base(setting)
        {
            this.interfaceNumber = interfaceNumber;
        }

        /// <summary>
        /// ネットワークインターフェイス番号を取得します。
        /// </summary>
        public int InterfaceNumber => this.interfaceNumber;

        /// <summary>
        /// インスタンスを他のインスタンスと比較します。
        /// </summary>
        /// <param name="systemRequirement">比較対象のインスタンスを指定します。</param>
        /// <returns>
        /// 両方のインスタンス間に何らかの相違がない場合は True。 相違がある場合は False。
        /// </returns>
        public override bool IsIdenticalSetting(SystemRequirement systemRequirement)
        {
            // The is pattern also accepts subclasses, so an IPAddressSystemRequirement and a plain
            // NetworkSystemRequirement with the same Setting and interface number compare as
            // identical.
            if (!(systemRequirement is NetworkSystemRequirement rhs))
            {
                return false;
            }

            if (rhs.Setting != this.Setting)
            {
                return false;
            }

            // Value is not compared, so two entries for the same setting on the same interface
            // count as identical even when their values differ.
            return rhs.InterfaceNumber == this.InterfaceNumber;
        }

        /// <summary>
        /// 要件テキストを取得します。読み取り専用プロパティです。
        /// </summary>
        public override string RequirementText
        {
            get
            {
                // A null or empty value shows the no-input text instead of a formatted line.
                if (string.IsNullOrEmpty(this.Value))
                {
                    return TextsIde.NoRequirementInput;
                }

                // Here the interface label is the first format argument and the value the second;
                // the subclasses below pass them in the opposite order.
                return string.Format(TextsIde.SystemRequirement_NetworkInterfaceText, this.networkInterfaceTextWithNumber, this.Value);
            }
        }

        /// <summary>
        /// ネットワークインターフェイステキスト番号を取得します。
        /// </summary>
        protected string networkInterfaceTextWithNumber => TextsIde.NetworkInterfaceText + ' ' + this.InterfaceText();

        private string InterfaceText()
        {
            // Maps the zero-based number to a letter by adding it to 'A': 0 gives A, 1 gives B and
            // 2 gives C.
            return Convert.ToChar((int)'A' + this.InterfaceNumber).ToString();
        }
    }

    /// <summary>
    /// IPアドレス関連のシステム要件を定義するクラスです。
    /// </summary>
    internal class IPAddressSystemRequirement
        : NetworkSystemRequirement
    {
        /// <summary>
        /// 与えられた <see cref="IPAddressSystemRequirement"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="interfaceNumber">ネットワークインターフェイス番号を指定します。</param>
        public IPAddressSystemRequirement(int interfaceNumber)
            : base(SystemSetting.IpAddress, interfaceNumber)
        {
        }

        /// <summary>
        /// 要件テキストを取得します。読み取り専用プロパティです。
        /// </summary>
        public override string RequirementText
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return TextsIde.NoRequirementInput;
                }

                return string.Format(TextsIde.SystemRequirement_IPAddress_Text, this.Value, this.networkInterfaceTextWithNumber);
            }
        }
    }

    /// <summary>
    /// プライマリドメイン ネーム サーバーのシステム要件を定義するクラスです。
    /// </summary>
    internal class PrimaryDnsServerSystemRequirement
        : NetworkSystemRequirement
    {
        /// <summary>
        /// 与えられた <see cref="PrimaryDnsServerSystemRequirement"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="interfaceNumber">ネットワークインターフェイス番号を指定します。</param>
        public PrimaryDnsServerSystemRequirement(int interfaceNumber)
            : base(SystemSetting.PrimaryDnsServer, interfaceNumber)
        {
        }

        /// <summary>
        /// 要件テキストを取得します。読み取り専用プロパティです。
        /// </summary>
        public override string RequirementText
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return TextsIde.NoRequirementInput;
                }

                return string.Format(TextsIde.SystemRequirement_PrimaryDnsServer_Text, this.Value, this.networkInterfaceTextWithNumber);
            }
        }
    }
}
