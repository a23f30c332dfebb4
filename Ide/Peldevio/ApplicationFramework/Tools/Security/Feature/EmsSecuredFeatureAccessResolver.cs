/*
 * Decides access to features at the Ems security level by asking the registration service whether
 * a feature's ExternalId is registered. It takes only features of the concrete SecuredFeature
 * type. The registration service is held lazily, so it is first resolved when HasAccess runs
 * rather than at construction.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Common.Features;
using Interfaces;

[Export(typeof(ISecuredFeatureAccessResolver))]
internal sealed class EmsSecuredFeatureAccessResolver : ISecuredFeatureAccessResolver, ICapacityResolver
{
    private readonly ILazy<IRegistrationService> registrationServiceLazy;

    private EmsSecuredFeatureAccessResolver(ILazy<IRegistrationService> registrationServiceLazy)
    {
        this.registrationServiceLazy = registrationServiceLazy;
    }

    private EmsSecuredFeatureAccessResolver() : this(ServiceContainerCF.GetServiceLazy<IRegistrationService>())
    {
    }

    bool ISecuredFeatureAccessResolver.SupportsFeature(ISecuredFeature securedFeature) => securedFeature is SecuredFeature;

    bool ISecuredFeatureAccessResolver.HasAccess(ISecuredFeature securedFeature) => this.registrationServiceLazy.Value.IsRegistered(securedFeature.ExternalId);

    SecurityLevel ISecuredFeatureAccessResolver.SecurityLevel => SecurityLevel.Ems;

    ICapacityReservationStatusHolder ICapacityResolver.GetCapacityReservationStatusHolder(int projectCapacity, int featureCapacity)
    {
        // Capacity reservations are not handled at this level, so every call throws.
        throw new System.NotSupportedException();
    }
}
