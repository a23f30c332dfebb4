namespace Core.Api.Service.Exceptions {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Core.Api.Texts;

  /// <summary>
  /// The ServiceNotAvailableException is thrown when a service of a specific type cannot be resolved.
  /// </summary>
  /// <remarks>If this exception is thrown in a unit-test or integration-test you should alsmost always fix the situation by co-inheriting IntegrationTest.ServiceContainerIntegrationTestBase</remarks>
  [SuppressMessage("Microsoft.Design", "CA1058:TypesShouldNotExtendCertainBaseTypes")]
  [Serializable]
  public class ServiceNotAvailableException : ApplicationException {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceType"></param>
    public ServiceNotAvailableException(Type serviceType)
      : base(StringExtensions.InvariantFormat(CoreTextCF.UnableToGetService, serviceType)) {
      // Kept so callers can read which type failed without parsing the localized message.
      ServiceType = serviceType;
    }

    /// <summary>
    /// The type that caused the exception 
    /// </summary>
    public Type ServiceType { get; private set; }
  }
}
