/*
 * A subnet-mask requirement tied to one network interface; its display text includes the mask
 * value and interface number, or a no-input text while nothing is entered.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class SubnetMaskSystemRequirement : NetworkSystemRequirement
    {
        public SubnetMaskSystemRequirement(int networkInterfaceId)
              : base(SystemSetting.SubnetMask, networkInterfaceId)
        {
        }

        public override string RequirementText
        {
            get
            {
                // A null or empty mask shows the shared no-input text instead of a formatted
                // sentence.
                if (string.IsNullOrEmpty(Value))
                {
                    return Resources.Texts.TextsIde.NoRequirementInput;
                }
                return string.Format(
                    Resources.Texts.TextsIde.SystemRequirement_SubnetMask_Text,
                    Value,
                    InterfaceNumber);
            }
        }
    }
}
