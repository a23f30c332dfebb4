using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The OPC UA namespaces of a controller; names are unique.
    /// </summary>
    public interface IOpcUaNamespaceInfos : IList<IOpcUaNamespaceInfo>
    {
        void Sort();
    }
}
