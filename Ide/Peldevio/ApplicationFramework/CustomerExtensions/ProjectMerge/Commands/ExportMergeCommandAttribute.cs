using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands
{
  /// <summary>
  /// Attribute to export merge commands
  /// </summary>
  [MetadataAttribute, AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class ExportMergeCommandAttribute : ExportAttribute, IExportMergeCommandMetaData
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExportMergeCommandAttribute"/> class.
    /// </summary>
    /// <param name="contractType">The contract type.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandFamily">The command family.</param>
    /// <param name="dependentUpon">The dependent upon types.</param>
    /// <exception cref="AssertionException">
    /// commandType must be assignable to {0}
    /// or
    /// Cannot define dependency on itself. Type: {0} is dependent on itself.
    /// </exception>
    public ExportMergeCommandAttribute(Type contractType, Type commandType, Type commandFamily, params Type[] dependentUpon)
      : base(contractType)
    {
      // Validation runs before any property is set, so an invalid attribute throws from its
      // constructor and the command is not exported.
      this.AssertTypeLineage(commandType, commandFamily, dependentUpon);
      this.CommandType = commandType;
      this.CommandFamily = commandFamily;
      this.DependentUpon = dependentUpon;
  }

    private void AssertTypeLineage(Type commandType, Type commandFamily, Type[] dependentUpon)
    {
      // The command must belong to its own family.
      Assert.IsTrue(commandFamily.IsAssignableFrom(commandType), "commandType must be assignable to {0}. Was:{1}".CurrentCultureFormat(commandFamily.Name, commandType.Name));
      // An empty dependency list is valid and leaves the command without ordering constraints.
      for (int i = 0; i < dependentUpon.Length; i++)
      {
        Type type = dependentUpon[i];
        // Dependencies must be in the same family, because commands are only ordered against
        // others in that family.
        Assert.IsTrue(commandFamily.IsAssignableFrom(type), "commandType must be assignable to {0}. Was:{1}".CurrentCultureFormat(commandFamily.Name, type.Name));
        // A direct self-dependency is rejected here; longer cycles are not checked here.
        Assert.IsFalse(commandType == type, "Cannot define dependency on itself. Type: {0} is dependent on itself.".CurrentCultureFormat(commandType.Name));
      }
    }

    /// <summary>
    /// The command type exported by this attribute.
    /// </summary>
    public Type CommandType { get; }

    /// <summary>
    /// The command family of the command type. All commands that have the same family are collected
    /// with an import of type <see cref="IMergeCommand"/>
    /// </summary>
    public Type CommandFamily { get; }

    /// <summary>
    /// A collection of dependent types of the command type. To have deterministic execution order of
    /// the commands within a command family.
    /// </summary>
    public IEnumerable<Type> DependentUpon { get; }
  }
}
