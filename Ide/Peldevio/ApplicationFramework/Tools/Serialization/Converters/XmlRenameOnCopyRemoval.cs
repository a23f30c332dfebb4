/*
 * Strips the OnCopyXmlProperty attribute from ActionCall elements in both designer and XAML
 * documents, returning true when at least one was removed. The designer path takes unnamespaced
 * ActionCall elements whose ElementType attribute mentions ActionMethodInfo, while the XAML path
 * takes every ActionCall of the XAML type name with no such filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.10.1")]
    internal class XmlRenameOnCopyRemoval : XamlConverter
    {
        /// <summary>
        /// The attribute name is the constant's own name, with no namespace.
        /// </summary>
        private const string OnCopyXmlProperty = nameof(OnCopyXmlProperty);

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var actionCalls = document.Descendants(System.Xml.Linq.XName.Get("ActionCall"));
            return ConvertActions(actionCalls.Where(element => IsMethodActionCall(element)));
        }

        protected override bool ConvertXaml(XDocument document)
        {
            var actionCalls = document.Descendants(GetFullXamlTypeName("ActionCall", "CoreCF.Api", "Core"));
            return ConvertActions(actionCalls);
        }

        private static bool IsMethodActionCall(XElement element)
        {
            var attr = element.Attribute(System.Xml.Linq.XName.Get("ElementType", "Peldevio.ApplicationFramework.Tools.Action"));
            if (attr == null)
            {
                return false;
            }

            // A substring test on the type text held by ElementType.
            return attr.Value.Contains(nameof(ActionMethodInfo)) ? true : false;
        }

        private static bool ConvertActions(IEnumerable<XElement> actionCalls)
        {
            bool ret = false;

            // Only attributes are removed and the elements stay, so the lazy query can be walked
            // while removing.
            foreach (var actionCall in actionCalls)
            {
                var attr = actionCall.Attribute(OnCopyXmlProperty);
                if (attr == null)
                {
                    continue;
                }

                attr.Remove();
                ret = true;
            }

            return ret;
        }
    }
}
