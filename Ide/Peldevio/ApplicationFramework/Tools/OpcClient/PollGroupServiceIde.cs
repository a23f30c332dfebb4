/*
 * Builds a poll-group filter provider on first read and caches it. Its single filter keeps a poll
 * group only when the protectable-item service reports it visible, with the group cast to
 * IProtectableItem.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Core.Api.DI;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class PollGroupServiceIde : IPollGroupServiceIde
    {
        private IFilterProvider<IPollGroup> pollGroupFilter;
        public IFilterProvider<IPollGroup> PollGroupFilter
        {
            get
            {
                // The first read stores the new provider in the field, so every later read returns
                // that same instance.
                if (this.pollGroupFilter is null)
                    return this.pollGroupFilter = new ItemFilterProvider<IPollGroup>(new List<IFuncFilter<IPollGroup>>()
                    {
                        new ItemFilter<IPollGroup>(pg => ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsVisible((IProtectableItem)pg), true),
                    });
                else
                    return this.pollGroupFilter;                          
            }
        }
    }
}
