/*
 * Declares a toggle for resolving lazily registered services, an event for disallowed resolutions,
 * and a listing of registered service types.
 */
using System.Collections.Generic;
using System;

namespace Core.Api.Service.Setup
{
    public interface IServiceContainerSetup
    {
        event EventHandler<ServiceEventArgs> UnallowedLazyServiceResolving;

        bool AllowResolvingLazyRegisteredServices { get; set; }

        System.Collections.Generic.IEnumerable<System.Type> GetRegisteredServiceTypes();
    }
}
