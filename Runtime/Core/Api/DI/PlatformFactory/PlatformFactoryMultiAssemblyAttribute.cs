using System;

namespace Core.Api.DI.PlatformFactory {
  /// <summary>
  /// Marks a class as a platform factory provider of a contract that providers in several assemblies offer.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public sealed class PlatformFactoryMultiAssemblyAttribute : Attribute {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="contractType">The contract the class provides.</param>
    public PlatformFactoryMultiAssemblyAttribute(Type contractType) {
      ContractType = contractType;
    }

    /// <summary>
    /// The contract the class provides.
    /// </summary>
    public Type ContractType { get; private set; }
  }
}
