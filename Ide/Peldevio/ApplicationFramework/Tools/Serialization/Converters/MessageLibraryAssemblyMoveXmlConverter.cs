/*
 * Rewrites the serialized type names of the message library, its groups and its items from a
 * generic List`1 form to the CommonCF MessageLibrary types, in both project XML and designer XAML.
 * The static constructor builds the three replacement names once. Project conversion retypes a
 * single Entry, while designer conversion retypes the library element and then walks its groups
 * and each group's items. Each step changes only type values that still start with the List`1
 * prefix, so an already converted document is left as it is and reports false.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// 將專案、Designer中MessageLibrary物件型別位置搬移
    /// </summary>
    [XmlConverterVersion("2.20.732")]
#pragma warning disable 612
    sealed class MessageLibraryAssemblyMoveXmlConverter : XamlConverter
#pragma warning restore 612
    {
        const string Version = "2.20.732";
        /// <summary>
        /// Unlike the other two prefixes, this one already ends in ", Version=", so the constructor
        /// appends the version and token text directly after it.
        /// </summary>
        const string _messageLibraryType = "Peldevio.ApplicationFramework.Common.MessageLibrary.MessageLibrary, CommonCF, Version=";
        /// <summary>
        /// The item prefix ends in a comma and gets " Version=" appended, while the group prefix
        /// gets ", Version=" appended.
        /// </summary>
        const string _messageItemType = "Peldevio.ApplicationFramework.Common.MessageLibrary.MessageItem, CommonCF,";
        const string _messageGroupType = "Peldevio.ApplicationFramework.Common.MessageLibrary.MessageGroup, CommonCF";
        static readonly string MessageLibraryNewType;
        static readonly string MessageItemNewType;
        static readonly string MessageGroupNewType;

        /// <summary>
        /// Runs once before first use, so all three names share the same version-with-wildcard and
        /// public key token text, each shaped as the type, then CommonCF, then Version= followed by
        /// those two strings.
        /// </summary>
        static MessageLibraryAssemblyMoveXmlConverter()
        {
            MessageLibraryNewType =
                $"{_messageLibraryType}{AssemblyVersion.Version4FullStringWithWildcard}{AssemblyVersion.AssemblyPublicKeyTokenFullString}";
            MessageItemNewType =
                string.Format(
                    $"{_messageItemType} Version={AssemblyVersion.Version4FullStringWithWildcard}{AssemblyVersion.AssemblyPublicKeyTokenFullString}");
            MessageGroupNewType =
                string.Format(
                    $"{_messageGroupType}, Version={AssemblyVersion.Version4FullStringWithWildcard}{AssemblyVersion.AssemblyPublicKeyTokenFullString}");
        }

        /// <inheritdoc />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // Gathers every Entry under every matching group element in the project namespace, so
            // the search below spans all groups in the document.
            var projectGroups =
                document.Descendants(XName.Get(GroupTypeResolver.PrvMsgGroupEntries, "urn:schemas-peldevio-com:Project"))
                    .SelectMany(e => e.Elements(XName.Get("Entry", "urn:schemas-peldevio-com:Project")))
                    .ToArray();
            // The Entry whose Name starts with the List`1 prefix is the unconverted library;
            // entries without a Name never match, and SingleOrDefault throws if two entries match.
            var libraryDef = projectGroups.SingleOrDefault(e => e.Attribute(XName.Get("Name"))?.Value.StartsWith("System.Collections.Generic.List`1[[") == true);
            if (null == libraryDef)
                return false;
            // Only the Name value is replaced; the rest of the entry stays unchanged.
            libraryDef.Attribute(XName.Get("Name")).Value = MessageLibraryNewType;
            return true;
        }

        /// <inheritdoc />
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            XNamespace xmlns = "http://schemas.microsoft.com/netfx/2007/xaml/presentation";
            XNamespace def = "clr-namespace:Peldevio.ApplicationFramework.Common.MessageLibrary;assembly=CommonCF";
            // Element on a document returns the root only when the root is named Assemblies in the
            // presentation namespace; any other root ends the conversion with false.
            var assemblyDecl = document.Element(xmlns + "Assemblies");
            if (null == assemblyDecl)
                return false;
            var containedDef = assemblyDecl.Element(def + "MessageLibrary");
            if (null == containedDef)
                return false;
            var typeAttr =
                containedDef.Attribute(XmlConverterManager.TypeAttributeName);
            // The prefix check stops an already retyped library from being converted again, which
            // returns false.
            if (!typeAttr.Value.StartsWith("System.Collections.Generic.List`1[["))
                return false;
            typeAttr.Value = MessageLibraryNewType;
            var content = containedDef.Element(xmlns + "MessageLibrary.Groups");
            // A library with no Groups element still counts as converted, since its own type was
            // changed.
            if (null == content)
                return true;
            ConverXamlGroup(content);

            return true;
        }

        static void ConverXamlGroup(XElement parent)
        {
            foreach (var unitNode in parent.Elements(XName.Get("MessageGroup", "clr-namespace:Peldevio.ApplicationFramework.Common.MessageLibrary;assembly=CommonCF")))
            {
                ConvertXamlGroupNode(unitNode);
            }
        }

        /// <summary>
        /// Retypes one MessageGroup and then its MessageItem children; the items are reached only
        /// when the group itself still had the List`1 form, so a group with no type attribute or
        /// one already converted leaves its items untouched.
        /// </summary>
        static void ConvertXamlGroupNode(XElement node)
        {
            var type = node.Attribute(XmlConverterManager.TypeAttributeName);
            if(type == null)
                return;
            if(!type.Value.StartsWith("System.Collections.Generic.List`1[["))
                return;
            type.Value = MessageGroupNewType;
            var items = node.Element(XName.Get("MessageGroup.Items", "clr-namespace:Peldevio.ApplicationFramework.Common.MessageLibrary;assembly=CommonCF"));
            if(items == null)
                return;
            foreach (var child in items.Elements(XName.Get("MessageItem", "clr-namespace:Peldevio.ApplicationFramework.Common.MessageLibrary;assembly=CommonCF")))
            {
                var t = child.Attribute(XmlConverterManager.TypeAttributeName);
                if (t == null)
                    continue;
                // Items whose type has any other value are kept as they are.
                if(t.Value.StartsWith("System.Collections.Generic.List`1[["))
                    t.Value = MessageItemNewType;
            }
        }
    }
}
