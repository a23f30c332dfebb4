/*
 * Strips FontWeight and FontStyle attributes from every ChartHost element in a XAML document, then
 * removes each IsView3DConverter element inside those charts together with the binding element it
 * served. ConvertXaml collects the chart elements once and runs the three removal passes over that
 * same list in turn. For each converter, the Controls element under the converter's parent is
 * searched for the descendant whose presentation-namespace Binding attribute equals one exact
 * IsView3D binding text. That descendant is deleted, along with any ancestors left without child
 * elements. The result is true whenever a ChartHost exists, even if nothing was removed.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    [XmlConverterVersion("2.50.00003")]
    public class Chart3DAndFontStyleConverter : XamlConverter
    {
        private const string Namespace = "Peldevio.ApplicationFramework.Controls.Chart";
        private const string ChartHostName = "ChartHost";
        private const string ContentName = "Controls";
        private const string View3DConverterName = "IsView3DConverter";

        private readonly XName controlElement = GetFullXamlTypeName(Namespace, AssemblyNames.Alarm, ChartHostName);
        private static readonly XName contentElement = GetFullXamlTypeName(Namespace, AssemblyNames.Alarm, ContentName);
        private static readonly XName view3DConverter = GetFullXamlTypeName(Namespace, AssemblyNames.Alarm, View3DConverterName);
        private static readonly XName view3DAttribute = XName.Get("Binding", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");

        protected override bool ConvertXaml(XDocument document)
        {
            var chart3DElements = document.Descendants(this.controlElement).ToList();

            if (!chart3DElements.Any())
            {
                return false;
            }

            this.RemoveFontWeight(chart3DElements);
            this.RemoveFontStyle(chart3DElements);
            this.Remove3DConverterElements(chart3DElements);

            return true;
        }

        private void RemoveFontWeight(List<XElement> chart3DElements)
        {
            foreach (var element in chart3DElements)
            {
                var fontWeight = element.Attribute("FontWeight");

                if (fontWeight != null)
                {
                    fontWeight.Remove();
                }
            }
        }

        private void RemoveFontStyle(List<XElement> chart3DElements)
        {
            foreach (var element in chart3DElements)
            {
                var fontStyle = element.Attribute("FontStyle");

                if (fontStyle != null)
                {
                    fontStyle.Remove();
                }
            }
        }

        private void Remove3DConverterElements(List<XElement> chart3DElements)
        {
            // The converters are listed before any removal, because removing elements while a lazy
            // Descendants query is still being walked would disturb the walk.
            foreach (var chart3DElement in chart3DElements.Descendants(view3DConverter).ToList())
            {
                // The binding element is handled first because GetConverterElement reaches it
                // through the converter's Parent, which is null once the converter itself has been
                // removed.
                this.Remove3DConverter(this.GetConverterElement(chart3DElement));
                chart3DElement.Remove();
            }
        }

        private XElement GetConverterElement(XElement chart3DElement)
        {
            // Returns null when no descendant carries the exact binding text, and
            // Remove3DConverter then removes nothing.
            return chart3DElement.Parent.Element(contentElement).Descendants().FirstOrDefault(x =>
            {
                var attribute = x.Attribute(view3DAttribute);

                return attribute?.Value == $"{{Binding Path=(IsView3D), RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType={{x:Type _383:ChartHost}}}}}}";
            });
        }

        private void Remove3DConverter(XElement converterElement)
        {
            var parentElement = converterElement;
            // Example: if the matched element's parent holds only that element, the match is
            // removed first. The parent is then left without descendants and is removed too. The
            // climb stops at the first ancestor that still has another child element.
            while (parentElement != null
                   && parentElement.Descendants().Any() == false)
            {
                var currentElement = parentElement;
                parentElement = parentElement.Parent;
                currentElement.Remove();
            }
        }
    }
}
