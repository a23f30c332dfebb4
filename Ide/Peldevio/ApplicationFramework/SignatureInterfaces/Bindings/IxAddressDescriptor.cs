using System;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// An address of a controller, equal to another when both name the same controller and the same
    /// unique address within it.
    /// </summary>
    public class IxAddressDescriptor : IIxAddressDescriptorIde, IEquatable<IxAddressDescriptor>
    {
        public IxAddressDescriptor(IAddressDescriptor addressDescriptor, string controllerName)
        {
            AddressDescriptor = addressDescriptor;
            ControllerName = controllerName;
        }

        public IAddressDescriptor AddressDescriptor { get; }

        public string ControllerName { get; }

        private string UniqueIdentifier
        {
            get { return AddressDescriptor == null ? null : AddressDescriptor.UniqueIdentifier; }
        }

        public bool Equals(IxAddressDescriptor other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return string.Equals(ControllerName, other.ControllerName) && string.Equals(UniqueIdentifier, other.UniqueIdentifier);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IxAddressDescriptor);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((ControllerName != null ? ControllerName.GetHashCode() : 0) * 397) ^ (UniqueIdentifier != null ? UniqueIdentifier.GetHashCode() : 0);
            }
        }
    }
}
