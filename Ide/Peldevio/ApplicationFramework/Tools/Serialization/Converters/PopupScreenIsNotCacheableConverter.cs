/*
 * Forces IsCacheable to false on a ScreenWindow root whose PopupScreen attribute is present and
 * not equal to the text "False", returning true only when IsCacheable was rewritten.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.22.10182")]
    public class PopupScreenIsNotCacheableConverter : XamlConverter
    {
        const string ScreenWindowName = "ScreenWindow";
        const string IsCacheableName = "IsCacheable";
        const string PopupScreenName = "PopupScreen";

        /// <inheritdoc/>
        protected override bool ConvertXaml(XDocument document)
        {
            XElement root = document.Root;

            if (root == null || root.Name.LocalName != ScreenWindowName)
            {
                return false;
            }

            var nullValue = root.Attribute("PopupScreen");
            // A missing attribute gives null, which is not false, so the method exits;
            // PopupScreen="True" makes Equals return false and conversion continues. The
            // comparison is case-sensitive against "False".
            if (nullValue?.Value.Equals(false.ToString()) != false)
            {
                return false;
            }

            var isCacheableAttribute = root.Attribute(IsCacheableName);
            if (isCacheableAttribute == null)
            {
                // IsCacheable is never added; only an existing attribute is changed.
                return false;
            }
            else if (isCacheableAttribute.Value.Equals(false.ToString()))
            {
                return false;
            }

            isCacheableAttribute.SetValue(false);

            return true;
        }
    }
}
