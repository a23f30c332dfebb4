/*
 * Configures the base converter for IsEnabled property elements bound through
 * IsEnabledDynamicsConverter, and moves each match onto the EnabledProperties attached property.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.427")]
    public class XamlEnabledDynamicsConverter : XamlDynamicsConverterBase
    {
        public XamlEnabledDynamicsConverter()
        {
            m_PropertyName = "IsEnabled";
            m_OldConverterName = "IsEnabledDynamicsConverter";
            m_NewConverterName = "IsEnabledDynamicsPropertyConverter";
        }

        protected override void ApplyDynamicsOnAttachedPropertyInsteadOfProperty(XDocument document, RelevantBindingData convertedElement)
        {
            // Gets the XAML namespace for the CLR namespace and assembly of EnabledProperties,
            // passing "basic" to CreateNamespace.
            var namespacePrefix = CreateNamespace(document, typeof(Peldevio.ApplicationFramework.Controls.EnabledProperties).Namespace, typeof(Peldevio.ApplicationFramework.Controls.EnabledProperties).Assembly.GetName().Name, "basic");

            // Takes the name from the dependency property's registration, so the element name
            // follows whatever name EnabledDynamicsValueProperty was registered with.
            var standardPropertyName = $"{nameof(Peldevio.ApplicationFramework.Controls.EnabledProperties)}.{Peldevio.ApplicationFramework.Controls.EnabledProperties.EnabledDynamicsValueProperty.Name}";

            // The property element is renamed to the attached property "EnabledProperties." plus
            // the registered name of EnabledDynamicsValueProperty. Its contents, including the
            // binding, are kept.
            convertedElement.PropertyWithDynamics.Name = namespacePrefix + standardPropertyName;
        }
    }
}
