using System.Windows;
using Peldevio.ApplicationFramework.Common.Converters;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public partial class AnalogDynamicsPropertyConverter
    {
        /// <summary>
        /// The property takes the tag's value, holding <paramref name="defaultValue"/> until the tag
        /// gives one; a default the property can't hold is logged as a dynamic not converted.
        /// </summary>
        private void SetupDependencyPropertyOrLog<T>(UIElement control, DependencyProperty dependencyProperty, T defaultValue)
        {
            var value = ValueOfPropertyType(dependencyProperty, defaultValue);
            if (!dependencyProperty.IsValidValue(value))
            {
                LogConversionSkipped(GetValue(PropertyNameProvider.Name));
                return;
            }

            control.SetValue(dependencyProperty, value);
            BindToDynamicTag(control, dependencyProperty, new VariantValueConverter());
        }
    }
}
