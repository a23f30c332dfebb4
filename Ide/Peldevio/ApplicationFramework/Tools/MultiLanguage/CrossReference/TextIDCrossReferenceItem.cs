/*
 * Cross-reference item for a static text ID binding, stored in XML under the type name TextIDItem
 * and used as the base of the dynamic variant. It stores the target full name and property name,
 * passes an empty third base argument, and skips validation.
 */
using System.Windows;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  [XmlType("TextIDItem")]
  public class TextIDCrossReferenceItem : CrossReferenceItem, ITextIdCrossReferenceItem
  {
    public TextIDCrossReferenceItem()
    {
    }

    public TextIDCrossReferenceItem(string targetFullName, string targetPropertyName)
      : base(targetFullName, targetPropertyName, string.Empty)
    {
    }

    protected override bool IgnoreValidation { get { return true; } }

    public virtual void RemoveReference(IGlobalReferenceService targetProvider, IMultiLanguagePropertyBinder propertyBinder)
    {
      // The target is resolved as a plain object, unlike the dynamic variant, which needs a
      // FrameworkElement; the binder therefore receives the property by name.
      var element = targetProvider.GetObject<object>(TargetFullName);

      if (element != null)
      {
        propertyBinder.ResetTextIDBinding(element, TargetPropertyName);
      }
    }
  }
}
