/*
 * An address descriptor whose identifier has the type T.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// T is covariant, so an IOpcUaNodeId&lt;string&gt; can be used wherever an
    /// IOpcUaNodeId&lt;object&gt; is expected.
    /// </summary>
    public interface IOpcUaNodeId<out T> : IAddressDescriptor
    {
        T Identifier { get; }
    }
}
