/*
 * Resolves features that need no security level. It supports, and grants access to, exactly the
 * features whose RequiredSecurityLevel is None, because SupportsFeature and HasAccess share one
 * check. Adding and removing back-end values succeed without doing anything, and no capacity
 * reservation holder is provided.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Common.Features;
using Core.Utilities.Assertion;
using Core.Api.Feature;

[Export(typeof(ISecuredFeatureAccessResolver))]
internal sealed class NoneSecurityLevelSecuredFeatureManagementIde : ISecuredFeatureManagementIde, ISecuredFeatureAccessResolver, ICapacityResolver
{
    SecurityLevel ISecuredFeatureAccessResolver.SecurityLevel => SecurityLevel.None;

    bool ISecuredFeatureManagementIde.AddBackEndValueForFeature(ISecuredFeature securedFeature)
    {
        // Nothing is stored for this level, so adding is reported as a success.
        return true;
    }

    ICapacityReservationStatusHolder ICapacityResolver.GetCapacityReservationStatusHolder(int projectCapacity, int featureCapacity)
    {
        // Callers get null rather than a holder, whatever capacities they pass.
        return null;
    }

    bool ISecuredFeatureAccessResolver.HasAccess(ISecuredFeature securedFeature)
    {
        return HasAccess(securedFeature);
    }

    private static bool HasAccess(ISecuredFeature securedFeature)
    {
        return securedFeature.RequiredSecurityLevel == SecurityLevel.None;
    }

    bool ISecuredFeatureManagementIde.RemoveBackEndValueForFeature(ISecuredFeature securedFeature)
    {
        return true;
    }

    bool ISecuredFeatureAccessResolver.SupportsFeature(ISecuredFeature securedFeature)
    {
        return HasAccess(securedFeature);
    }
}
