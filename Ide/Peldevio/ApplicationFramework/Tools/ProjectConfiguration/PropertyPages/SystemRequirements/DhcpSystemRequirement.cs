/*
 * Represents whether DHCP should be on for one network interface, reusing the yes/no behaviour of
 * BoolSystemRequirement and adding a zero-based interface number. That number both tells
 * requirements apart and appears in the display text.
 */
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class DhcpSystemRequirement : BoolSystemRequirement
    {
        public DhcpSystemRequirement(int nicNumber)
            : base(SystemSetting.Dhcp)
        {
            // The number is kept for the identity check and for building the interface label.
            NicNumber = nicNumber;
        }

        #region NicNumber

        public int NicNumber { get; }

        #endregion NicNumber

        #region IsIdenticalSetting

        public override bool IsIdenticalSetting(SystemRequirement other)
        {
            // Two DHCP requirements count as the same setting only when they target the same
            // interface; the on/off value is not compared, so interface 0 set to yes matches
            // interface 0 set to no.
            return (other is DhcpSystemRequirement dhcpSystemRequirement) && (dhcpSystemRequirement.NicNumber == NicNumber);
        }

        #endregion IsIdenticalSetting

        #region RequirementText

        public override string RequirementText
        {
            get
            {
                var format = Texts.TextsIde.SystemRequirement_DhcpText;
                var networkInterfaceName = NetworkInterfaceName ?? "";
                return string.Format(format,
                    networkInterfaceName,
                    DhcpText_BeNotBe);
            }
        }

        /// <summary>
        /// Chooses the wording that fills placeholder {1}, depending on whether DHCP is required on
        /// or off.
        /// </summary>
        private string DhcpText_BeNotBe
        {
            get { return BoolValue ? Texts.TextsIde.SystemRequirement_Dhcp_Be_Text : Texts.TextsIde.SystemRequirement_Dhcp_NotBe_Text; }
        }

        private string NetworkInterfaceNumber
        {
            // The stored number is zero-based and one is added for display, so NicNumber 0 shows
            // as 1.
            get { return ((NicNumber + 1).ToString()); }
        }

        private string NetworkInterfaceName
        {
            // For NicNumber 1 this gives the interface text, a space and "2".
            get { return Texts.TextsIde.NetworkInterfaceText + " " + NetworkInterfaceNumber; }
        }

        #endregion RequirementText
    }
}
