/*
 * Extends the access resolver with calls that add or remove a feature's back-end value, each
 * returning a bool.
 */
namespace Core.Api.Feature
{
    public interface ISecuredFeatureManagementIde : ISecuredFeatureAccessResolver
    {
        bool AddBackEndValueForFeature(ISecuredFeature feature);

        bool RemoveBackEndValueForFeature(ISecuredFeature feature);
    }
}
