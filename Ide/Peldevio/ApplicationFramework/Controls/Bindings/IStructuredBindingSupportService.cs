using System.Collections.Generic;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Controls.Bindings
{
    /// <summary>
    /// Design-time support for bindings to structured tags: flattens a structured binding source
    /// into the binding sources of its members and maps them to address descriptions.
    /// </summary>
    public interface IStructuredBindingSupportService
    {
        IEnumerable<BindingSourceDescription> GetAllFlattenedBindingSourceDescriptions(StructuredBindingSourceDescription structuredBindingSourceDescription);

        IEnumerable<BindingDescription> ConvertToBindingDescriptions(IEnumerable<BindingSourceDescription> bindingSourceDescriptions, IEnumerable<IAddressBindingDescription> addressBindingDescriptions);

        IEnumerable<IAddressBindingSourceDescription> ConvertToAddressBindingSourceDescriptions(IEnumerable<BindingSourceDescription> bindingSourceDescriptions);

        IAddressDescriptor GetAddressDescriptorForTag(string p);

        IxAddressDescriptor GetDescriptorForCorrespondingType(string pathToCorrespondingReference);
    }
}
