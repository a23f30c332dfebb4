using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Supplies per-type filters that keep only groups and users the protectable item service
    /// reports as visible.
    /// </summary>
    public class SecurityFilteringServiceIde : ISecurityFilteringServiceIde
    {
        private IFilterProvider<ISecurityGroup> m_SecurityGroupFilter;
        private IFilterProvider<ISecurityUser> m_SecurityUserFilter;

        public IFilterProvider<ISecurityGroup> SecurityGroupFilter
        {
            get
            {
                IFilterProvider<ISecurityGroup> obj = m_SecurityGroupFilter;
                if (obj == null)
                {
                    List<IFuncFilter<ISecurityGroup>> list = new List<IFuncFilter<ISecurityGroup>>();
                    List<IFuncFilter<ISecurityGroup>> obj2 = list;
                    // The service is resolved on every evaluation, not when the filter is built,
                    // so building the filter never requires the service to exist yet.
                    obj2.Add((IFuncFilter<ISecurityGroup>)new ItemFilter<ISecurityGroup>((ISecurityGroup group) => ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsVisible((IProtectableItem)group), true));
                    // Built once on first read and cached; without locking, two threads reading at
                    // once may each build one and the last write wins.
                    obj = m_SecurityGroupFilter = new ItemFilterProvider<ISecurityGroup>(list);
                }
                return obj;
            }
        }

        public IFilterProvider<ISecurityUser> SecurityUserFilter
        {
            get
            {
                IFilterProvider<ISecurityUser> obj = m_SecurityUserFilter;
                if (obj == null)
                {
                    List<IFuncFilter<ISecurityUser>> list = new List<IFuncFilter<ISecurityUser>>();
                    List<IFuncFilter<ISecurityUser>> obj2 = list;
                    // The cast assumes every user is also an IProtectableItem; otherwise this
                    // throws when the filter runs.
                    obj2.Add((IFuncFilter<ISecurityUser>)new ItemFilter<ISecurityUser>((ISecurityUser user) => ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsVisible((IProtectableItem)user), true));
                    obj = m_SecurityUserFilter = new ItemFilterProvider<ISecurityUser>(list);
                }
                return obj;
            }
        }
    }
}
