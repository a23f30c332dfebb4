/*
 * Registers a capacity resolver with the feature security service when the tool initializes. The
 * service comes lazily from the service container or through the constructor, and it is only
 * resolved inside Init. There the external ids of the product feature and the tag-level feature
 * are cast to int and passed to a new HaspResolver.
 */
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.LicenseResolverTools.License;

namespace Peldevio.ApplicationFramework.Tools.License
{
  /// <summary>
  /// Tool register LicenseResolver on starts
  /// </summary>
  public class LicenseResolverTool : ToolBase
  {

    private readonly ILazy<IFeatureSecurityService> m_FeatureSecurityService;

    public LicenseResolverTool() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>())
    {
    }

    public LicenseResolverTool(ILazy<IFeatureSecurityService> featureSecurityService)
    {
      m_FeatureSecurityService = featureSecurityService;
    }

    protected override void Init()
    {
      // The base initialization runs first, and the name is assigned before the resolver is
      // registered.
      base.Init();
      Name = "LicenseResolverTool";
      // Each ExternalId is cast to int, so this assumes both ids fit in the int range.
      m_FeatureSecurityService.Value.RegisterCapacityResolver(
        new HaspResolver((int)m_FeatureSecurityService
        .Value.Feature<PCRTProductFeature>().SecuredFeature.ExternalId,
        (int)m_FeatureSecurityService
        .Value.Feature<PCRTTagLevelFeature>().SecuredFeature.ExternalId));
    }
  }
}
