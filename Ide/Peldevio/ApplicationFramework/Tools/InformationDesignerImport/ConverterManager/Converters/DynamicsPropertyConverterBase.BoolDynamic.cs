using System.Windows;
using System.Windows.Data;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

public partial class DynamicsPropertyConverterBase
{
    /// <summary>
    /// Binds a bool property of the control to the dynamic's tag through a bool converter that reads
    /// <paramref name="trueValue"/> as true (so 0 shows one of two alternating elements and 1 the other).
    /// </summary>
    protected void SetupBoolDynamic(DependencyObject control, DependencyProperty dependencyProperty, int trueValue)
    {
        BindToDynamicTag(control, dependencyProperty, new BoolDynamicsConverter { TrueValue = trueValue });
    }

    /// <summary>
    /// Binds the property to the dynamic's tag through the expression (added once per expression
    /// string): the tag value goes through the expression into the property, which holds
    /// <paramref name="defaultValue"/> until the tag gives one.
    /// </summary>
    protected void SetupDynamicWithExpression<T>(FrameworkElement control, DependencyProperty dependencyProperty, string guid, string expressionString, string description, T defaultValue)
    {
        var expression = AddExpressionWithUniqueExpressionString(guid, expressionString, description);

        control.SetValue(dependencyProperty, ValueOfPropertyType(dependencyProperty, defaultValue));
        BindToDynamicTag(control, dependencyProperty, new VariantValueConverter());
        BindExpression(control, dependencyProperty, expression.Name);
    }

    /// <summary>
    /// A number given for a property of another number type (1 for a double thickness) in the
    /// property's own type, which is the only one a dependency property takes.
    /// </summary>
    protected static object ValueOfPropertyType(DependencyProperty dependencyProperty, object value)
    {
        if (value == null || !dependencyProperty.PropertyType.IsPrimitive || dependencyProperty.PropertyType.IsInstanceOfType(value))
        {
            return value;
        }

        return System.Convert.ChangeType(value, dependencyProperty.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
    }

    protected void BindToDynamicTag(DependencyObject control, DependencyProperty dependencyProperty, IValueConverter converter)
    {
        var source = DataItemBindingSourceDescription.Create(GetDataConnectionString(ConverterTagConstants.PropertyName));
        var binder = ServiceContainerCF.GetServiceSafe<IPropertyBinderFactory>()?.GetPropertyBinder(control) as IPropertyBinderWpf;
        binder?.BindToDataItem(control, dependencyProperty, source.Name, converter);
    }
}
