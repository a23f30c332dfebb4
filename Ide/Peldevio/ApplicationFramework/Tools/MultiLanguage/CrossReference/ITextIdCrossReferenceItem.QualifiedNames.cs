using System;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  /// <summary>
  /// Defines the single interface for all TextId based cross references
  /// and extends the ICrossReferenceItem to have additional information
  /// for removing the text id reference.
  /// </summary>
  public interface ITextIdCrossReferenceItem : Core.Api.CrossReference.ICrossReferenceItem
  {
    /// <summary>
    /// Specifies the reference will be removed from the target object.
    /// </summary>
    /// <param name="targetProvider">Representation of the target item.</param>
    /// <param name="propertyBinder">Object for removing the cross reference.</param>
    void RemoveReference(Core.Api.GlobalReference.IGlobalReferenceService targetProvider, IMultiLanguagePropertyBinder propertyBinder);
  }
}
