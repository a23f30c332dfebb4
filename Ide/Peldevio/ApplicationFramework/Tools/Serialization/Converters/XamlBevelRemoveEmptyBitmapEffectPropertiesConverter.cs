using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The Xaml converter to remove the empty Xaml properties.
    /// </summary>
    [XmlConverterVersion("1.20.469")]
    public class XamlBevelRemoveEmptyBitmapEffectPropertiesConverter : XamlConverter
    {
        /// <summary>
        /// Converts the XAML.
        /// </summary>
        /// <param name="document">The XAML document.</param>
        /// <returns>
        /// If the XAML has been changed.
        /// </returns>
        protected override bool ConvertXaml(XDocument document)
        {
            this.RemoveEmptyBevelEffectInfos(document);

            return true;
        }

        private void RemoveEmptyBevelEffectInfos(XDocument document)
        {
            // Matches on local name only, so any element ending in BitmapEffect in any namespace
            // is checked; the list allows removal during the loop.
            foreach (XElement element in document.Descendants().Where(x => x.Name.LocalName.EndsWith("BitmapEffect")).ToList())
            {
                // Only elements without child elements are removed; attributes or text do not keep
                // an element.
                if (!element.Elements().Any())
                {
                    element.Remove();
                }
            }
        }
    }
}
