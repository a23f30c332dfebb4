using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Tools.StructuredType.Model;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Utilities
{
  /// <summary>
  /// Traverses the tag structure in design (for example query for the Tags of a structured tag)
  /// </summary>
  public class DesignTimeTagTraverser : TagTraverserBase, ITagTraverserIde
  {
    readonly IStructuredTypeService structuredTypeService;

    /// <summary>
    /// Constructor, needs the <see cref="IStructuredTypeService"/>
    /// </summary>
    public DesignTimeTagTraverser(IStructuredTypeService structuredTypeService)
    {
      this.structuredTypeService = structuredTypeService;
    }
    #region ITypeTraverser

    /// <summary>
    /// Flattens out the hierarchy of DataItems (tags) recursively
    /// </summary>
    /// <param name="tags">list of tags to flatten</param>
    /// <param name="flattenFunction">function to invoke for each DataItem</param>
    /// <returns>enumerable of TResult that contains the return values of all function calls to <paramref name="flattenFunction"/></returns>
    public IEnumerable<TResult> FlattenHierarchy<TResult>(ITag[] tags, Func<ITag, IStructuredTypeReference, ITag, TResult, TResult> flattenFunction)
    {
      // Only tags that implement IStructuredTypeReference are expanded here; plain data items are
      // handled separately below, so a tag implementing both would be reported twice.
      var structuredTypes = tags.OfType<IStructuredTypeReference>();
      var structuredTypesResult = this.FlattenHierarchyInternal(structuredTypes, flattenFunction);

      var dataItems = tags.OfType<IGlobalDataItem>();
      var dataItemResult = this.GetDataItemResult(dataItems, flattenFunction);

      // Plain data items come first in the result, then the members of structured tags, whatever
      // their order in the input array.
      return dataItemResult.Concat(structuredTypesResult);
    }

    /// <summary>
    /// Gets all data item results
    /// </summary>
    protected IEnumerable<TResult> GetDataItemResult<TResult>(IEnumerable<IGlobalDataItem> tags, Func<ITag, IStructuredTypeReference, ITag, TResult, TResult> flattenFunction, TResult resultAtParentLevel = default)
    {
      // Plain data items have no parent or reference, so both are passed as null and the result
      // starts from the parent-level value (default when called from FlattenHierarchy).
      return tags.Select(globalDataItem => flattenFunction(null, null, globalDataItem, resultAtParentLevel));
    }

    /// <summary>
    /// The structured-type service is fetched from the service container on every tag rather than
    /// using the injected field, and each reference is expanded with the given parent-level result
    /// as its starting value.
    /// </summary>
    private IEnumerable<TResult> FlattenHierarchyInternal<TResult>(IEnumerable<IStructuredTypeReference> tags, Func<IStructuredTypeRootComponent, IStructuredTypeReference, ITag, TResult, TResult> flattenFunction, TResult resultAtParentLevel = default)
    {
      List<TResult> result = new List<TResult>();
      foreach (var tag in tags)
      {
        var flattenList = Core.Api.Service.ServiceContainerCF.GetService<IStructuredTypeService>()
                                                             .FlattenHierarchy(tag, flattenFunction, true, resultAtParentLevel);
        result.AddRange(flattenList);
      }


      return result;
    }

    /// <summary>
    /// Gets all paths of the tags, with the names of nested levels joined by '.'
    /// </summary>
    public override IEnumerable<string> GetAllPaths(ITag[] tags)
    {
      return this.FlattenHierarchy<string>(tags, (tag, tagReference, item, s) =>
        {
          // For a structured level the name comes from the reference (its name inside the parent),
          // not from the type; for a leaf it is the item's own name.
          string nameContainerPath = item.IsStructured ? ((IName)tagReference).Name : ((IName)item).Name; //collect only the independent name of this type in parent
          // An empty or null accumulated path marks the top level, so no leading dot is added; for
          // example "Motor" then "Speed" gives "Motor.Speed".
          return string.IsNullOrEmpty(s) ? nameContainerPath : s + '.' + nameContainerPath; // add deeper level with .
        });
    }

    /// <summary>
    /// Flattens the data item hierarchy recursively
    /// </summary>
    /// <returns>The flattened out <see cref="IGlobalDataItemBase"/></returns>
    public override IEnumerable<IGlobalDataItemBase> GetFlattenedDataItems(IEnumerable<ITag> tags)
    {
      // The query is lazy; structured tags are expanded only when the result is enumerated.
      var flattenedDataItems = tags.Where(t => !t.IsStructured).Cast<IGlobalDataItemBase>();
      // The cast to StructuredTypeReference throws if a structured tag is of another ITag
      // implementation.
      foreach (StructuredTypeReference reference in tags.Where(t => t.IsStructured))
      {
        IStructuredTypeRootComponent structuredTypeRootComponent = this.structuredTypeService.GetType(reference.TypeName);
        // Recursion goes one nesting level per call until only non-structured members remain.
        flattenedDataItems = flattenedDataItems.Concat(this.GetFlattenedDataItems(structuredTypeRootComponent.Members));
      }
      return flattenedDataItems;
    }

    #region ITagTraverserIDE
    //fix for compiler: extending interfaces should implement their base interface methods by re-implementing them again and invoking the base implementation (https://stackoverflow.com/questions/20193644/why-dont-i-need-to-implement-base-interface-methods)

    IEnumerable<TResult> ITagTraverserIde.FlattenHierarchy<TResult>(ITag[] tags, Func<ITag, IStructuredTypeReference, ITag, TResult, TResult> flattenFunction)
    {
      // Explicit interface implementation that forwards to the public method, so callers using
      // ITagTraverserIde reach the same code.
      return this.FlattenHierarchy(tags, flattenFunction);
    }

    #endregion
    #endregion
  }
}
