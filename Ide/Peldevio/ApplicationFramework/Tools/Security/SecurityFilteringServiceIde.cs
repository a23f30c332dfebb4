/*
 * Supplies two filter providers, one for security groups and one for security users, each holding
 * a single filter that keeps an item only when the protectable-item service reports it visible.
 * Each provider is built on the first read of its property and cached in a field, so later reads
 * return the same instance.
 */
using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class SecurityFilteringServiceIde : ISecurityFilteringServiceIde
    {
        /// <summary>
        /// Null until the matching property is first read, then holds the cached provider.
        /// </summary>
        private IFilterProvider<ISecurityGroup> m_SecurityGroupFilter;
        private IFilterProvider<ISecurityUser> m_SecurityUserFilter;

        public IFilterProvider<ISecurityGroup> SecurityGroupFilter
        {
            get
            {
                IFilterProvider<ISecurityGroup> groupFilter = m_SecurityGroupFilter;
                if (groupFilter == null)
                {
                    List<IFuncFilter<ISecurityGroup>> list = new List<IFuncFilter<ISecurityGroup>>();
                    // The service is fetched inside the lambda, so it is looked up each time the
                    // filter runs rather than when the provider is built.
                    list.Add((IFuncFilter<ISecurityGroup>)new ItemFilter<ISecurityGroup>((ISecurityGroup group) => ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsVisible((IProtectableItem)group), true));
                    groupFilter = m_SecurityGroupFilter = new ItemFilterProvider<ISecurityGroup>(list);
                }
                return groupFilter;
            }
        }

        public IFilterProvider<ISecurityUser> SecurityUserFilter
        {
            get
            {
                IFilterProvider<ISecurityUser> userFilter = m_SecurityUserFilter;
                if (userFilter == null)
                {
                    List<IFuncFilter<ISecurityUser>> list = new List<IFuncFilter<ISecurityUser>>();
                    // Mirrors the group filter, with users cast to IProtectableItem the same way.
                    list.Add((IFuncFilter<ISecurityUser>)new ItemFilter<ISecurityUser>((ISecurityUser user) => ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsVisible((IProtectableItem)user), true));
                    userFilter = m_SecurityUserFilter = new ItemFilterProvider<ISecurityUser>(list);
                }
                return userFilter;
            }
        }
    }
}
