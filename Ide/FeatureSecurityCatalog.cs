#define CODE_ANALYSIS

using System;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Core.Api.DI.PlatformFactory;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Utilities.Reflection;

/// <summary>
/// Catalog that only exposes the exports of activated features.
/// </summary>
internal sealed class FeatureSecurityCatalog : ComposablePartCatalog
{
    /// <summary>
    /// The catalog holding the parts of the assembly.
    /// </summary>
    private readonly ComposablePartCatalog catalog;

    /// <summary>
    /// Name of the assembly whose parts this catalog holds.
    /// </summary>
    private AssemblyName assemblyName;

    public FeatureSecurityCatalog(
        PartsFileCatalog catalog, AssemblyName assemblyName)
    {
        this.catalog = catalog;
        this.SourceAssemblyName = assemblyName;
    }

    public AssemblyName SourceAssemblyName
    {
        get
        {
            return this.assemblyName;
        }
        private set
        {
            this.assemblyName = value;
        }
    }

    /// <summary>
    /// Parts are passed through unfiltered; only GetExports applies the feature check.
    /// </summary>
    public override IQueryable<ComposablePartDefinition> Parts => this.catalog.Parts;

    public override System.Collections.Generic.IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
    {
        var result = base.GetExports(definition);

        // Only the part of each export pair is checked, so every export of a part whose feature is
        // not activated is dropped.
        return result.Where(x => IsPlatformCompatible(x.Item1));
    }

    /// <summary>
    /// Determines whether the feature exported by a part is activated.
    /// Parts without a feature type are always accepted.
    /// </summary>
    private static bool IsPlatformCompatible(ComposablePartDefinition definition)
    {
        // The metadata key is the property name of PlatformFactoryAttribute.FeatureType, taken
        // from the expression so that it follows any rename of that property.
        string featureTypeKey = MemberInfoSupport.ExtractPropertyName<PlatformFactoryAttribute, Type>(x => x.FeatureType);
        // Only the first export definition is read, and First throws when a part has no exports.
        definition.ExportDefinitions.First().Metadata.TryGetValue(featureTypeKey, out var featureType);

        // A part with no FeatureType metadata is always exposed, and its feature is never checked.
        return featureType == null || IsPlatformCompatible(featureType as Type);
    }

    /// <summary>
    /// The security service is looked up again on every check rather than being cached.
    /// </summary>
    private static IFeatureSecurityService SecurityService => ServiceContainerCF.GetService<IFeatureSecurityService>();

    /// <summary>
    /// Determines if a feature type is activated.
    /// </summary>
    /// <param name="type">
    /// Type of a feature implementation to evaluate if it should
    /// be exported.
    /// </param>
    /// <returns>
    /// True if the feature is activated; false otherwise.
    /// </returns>
    private static bool IsPlatformCompatible(Type type)
    {
        return SecurityService.IsActivated(type);
    }
}
