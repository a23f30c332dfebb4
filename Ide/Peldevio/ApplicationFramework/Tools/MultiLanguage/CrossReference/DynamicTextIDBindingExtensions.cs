using System.Windows;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  /// <summary>
  /// Removes a dynamic text ID binding (a binding whose converter picks the text ID, as
  /// DynamicTextIdCrossReferenceFinder reports them) when the project's text IDs are removed.
  /// </summary>
  internal static class DynamicTextIDBindingExtensions
  {
    public static void ResetDynamicTextIDBinding(this IMultiLanguagePropertyBinder propertyBinder, DependencyObject target, DependencyProperty dependencyProperty)
    {
      if (dependencyProperty != null)
        BindingOperations.ClearBinding(target, dependencyProperty);
    }
  }
}
