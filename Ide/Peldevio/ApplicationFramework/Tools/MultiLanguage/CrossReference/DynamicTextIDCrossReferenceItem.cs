/*
 * Cross-reference item for a dynamic text ID binding, stored in XML under the type name
 * DynamicTextIDItem. It keeps the target full name and property name of the base text ID item, but
 * removes the reference by resolving the target as a FrameworkElement and resetting the dynamic
 * binding on the matching dependency property.
 */
using System.Windows;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  [XmlType("DynamicTextIDItem")]
  public class DynamicTextIDCrossReferenceItem : TextIDCrossReferenceItem
  {
    public DynamicTextIDCrossReferenceItem()
    {
    }

    public DynamicTextIDCrossReferenceItem(string targetFullName, string targetPropertyName)
      : base(targetFullName, targetPropertyName)
    {
    }

    public override void RemoveReference(IGlobalReferenceService targetProvider, IMultiLanguagePropertyBinder propertyBinder)
    {
      var element = targetProvider.GetObject<FrameworkElement>(TargetFullName);

      // If the target cannot be resolved as a FrameworkElement, the call does nothing.
      if (element != null)
        propertyBinder.ResetDynamicTextIDBinding(element, element.GetDependencyProperty(TargetPropertyName));
    }
  }
}
