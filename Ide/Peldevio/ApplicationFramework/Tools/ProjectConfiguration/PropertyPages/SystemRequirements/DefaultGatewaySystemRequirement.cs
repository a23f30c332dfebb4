/*
 * Describes the default-gateway setting of one network interface, passing the setting kind and
 * interface number to NetworkSystemRequirement and turning the entered address into display text.
 */
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class DefaultGatewaySystemRequirement : NetworkSystemRequirement
    {
        #region DefaultGatewaySystemRequirement

        public DefaultGatewaySystemRequirement(int nicNum) : base(SystemSetting.DefaultGateway, nicNum)
        {
        }

        #endregion DefaultGatewaySystemRequirement

        #region RequirementText

        public override string RequirementText
        {
            get
            {
                // An unset or empty address shows the generic no-input text instead of a sentence
                // with a blank address.
                if (string.IsNullOrEmpty(Value))
                {
                    return Texts.TextsIde.NoRequirementInput;
                }

                // Value fills placeholder {0} and the inherited interface label fills {1}.
                return string.Format(Texts.TextsIde.SystemRequirement_DefaultGatewayRequirementText, Value, networkInterfaceTextWithNumber);
            }
        }

        #endregion RequirementText
    }
}
