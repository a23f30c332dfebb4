using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// An address binding: its source and the target it binds to.
    /// </summary>
    public interface IAddressBindingDescription
    {
        IAddressBindingSourceDescription AddressBindingSourceDescription { get; }

        BindingTargetDescription Target { get; }
    }
}
