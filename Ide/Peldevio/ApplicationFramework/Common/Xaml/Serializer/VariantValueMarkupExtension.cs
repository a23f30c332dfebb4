/*
 * Stores a VariantValue as its runtime type plus its ToString text. ProvideValue rebuilds the
 * value by converting that text back to the stored type with Convert.ChangeType, which uses the
 * current culture.
 */
using System;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    public class VariantValueMarkupExtension : MarkupExtension
    {
        public VariantValueMarkupExtension() { }
        public VariantValueMarkupExtension(VariantValue value) : this()
        {
            Type = value.Value.GetType();
            ValueAsString = value.ToString();
        }

        public Type Type { get; set; }

        public string ValueAsString { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new VariantValue(Convert.ChangeType(ValueAsString, Type));
        }
    }
}
