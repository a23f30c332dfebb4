/*
 * Rewrites references to action types that moved out of the old Tools.Actions namespace.
 * ConvertXaml and ConvertDesigner send the same four old-to-new type mappings through
 * ConvertXamlCommon. They differ only in the function applied to each mapping: ChangeElementType
 * from the base class for XAML, and ChangeElementTypeInXml for designer XML.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// XmlConverter for XamlActions
    /// </summary>
    [XmlConverterVersion("1.2.120")]
    public class XamlActionsConverter : XamlConverter
    {
        /// <summary>General Convert Xaml</summary>
        /// <param name="document">Xml Document</param>
        /// <returns>The result.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            return ConvertXamlCommon(document, ChangeElementType);
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            return ConvertXamlCommon(document, ChangeElementTypeInXml);
        }

        private delegate bool ChangeElementTypeInXmlDelegate(string oldNamespaceName, string oldAssemblyName, string oldTypeName, Type newType, XDocument document);

        /// <summary>
        /// The |= operator does not short-circuit, so all four mappings run even after one has
        /// succeeded; the result is true if any of them reported a change.
        /// </summary>
        private bool ConvertXamlCommon(XDocument document, ChangeElementTypeInXmlDelegate changeFunc)
        {
            var result = false;
            result |= changeFunc("Peldevio.ApplicationFramework.Tools.Actions", "Tools", "Action", typeof(Peldevio.ApplicationFramework.Tools.Action.Action), document);
            result |= changeFunc("Peldevio.ApplicationFramework.Tools.Actions", "Tools", "ActionMethodInfo", typeof(Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo), document);
            result |= changeFunc("Peldevio.ApplicationFramework.Tools.Actions", "Tools", "ActionParameterInfoList", typeof(Peldevio.ApplicationFramework.Interfaces.ActionParameterInfoList), document);
            result |= changeFunc("Peldevio.ApplicationFramework.Tools.Actions", "Tools", "ActionParameterInfo", typeof(Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo), document);
            return result;
        }

        /// <summary>Change Element Type In Xml</summary>
        /// <param name="oldNamespaceName">Old Namespace Name</param>
        /// <param name="oldAssemblyName">Old Assembly Name</param>
        /// <param name="oldTypeName">Old Type Name</param>
        /// <param name="newType">New Type</param>
        /// <param name="document">Xml Document</param>
        /// <returns>The result.</returns>
        public bool ChangeElementTypeInXml(string oldNamespaceName, string oldAssemblyName, string oldTypeName, Type newType, XDocument document)
        {
            // Elements are matched by the new type's short name, with no XML namespace, anywhere
            // in the document.
            var elements = document.Descendants(newType.Name).ToList();
            if (elements.Count == 0)
            {
                return false;
            }

            foreach (var action in elements)
            {
                foreach (var method in action.Elements("MethodInfo"))
                {
                    // The first attribute of each MethodInfo child receives the new type's
                    // assembly-qualified name. True is returned whenever an element matched, even
                    // if it had no MethodInfo child.
                    method.FirstAttribute.Value = newType.AssemblyQualifiedName;
                }
            }

            return true;
        }
    }
}
