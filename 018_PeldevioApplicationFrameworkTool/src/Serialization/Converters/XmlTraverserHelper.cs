using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    static class XmlTraverserHelper
    {
        public static IEnumerable<XElement> GetTaggedElements(
            XContainer source,
            string tag,
            string controlFullName,
            string controlShortName)
        {
            // Only hierarchy elements with a tags attribute are checked; evaluation is deferred
            // until enumerated.
            return source.Descendants(XmlSerializationConstants.XamlElementHierarchy)
                .Select(x => new
                {
                    element = x,
                    attribute = x.Attribute(XmlSerializationConstants.XamlPeldevioObjectTags),
                }).Where(x => x.attribute != null && ContainsControlTag(x.attribute.Value, tag, controlFullName, controlShortName))
                .Select(x => x.element);
        }

        private static bool ContainsControlTag(string source, string metaDataType, string controlFullName, string controlShortName)
        {
            // The tag value holds underscore-separated fields; the first must equal the formatted
            // kind and short name, the second the full control name.
            var tagsArray = source.Split('_');

            // Fewer than four fields means the value cannot be a control tag, so it is rejected
            // before indexing.
            if (tagsArray.Length < 4)
            {
                return false;
            }

            var fullNameTag = string.Format(XmlSerializationConstants.XamlPeldevioObjectTagFormat, metaDataType, (string)controlShortName);
            if (tagsArray[0].Trim() != fullNameTag)
            {
                return false;
            }

            if (tagsArray[1].Trim() != controlFullName)
            {
                return false;
            }

            return true;
        }
    }
}
