namespace Core.Api.Feature {
  /// <summary>
  /// Wraps the result of a Secured ISecuredFeature request used in IFeatureSecurityService
  /// <remarks>Provided to make it easy to call and check the response of a feature in something like:
  /// <code>
  ///  if (m_FeatureSecurityService.Feature&lt;ISecuredFeature&gt;().IsEnabled) { // do something }
  /// </code>
  /// </remarks>
  /// </summary>
  public class SecuredFeatureResult {
    public SecuredFeatureResult(ISecuredFeature feature) {
      SecuredFeature = feature;
    }

    /// <summary>
    /// May be null; IsEnabled then returns false instead of throwing.
    /// </summary>
    public ISecuredFeature SecuredFeature { get; private set; }

    /// <summary>
    /// True if the SecuredFeature is enabled
    /// </summary>
    public bool IsEnabled { get {
                               if (SecuredFeature == null) {
                                 return false;
                               }
                               return SecuredFeature.IsEnabled;
                             } }

    /// <summary>
    /// Creates a "Feature-not-found"-style default object
    /// </summary>
    public static SecuredFeatureResult NotAccessibleFeature {
      // Returns a new instance on each call.
      get { return new SecuredFeatureResult(null); }
    }
  }
}
