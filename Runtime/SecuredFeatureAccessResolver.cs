/*
 * Decides whether a secured feature may be used and forwards capacity queries. Access is granted
 * only to features whose exact type appears in its own FeatureLoader, which reads the same
 * configuration file. Every feature is reported as supported, and the security level is always
 * Plus. Capacity queries go to a separately registered ICapacityResolver, which must come from an
 * assembly with the same public key.
 */
using System;
using System.Linq;
using Core.Api.Feature;
using Core.Engine.Feature;

internal class SecuredFeatureAccessResolver : ISecuredFeatureAccessResolver, ICapacityResolver
{
  private readonly FeatureLoader featureRegistry;

  /// <summary>
  /// Resolver for capacity
  /// </summary>
  private ICapacityResolver capacityResolver;

  public SecuredFeatureAccessResolver()
  {
    this.featureRegistry = new FeatureLoader();
  }

  private static SecurityLevel DefaultSecurityLevel
  {
    get
    {
      return SecurityLevel.Plus;
    }
  }

  /// <summary>
  /// Registers the capacity resolver.
  /// Only permit accepted assemblys to register
  /// </summary>
  /// <param name="resolver">The resolver to register</param>
  internal void SetCapacityResolver(ICapacityResolver resolver)
  {
    byte[] localKey = typeof(FeatureSecurityToolCF).Assembly.GetName().GetPublicKey();
    byte[] acceptedKey = resolver.GetType().Assembly.GetName().GetPublicKey();

    // Keys are compared byte by byte; a resolver from an assembly signed with another key is
    // refused with OperationCanceledException, and the previous resolver stays in place.
    if (localKey.SequenceEqual(acceptedKey))
    {
      this.capacityResolver = resolver;
    }
    else
    {
      throw new OperationCanceledException("Could not register resolver!");
    }
  }

  private bool HasAccessInternal(ISecuredFeature feature)
  {
    return this.featureRegistry.Features.Any(f => f.GetType() == feature.GetType());
  }

  #region ISecuredFeatureAccessResolver Members

  bool ISecuredFeatureAccessResolver.SupportsFeature(ISecuredFeature feature)
  {
    return true;
  }

  bool ISecuredFeatureAccessResolver.HasAccess(ISecuredFeature feature)
  {
    return this.HasAccessInternal(feature);
  }

  SecurityLevel ISecuredFeatureAccessResolver.SecurityLevel { get { return DefaultSecurityLevel; } }

  #endregion
  #region ICapacityResolver Members

  /// <summary>
  /// Gets the capacity reservation.
  /// </summary>
  /// <param name="capacity">The capacity.</param>
  /// <param name="reservationLength">Length of the reservation. 0 is unlimited</param>
  ICapacityReservationStatusHolder ICapacityResolver.GetCapacityReservationStatusHolder(int capacity, int reservationLength)
  {
    // Until SetCapacityResolver has succeeded, callers receive null instead of a status holder.
    if (this.capacityResolver == null)
    {
      return null;
    }

    return this.capacityResolver.GetCapacityReservationStatusHolder(capacity, reservationLength);
  }

  #endregion
}
