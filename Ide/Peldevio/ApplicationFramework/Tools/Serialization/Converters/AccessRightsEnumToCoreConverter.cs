/*
 * Rewrites a designer document so that action parameters referring to the legacy access rights
 * enum point at the core enum type instead. ConvertDesigner first checks the type attribute of the
 * root's tag element with IsLegacyAccessRightsReference, and returns false when it does not match.
 * It then retypes every matching action parameter element. Inside those parameters only, it
 * retypes every value element typed as access rights.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.38.353")]
    /// <summary>
    /// Converter that updates references from application enum Peldevio.ApplicationFramework.Interfaces.AccessRights to Core.Api.DataSource.AccessRights.
    /// </summary>
    public class AccessRightsEnumToCoreConverter : XmlConverter
    {
        private const string LegacyAccessRightsType = "Peldevio.ApplicationFramework.Interfaces.AccessRights";
        private const string CoreAccessRights = "Core.Api.DataSource.AccessRights, CoreCF.Api, Version=0.0.2.0, Culture=neutral, PublicKeyToken=f9bf78ad04ede021";
        private const string DeclaringTypeAttrName = "DeclaringType";
        private const string InstanceDescriptorParameter = "InstanceDescriptor";
        private const string globalController = "Peldevio.ApplicationFramework.Tools.OpcClient.GlobalController";
        private const string structuredTypeRootComponent = "Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent";
        private const string ObjectType = "Object";

        /// <inheritdoc/>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Only a direct child of the root is checked here; deeper tag elements are searched
            // afterwards with Descendants over the whole document.
            var globalDataItems = document.Root.Element(Tag.ElementName);
            if (globalDataItems == null)
            {
                return false;
            }

            if (!IsLegacyAccessRightsReference(globalDataItems.Attribute(XmlConverterManager.TypeAttributeName)))
            {
                return false;
            }

            // ToArray fixes the set of matches before their type attributes are rewritten, and the
            // same array is then used as the search scope for the value elements below.
            var actionParams = document.Descendants(Tag.ElementName).Where(x => x.Attribute(XmlConverterManager.TypeAttributeName) != null && x.Attribute(XmlConverterManager.TypeAttributeName).Value.StartsWith(ActionParameterInfoEqual)).ToArray();
            actionParams.Each(a => { a.Attribute(XmlConverterManager.TypeAttributeName).Value = ActionParameterInfoReplacement; });

            var accessrightsEnums = actionParams.Descendants(ValueNode).
                Where(x => x.Attribute(XmlConverterManager.TypeAttributeName) != null && x.Attribute(XmlConverterManager.TypeAttributeName).Value.StartsWith(AccessRightsEqual)).ToArray();
            accessrightsEnums.Each(a => { a.Attribute(XmlConverterManager.TypeAttributeName).Value = CoreAccessRightsEnum; });

            // True is returned once the gate above passes, even when no parameter or value element
            // matched.
            return true;
        }

        private static bool IsLegacyAccessRightsReference(XAttribute typeAttribute)
        {
            if (typeAttribute == null)
            {
                return false;
            }

            // A missing attribute gives false; otherwise either of two prefixes qualifies,
            // compared with StartsWith rather than equality.
            if (typeAttribute.Value.StartsWith(LegacyAccessRightsEqual)) return true;
            return typeAttribute.Value.StartsWith(LegacyAccessRightsWithDot);
        }
    }
}
