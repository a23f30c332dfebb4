/*
 * Updates a function key's list of required security groups when a security group it refers to is
 * renamed or deleted. CanRebind accepts only CrossReferenceItem entries whose target name starts
 * with the function key's security-properties element name, and only when the changed property is
 * Name. Rebind then loads the stored group list, edits it and writes it back.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using Core.Api.CrossReference;
    using Peldevio.ApplicationFramework.Common.CrossReference;
    using Peldevio.ApplicationFramework.Controls.FunctionKey;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Cross reference rebinder for <see cref="SecurityGroups" />.
    /// </summary>
    internal class FunctionKeySecurityGroupCrossReferenceRebinder : ICrossReferenceRebinder
    {
        /// <inheritdoc />
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string changedPropertyName)
        {
            return crossReferenceItem is CrossReferenceItem && crossReferenceItem.TargetFullName.StartsWith(FunctionKey.SecurityPropertiesElementName) && changedPropertyName == nameof(FunctionKey.Name);
        }

        /// <inheritdoc />
        public bool Rebind(object target, ICrossReferenceItem crossReferenceItem, string changedPropertyValue, string oldSourceName)
        {
            // A target that is not a function key yields false, meaning nothing was rebound.
            var functionKey = target as IFunctionKey;

            if (functionKey == null)
            {
                return false;
            }

            var securityGroups = new CrossReferenceSecurityGroups(functionKey.SecurityProperties.SecurityGroupsRequired);
            // A null or empty new name is treated as deleting the group, so it is removed rather
            // than renamed.
            if (string.IsNullOrEmpty(changedPropertyValue))
            {
                securityGroups.RemoveGroup(oldSourceName);
            }
            else
            {
                securityGroups.RenameGroup(oldSourceName, changedPropertyValue);
            }

            // Storing the rebuilt list is what applies the edit to the function key.
            functionKey.SecurityProperties.SecurityGroupsRequired = securityGroups.GetGroupList();
            return true;
        }
    }
}
