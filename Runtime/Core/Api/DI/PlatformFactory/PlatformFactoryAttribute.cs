namespace Core.Api.DI.PlatformFactory {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Core.Utilities.Assertion;

  /// <summary>
  /// A platform factory is used to describe which platforms a factory is used on. It also describes the type of the provided service (contract type), 
  /// a instance type and an order to use when more than one provider of the same InstanceType occurs. Where the ContractType is used to provide 
  /// a lookup-contract when the platform-service looks for your provider objects and the InstanceType is used in the IF-clause when multiple ContractTypes provides instanceType.
  /// objects that strives to establish  a particular contracttype and a particular instancetype. 
  /// It is also posible to define certain features.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
  public sealed class PlatformFactoryAttribute : PeldevioExportAttribute {
    /// <summary>
    /// Every platform factory export uses this contract name, so lookups rely on ContractType and
    /// metadata to tell them apart.
    /// </summary>
    public const string PlatformFactoryContractName = "PlatformFactoryContractName";
    /// <summary>
    /// Default for ExportTypePriorityOrder when no order is given.
    /// </summary>
    public const int NeutralPriority = 0;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="instanceType">Name of interface that is implemented (this is used when selection an implementation of a container-object
    /// where it does not make sense to only use the workingtype when deciding what object to use)</param>
    /// <param name="contractType">Name of interface that this platform factory provides. If no providers of this type are available and it is required then an error is thrown</param>
    /// <param name="featureType">Type of the feature that has to be enabled in order to the implementing object to be considered available</param>
    /// <param name="exportTypePriorityOrder">Ordning between all platform factory providers providing the same instance type.
    /// If no order at all is specified, pluginservice-communication order is used. If more than one order is specified the forst specified is used.</param>
    public PlatformFactoryAttribute(Type instanceType, Type contractType, Type featureType=null, int exportTypePriorityOrder = NeutralPriority) : base(PlatformFactoryContractName, contractType) {
      InstanceType = instanceType;
      FeatureType = featureType;
      ExportTypePriorityOrder = exportTypePriorityOrder;
    }

    /// <summary>
    /// Constructor with platform factory flags (None: the neutral priority order)
    /// </summary>
    public PlatformFactoryAttribute(Type instanceType, Type contractType, Type featureType, PlatformFactoryFlags flags) : this(instanceType, contractType, featureType, NeutralPriority) {
    }

    /// <summary>
    /// The type of the actual instance being created for runtimeusage 
    /// </summary>
    public Type InstanceType { get; private set; }

    /// <summary>
    /// Ordning between all platform factory providers providing the same instance type in the same service-provider-communication-chain
    /// If no order at all is specified, pluginservice-communication order in the service-group is used. If more than one order is specified the forst specified is used.
    /// </summary>
    public int ExportTypePriorityOrder { get; private set; }

    /// <summary>
    /// The feature type that is required to be activated in order to this platform factory provider to be used
    /// </summary>
    public Type FeatureType { get; private set; }


    /// <summary>
    /// Dictionary.Add throws if a key already exists, so the dictionary must not already hold these
    /// keys.
    /// </summary>
    public override void AddMetadata(IDictionary<string, object> metadata) {
      Assert.IsNotNull(metadata, "The value cannot be null");
      metadata.Add("InstanceType", InstanceType);
      metadata.Add("ContractType", ContractType);

      metadata.Add("ExportTypePriorityOrder", ExportTypePriorityOrder);
      metadata.Add("FeatureType", FeatureType);
    }

  }
}
