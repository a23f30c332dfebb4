using System;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// An address of a controller that also carries the node id (the root structured tag instance)
    /// it belongs to; equal to another when controller, unique address and node id are all equal.
    /// </summary>
    public class IxExtendedAddressDescriptor : IxAddressDescriptor, IEquatable<IxAddressDescriptor>
    {
        public IxExtendedAddressDescriptor(IAddressDescriptor addressDescriptor, string controllerName, string nodeId)
            : base(addressDescriptor, controllerName)
        {
            NodeId = nodeId;
        }

        public string NodeId { get; }

        public new bool Equals(IxAddressDescriptor other)
        {
            IxExtendedAddressDescriptor extended = other as IxExtendedAddressDescriptor;
            return extended != null && base.Equals(other) && string.Equals(NodeId, extended.NodeId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IxAddressDescriptor);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ (NodeId != null ? NodeId.GetHashCode() : 0);
            }
        }
    }
}
