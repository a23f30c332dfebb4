/*
 * Supplies XamlVisibilityIsEnabledConverterBase with the details of one conversion. These are the
 * old attribute name VisibilityHidden with the value Hidden, the new attribute name Visibility,
 * and a namespace built through CreateNamespace from BlinkProperties' CLR namespace, its assembly
 * name and the name BlinkProperties.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Controls.Blink;

    /// <summary>
    /// Converts Visibilityproperties that are only needed for blinking to Attributeproperties.
    /// </summary>
    [XmlConverterVersion("2.10.413")]
    public class XamlVisibilityHiddenConverter : XamlVisibilityIsEnabledConverterBase
    {
        protected override string GetNewAttributeName()
        {
            return @"Visibility";
        }

        protected override XNamespace GetConversionNamespace(XDocument document)
        {
            return CreateNamespace(document, typeof(BlinkProperties).Namespace, typeof(BlinkProperties).Assembly.GetName().Name, @"BlinkProperties");
        }

        protected override string GetConversionAttriuteValue()
        {
            return @"Hidden";
        }

        protected override string GetConversionAttributeName()
        {
            return @"VisibilityHidden";
        }
    }
}
