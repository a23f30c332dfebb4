/*
 * Answers whether gap filtering is disabled by checking whether any active feature from the
 * feature security service is a DisableGapsFilteringFeature. The check runs once, on the first
 * read, and its result is then cached.
 */
using System;
using System.Linq;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Tools.vNext;

internal sealed class FeatureServiceToProviderWrapper : IFeatureProvider
{
    private readonly Lazy<bool> isDisableGapsFilteringFeatureActivated;

    public bool IsDisableGapsFilteringFeatureActivated => this.isDisableGapsFilteringFeatureActivated.Value;

    public FeatureServiceToProviderWrapper(IFeatureSecurityServiceIde featureSecurityService)
    {
        this.isDisableGapsFilteringFeatureActivated = new Lazy<bool>(() => featureSecurityService.GetAllActiveFeatures().OfType<DisableGapsFilteringFeature>().Any());
    }
}
