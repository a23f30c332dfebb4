/*
 * Abstract base for class-level export attributes. A contract is named by a string, a type or
 * both, and each subclass writes its own entries into a metadata dictionary through AddMetadata.
 */
namespace Core.Api.DI {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Core.Utilities.Assertion;

  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public abstract class PeldevioExportAttribute : Attribute {

    protected PeldevioExportAttribute(string contractName) : this(contractName, null) { }

    protected PeldevioExportAttribute(Type contractType) : this(null, contractType) { }

    protected PeldevioExportAttribute(string contractName, Type contractType) {
      // Exports are single by default. Subclasses may set this to true, as the platform factory
      // usage attribute does.
      IsMultiple = false;
      ContractName = contractName;
      ContractType = contractType;
    }

    public bool IsMultiple { get; protected set; }
    
    public string ContractName { get; private set; }

    public Type ContractType { get; private set; }

    public string ContractTypeQualifiedName { get; protected set; }

    public abstract void AddMetadata(IDictionary<string, object> metadata);
  }
}
