/*
 * Marks a class as a tool export whose contract is the ITool type, given both as a Type and as its
 * assembly-qualified name.
 */
namespace Core.Api.DI {
  using System;
  using System.Collections.Generic;
  using Core.Api.Tools;

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public sealed class PeldevioToolAttribute : PeldevioExportAttribute {
    /// <summary>
    /// With throwOnError true, GetType throws if the name cannot be resolved.
    /// </summary>
    public PeldevioToolAttribute() : base(Type.GetType(ToolTypeQualifiedName, true)) {
      base.ContractTypeQualifiedName = ToolTypeQualifiedName;
    }

    private static readonly string ToolTypeQualifiedName = typeof(ITool).AssemblyQualifiedName;

    public override void AddMetadata(IDictionary <string, object> metadata) {}
  }
}
