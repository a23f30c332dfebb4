/*
 * Moves a screen window's security-groups setting from its old attribute to an attached-property
 * name in the namespace of SecurityProperties. ConvertXaml finds the ScreenWindow element by its
 * full XAML type name, registers that namespace in the document, builds the Owner.Property key,
 * renames the attribute and then calls RemoveAttribute with the same namespace and key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.30.141")]
    public class SecurityGroupsInScreenWindowConverter : XamlConverter
    {
        /// <summary>
        /// GetFullXamlTypeName combines the namespace, assembly and type name into the XName used
        /// to find ScreenWindow elements.
        /// </summary>
        public const string ScreenWindowNameSpace = @"Peldevio.ApplicationFramework.Controls.Screen";
        public const string ScreenWindowAssembly = @"Controls";
        public const string ScreenWindowTypeName = @"ScreenWindow";

        private const string SecurityGroupsAttributeName = @"SecurityGroups";

        protected override bool ConvertXaml(XDocument document)
        {
            XName screenWindowXaml = GetFullXamlTypeName(ScreenWindowNameSpace, ScreenWindowAssembly, ScreenWindowTypeName);

            var screenWindowElements = document.Descendants(screenWindowXaml).ToList();

            if (screenWindowElements == null || screenWindowElements.Count == 0)
                return false;

            // Only the first ScreenWindow in document order is converted, and any later ones are
            // left unchanged.
            var element = screenWindowElements[0];

            var securityGroupsAttribute = element.Attribute(OldNamesScreenWindows.SecuritySettings);

            if (securityGroupsAttribute == null)
                return false;

            string myNamespacePrefix;
            string newNamespaceSource;

            AddNamespace(document, typeof(SecurityProperties), out newNamespaceSource, out myNamespacePrefix);

            // Builds the attached-property form Owner.Property: an owner type named A with a
            // property named B gives the key "A.B".
            string securityGroupsKey = string.Format("{0}.{1}", SecurityProperties.SecurityGroupsRequiredProperty.OwnerType.Name,
                SecurityProperties.SecurityGroupsRequiredProperty.Name);

            RenameAttribute(securityGroupsAttribute, newNamespaceSource, securityGroupsKey);
            RemoveAttribute(element, newNamespaceSource, securityGroupsKey);

            return true;
        }

        private static void RemoveAttribute(XElement screenWindowElement, string newNamespaceSource, string securityGroupsKey)
        {
            // Looks up the key within the new namespace and does nothing when no such attribute
            // exists.
            var attribute = screenWindowElement.Attribute(XNamespace.Get(newNamespaceSource) + securityGroupsKey);
            if (attribute == null)
                return;
            attribute.Remove();
        }
    }
}
