/*
 * Declares a resolver that reports, for each secured feature, whether it is supported and
 * accessible, along with its own security level.
 */
namespace Core.Api.Feature
{
    public interface ISecuredFeatureAccessResolver : ICapacityResolver
    {
        bool SupportsFeature(ISecuredFeature securedFeature);

        bool HasAccess(ISecuredFeature securedFeature);

        SecurityLevel SecurityLevel { get; }
    }
}
