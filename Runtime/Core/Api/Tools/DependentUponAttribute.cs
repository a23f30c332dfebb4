namespace Core.Api.Tools {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Weldera.Signature;
  using Core.Api.DI;
  using Core.Utilities;

  /// <summary>
  /// Lists all interface that further down this treestructure that is a ItoolNotificationListener,
  /// <para/>
  /// each class that references this attribute also need to be attributed with PeldevioTool for their interface to get "detected"
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class DependentUponAttribute : Attribute {
    /// <summary>
    /// Dependency to all ItoolNotificationListener (recursively further down the tree)
    /// </summary>
    public DependentUponAttribute() { }

    /// <summary>
    /// Dependency to one or many IToolNotificationListeners further down the treestructure that are
    /// of interest. 
    /// </summary>
    /// <param name="dependentUponTypes"></param>
    /// <remarks>Should only contain IToolNotificationListeners as Types</remarks>
    public DependentUponAttribute(params Type[] dependentUponTypes) {
      // A params array of length zero gives an empty array, but the parameterless constructor
      // leaves DependentUponTypes null.
      DependentUponTypes = dependentUponTypes;
    }

    /// <summary>
    /// List of Types that the attribute is containing
    /// </summary>
    public Type[] DependentUponTypes { get; private set; }
  }

  /// <summary>
  /// Helper class that encapsulates the logic of handling the DependentUponAttribute
  /// </summary>
  public static class DependentUponHelper
  {
    /// <summary>
    /// Get a consolidated list of types that is contained in a dependentupon-attribute. This method
    /// evaluates if the obj-object has an attribute of type DependentUponAttribute and will return
    /// the types that the attribute contains if it exists. 
    /// </summary>
    /// <param name="subject">The class that is attributed with DependentUponAttribute</param>
    /// <returns>All types listed in the DependentUponAttributes of this class (subject)</returns>
    public static IEnumerable<Type> GetDependentUponTypes(object subject) {
      // Types from every DependentUponAttribute found are merged in order; duplicates are kept.
      var types = new List<Type>();
      // A null subject is passed straight to GetAttributes, so its behaviour on null decides what
      // happens here.
      foreach (var dependentUponAttributes in subject.GetAttributes<DependentUponAttribute>()) {
        // An attribute built with the parameterless constructor has a null DependentUponTypes
        // and adds no types.
        types.AddRange(dependentUponAttributes.DependentUponTypes ?? Type.EmptyTypes);
      }
      return types;
    }
  }
}
