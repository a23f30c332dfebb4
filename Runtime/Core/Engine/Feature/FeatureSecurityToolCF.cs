/*
 * Tracks which features are enabled for the application and answers whether a feature type is
 * activated or accessible. RegisterServices publishes a SecuredFeatureAccessResolver and this tool
 * to the service container, then fills the registry from the feature configuration through
 * FeatureLoader; later Register calls append more features. Lookups match the exact runtime type
 * of a registered feature, and access to a secured feature is decided by the lazily resolved
 * ISecuredFeatureAccessResolver. Capacity queries are forwarded through that same resolver to
 * whichever ICapacityResolver was registered with it.
 */
namespace Core.Engine.Feature
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Core.Api.Feature;
  using Core.Api.Service;
  using Core.Api.Utilities;
  using Core.Engine.Utilities;

  /// <summary>
  /// Initializes the security providers.
  /// </summary>
  public sealed class FeatureSecurityToolCF : Tool, IPlatformFactoryTool, IFeatureSecurityService
  {
    /// <summary>
    /// Resolver for SecuredFeatures.
    /// </summary>
    private readonly ILazy<ISecuredFeatureAccessResolver> securedFeatureAccessResolver;
    /// <summary>
    /// Features known to this tool, in registration order: entries from the configuration come
    /// first, then those passed to Register. Duplicates are not rejected.
    /// </summary>
    private readonly IList<IFeature> registry;
    private FeatureLoader featureRegistry;

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSecurityToolCF"/> class.
    /// </summary>
    public FeatureSecurityToolCF()
      : this(ServiceContainerCF.GetServiceLazy<ISecuredFeatureAccessResolver>())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSecurityToolCF"/> class.
    /// </summary>
    /// <param name="securedFeatureAccessResolver">The secured feature access resolver.</param>
    public FeatureSecurityToolCF(ILazy<ISecuredFeatureAccessResolver> securedFeatureAccessResolver)
    {
      this.securedFeatureAccessResolver = securedFeatureAccessResolver;
      this.registry = new List<IFeature>();
    }

    /// <summary>
    /// Registers services to the dependency injection container.
    /// </summary>
    protected override void RegisterServices()
    {
      this.RegisterService<ISecuredFeatureAccessResolver>(new SecuredFeatureAccessResolver());

      this.RegisterService<IFeatureSecurityService>(this);

      // FeatureLoader reads ICoreApplication from the service container and parses the
      // configuration file in its constructor, so that service must already be available when this
      // runs.
      this.featureRegistry = new FeatureLoader();

      this.InitFromRegistry();
    }

    /// <summary>
    /// Initialies the instance of <see cref="FeatureSecurityToolCF"/>
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Runs the instance of <see cref="FeatureSecurityToolCF"/>
    /// </summary>
    protected override void Run()
    {
    }

    /// <summary>
    /// Stops the instance of <see cref="FeatureSecurityToolCF"/>
    /// </summary>
    protected override void Stop()
    {
    }

    private void InitFromRegistry()
    {
      foreach (var feature in this.featureRegistry.Features)
      {
        this.RegisterInternal(feature);
      }
    }

    private SecuredFeatureResult FeatureInternal(Type t)
    {
      // Types must match exactly, so a subclass of t is not found; if two registered features
      // share that type, SingleOrDefault throws InvalidOperationException instead of returning a
      // result.
      ISecuredFeature securedFeature = this.registry.OfType<ISecuredFeature>().SingleOrDefault(f => f.GetType() == t);

      if (securedFeature == null)
      {
        return SecuredFeatureResult.NotAccessibleFeature;
      }

      // Being registered is not enough, because the resolver must also grant access; both failures
      // yield the same NotAccessibleFeature result.
      if (!this.securedFeatureAccessResolver.Value.HasAccess(securedFeature))
      {
        return SecuredFeatureResult.NotAccessibleFeature;
      }

      return new SecuredFeatureResult(securedFeature);
    }

    private SecuredFeatureResult FeatureInternal<T>() where T : ISecuredFeature
    {
      return this.FeatureInternal(typeof(T));
    }

    private IFeature GetEqualityRegisteredFeature(Type type)
    {
      IFeature feature = this.registry.SingleOrDefault(f => f.GetType() == type);

      return feature;
    }

    private bool IsRegisteredInternal<T>()
    {
      return this.IsRegisteredInternal(typeof(T));
    }

    private bool IsRegisteredInternal(Type type)
    {
      return this.GetEqualityRegisteredFeature(type) != null;
    }

    private void RegisterInternal(IFeature feature)
    {
      // Null features, such as a configuration entry whose type was not an IFeature, are dropped
      // here.
      if (feature == null)
      {
        return;
      }

      this.registry.Add(feature);
    }

    /// <summary>
    /// Registers the internal.
    /// </summary>
    /// <param name="resolver">The resolver.</param>
    private void RegisterInternal(ICapacityResolver resolver)
    {
      ((SecuredFeatureAccessResolver)this.securedFeatureAccessResolver.Value).SetCapacityResolver(resolver);
    }

    private ICapacityReservationStatusHolder GetCapacityReservationStatusHolderInternal(int capacity, int reservationLength)
    {
      // Only the lazy wrapper is checked for null; the cast below requires its resolved value to
      // implement ICapacityResolver, as SecuredFeatureAccessResolver does. Null also comes back
      // when no capacity resolver has been registered with that resolver.
      var attached = this.securedFeatureAccessResolver;
      if (attached == null)
      {
        return null;
      }

      return ((ICapacityResolver)attached.Value).GetCapacityReservationStatusHolder(capacity, reservationLength);
    }

    #region IFeatureSecurityService Members

    /// <summary>
    /// IsActivated checks registration alone and does not ask the access resolver, unlike Feature.
    /// </summary>
    bool IFeatureSecurityService.IsActivated(Type type)
    {
      return this.IsRegisteredInternal(type);
    }

    bool IFeatureSecurityService.IsActivated<TTypeOfFeature>()
    {
      return this.IsRegisteredInternal<TTypeOfFeature>();
    }

    SecuredFeatureResult IFeatureSecurityService.Feature<TTypeOfFeature>()
    {
      return this.FeatureInternal<TTypeOfFeature>();
    }

    SecuredFeatureResult IFeatureSecurityService.Feature(Type type)
    {
      return this.FeatureInternal(type);
    }

    void IFeatureSecurityService.Register(IFeature feature)
    {
      this.RegisterInternal(feature);
    }

    /// <summary>
    /// Hands the resolver to SecuredFeatureAccessResolver, which accepts it only when its
    /// assembly's public key equals this assembly's and otherwise throws
    /// OperationCanceledException.
    /// </summary>
    void IFeatureSecurityService.RegisterCapacityResolver(ICapacityResolver resolver)
    {
      this.RegisterInternal(resolver);
    }

    ICapacityReservationStatusHolder IFeatureSecurityService.GetCapacityReservationStatusHolder(int capacity, int reservationLength)
    {
      return this.GetCapacityReservationStatusHolderInternal(capacity, reservationLength);
    }

    #endregion
  }
}
