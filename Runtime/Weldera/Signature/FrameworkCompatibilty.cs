namespace Weldera.Signature {
   using System;

  /// <summary>
  /// For usage on apiassemblies
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
  public sealed class ApiAssemblyAttribute : Attribute { }

  /// <summary>
  /// For usage on classes/properties/fields/methods that are part of an api (or assembly marked as an api dll)
  /// </summary>
  [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
  public sealed class ApiMetadataAttribute : Attribute {

    /// <summary>
    /// Values are stored once at construction and only exposed through read-only properties, so an
    /// attribute instance never changes after reflection creates it.
    /// </summary>
    private readonly string m_Reason;
    private readonly string m_BirthVersion;
    private readonly bool m_RequiresProtectedVirtualImplementation;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="reason">Longer description of why this is considered as an API</param>
    /// <param name="birthVersion">The version of signature that this element was added to the API</param>
    /// <param name="requiresProtectedVirtualImplementation">True if a member that should be overriden by a subclass of core</param>
    public ApiMetadataAttribute(string reason = null, string birthVersion = null, bool requiresProtectedVirtualImplementation = false) {
      m_Reason = reason;
      m_BirthVersion = birthVersion;
      m_RequiresProtectedVirtualImplementation = requiresProtectedVirtualImplementation;
    }

    /// <summary>
    /// Reason that an item contained the attribute is designated as belonging to the API
    /// </summary>
    public string Reason { get { return m_Reason; } }

    /// <summary>
    /// Version which the tagged class becomes a part of the signature API.
    /// </summary>
    public string BirthVersion { get {
                               // Expected to hold one of the Versions constants, but any string,
                               // including null, is accepted.
                               return m_BirthVersion;
                             } }

    /// <summary>
    /// Is true if a member that should be overriden by a subclass of core
    /// </summary>
    public bool RequiresProtectedVirtualImplementation { get { return m_RequiresProtectedVirtualImplementation; } }
  }
}
