/*
 * Supplies XamlVisibilityIsEnabledConverterBase with the details of one conversion. These are the
 * old attribute name IsEnabledFalse with the value False, the new attribute name IsEnabled, and a
 * namespace built through CreateNamespace from EnabledProperties' CLR namespace, its assembly name
 * and the name EnabledProperties.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Controls;

    /// <summary>
    /// Converts the IsEnabled Attributes to the new NamespaceQualified style.
    /// </summary>
    [XmlConverterVersion("2.10.414")]
    internal class XamlIsEnabledFalseConverter : XamlVisibilityIsEnabledConverterBase
    {
        protected override string GetNewAttributeName()
        {
            return @"IsEnabled";
        }

        protected override XNamespace GetConversionNamespace(XDocument document)
        {
            return CreateNamespace(document, typeof(EnabledProperties).Namespace, typeof(EnabledProperties).Assembly.GetName().Name, @"EnabledProperties");
        }

        protected override string GetConversionAttriuteValue()
        {
            return @"False";
        }

        protected override string GetConversionAttributeName()
        {
            return @"IsEnabledFalse";
        }
    }
}
