using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc
{
    /// <summary>
    /// Lookup from a controller address to the path of the structured tag instance bound to it.
    /// </summary>
    public interface IAddressToTagInstancePathMapping
    {
        void AddMapping(IxAddressDescriptor nodeId, string path);

        bool HasMapping(IxAddressDescriptor nodeId);

        string GetTagInstancePath(IxAddressDescriptor nodeId);

        IEnumerable<string> GetTagInstancePaths(Func<IxAddressDescriptor, bool> predicate);
    }
}
