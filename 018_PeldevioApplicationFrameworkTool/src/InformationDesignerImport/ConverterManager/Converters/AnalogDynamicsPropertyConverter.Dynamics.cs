using System.Windows;
using Peldevio.ApplicationFramework.Common.Converters;
using Control = System.Windows.Controls.Control;
using Shape = System.Windows.Shapes.Shape;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public partial class AnalogDynamicsPropertyConverter
    {
        /// <summary>
        /// The object's colour follows the tag through the colour map: a shape's fill, another
        /// control's background.
        /// </summary>
        private void SetupObjectColorDynamic()
        {
            SetupBrushDynamic(ConvertedControl is Shape ? Shape.FillProperty : Control.BackgroundProperty);
        }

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
