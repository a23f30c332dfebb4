/*
 * Supplies a fixed list of three deprecated-feature entries, each a converter that removes
 * obsolete feature requirements; the list is built once per provider and the same instance is
 * returned, typed read-only, on every call.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections.Generic;
    using Tools.Serialization.Converters;

    public class DeprecatedFeaturesProvider : IDeprecatedFeaturesProvider
    {
        private readonly List<IDeprecatedFeaturesInfo> _deprecatedFeatures =
            new(3)
            {
                new RemoveObsoleteIx2FeatureRequirementsConverter(),
                new RemoveObsoleteVNextFeatureRequirementsConverter(),
                new RemoveObsoleteALFeatureRequirementsConverter()
            };

        public IReadOnlyList<IDeprecatedFeaturesInfo> GetDeprecatedFeatures()
        {
            return this._deprecatedFeatures;
        }
    }
}
