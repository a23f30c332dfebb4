/*
 * Rewrites an element's required security groups when a referenced group changes. CanRebind
 * accepts only a CrossReferenceItem whose target name starts with the security group marker and
 * whose reference type is empty. Rebind parses the item's stored group list into
 * CrossReferenceSecurityGroups and edits it. It then joins the list back into a string and asks
 * the security service to turn that string into the value written to the element through
 * SecurityProperties.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Common.CrossReference;
    using Core.Api.CrossReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;

    internal class SecurityGroupCrossReferenceRebinder : ICrossReferenceRebinder
    {
        /// <summary>
        /// Lazy, so the security service is resolved only on the first Rebind call that gets past
        /// its checks.
        /// </summary>
        private readonly ILazy<ISecurityServiceCF> securityServiceLazy;

        public SecurityGroupCrossReferenceRebinder()
            : this(ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>())
        {
        }

        public SecurityGroupCrossReferenceRebinder(ILazy<ISecurityServiceCF> securityServiceLazy)
        {
            this.securityServiceLazy = securityServiceLazy;
        }

        public bool CanRebind(ICrossReferenceItem item, string referenceType)
        {
            if (item is not CrossReferenceItem)
            {
                return false;
            }

            return item.TargetFullName.StartsWith(TargetTypeReferences.SecurityGroupProperty) && referenceType == string.Empty;
        }

        public bool Rebind(object target, ICrossReferenceItem item, string referenceType, string newName)
        {
            if (target is not FrameworkElement element)
            {
                return false;
            }

            // An empty source list leaves the element unchanged and reports failure.
            if (string.IsNullOrEmpty(item.SourceFullName))
            {
                return false;
            }

            var renamedSecurityGroups = new CrossReferenceSecurityGroups(item.SourceFullName);

            // An empty reference type removes every entry equal to newName; otherwise entries
            // equal to newName are replaced by referenceType.
            if (string.IsNullOrEmpty(referenceType))
            {
                renamedSecurityGroups.RemoveGroup(newName);
            }
            else
            {
                renamedSecurityGroups.RenameGroup(newName, referenceType);
            }

            var securityGroups = this.securityServiceLazy.Value.GetSecurityGroups(renamedSecurityGroups.GetGroupList());
            SecurityProperties.SetSecurityGroupsRequired(element, securityGroups);

            return true;
        }
    }

    /// <summary>
    /// Contains internal security group names
    /// </summary>
    internal class CrossReferenceSecurityGroups
    {
        private static readonly char[] Separators = { SecurityGroupListTypeConverter.SecurityGroupSeparator };

        private readonly List<string> securityGroups;

        internal CrossReferenceSecurityGroups(string groupList)
        {
            // Empty entries between separators are dropped and each name is trimmed; an entry of
            // only spaces survives the split and becomes an empty string.
            var names = groupList.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            this.securityGroups = names.Select(g => g.Trim()).ToList();
        }

        internal CrossReferenceSecurityGroups RenameGroup(string oldName, string newName)
        {
            // Every matching entry is replaced in place, so duplicates are all renamed and the
            // list keeps its order.
            for (int name = 0; name < this.securityGroups.Count; name++)
            {
                if (this.securityGroups[name] == oldName)
                {
                    this.securityGroups[name] = newName;
                }
            }

            // Returns the same instance so calls can be chained; the list itself is changed.
            return this;
        }

        internal CrossReferenceSecurityGroups RemoveGroup(string oldName)
        {
            // Removes duplicates as well, because every equal entry is dropped.
            this.securityGroups.RemoveAll(group => group == oldName);
            return this;
        }

        internal string GetGroupList()
        {
            return string.Join(Settings.SecurityGroupSeparator, this.securityGroups);
        }
    }
}
