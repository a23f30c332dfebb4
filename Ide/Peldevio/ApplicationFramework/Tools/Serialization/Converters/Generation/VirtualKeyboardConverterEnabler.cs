/*
 * Forces the on-screen keyboard setting on when a project document is converted, and renames an
 * older virtual-keyboard tag name to its newer form. Convert works only on the in-memory XDocument
 * from the context. UpdateProject first edits the root's VirtualKeyboard child.
 * SetupInMemoryOnScreenKeyboardEnabled then walks the variables under the tag folder of a
 * MultiLanguageServer object. Both steps wrap any failure in an ApplicationException, and each
 * returns false without changes when the element it looks for is absent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    /// <summary>
    /// Converter that keep Application's Virtual Keyboard Enabled / Disabled when upgrading from older version of WPF Editor.
    /// </summary>
    internal class VirtualKeyboardConverterEnabler : IProjectConverter
    {
        private const string ObjectElement = "Object";
        private const string VirtualKeyboardElement = "VirtualKeyboard";

        private const string EnablerAttribute = "OnScreenKeyboard";
        private const string ObsoleteEnablerAttribute = "IsOnScreenKeyboardEnabled";

        /// <summary>
        /// Despite its name, this returns the first direct "Object" child of the document root
        /// whose type-converter attribute begins with the full type name of MultiLanguageServer, so
        /// a value with text after that name still matches. Object children without that attribute
        /// are skipped, and a document with no root yields null.
        /// </summary>
        private static XElement GetVirtualKeyboardElement(XDocument xDocument)
        {
            // Retrieve Object element
            XElement objectElement = xDocument.Root;
            if (objectElement == null)
            {
                return null;
            }

            // From each object children, find one that is Application
            return objectElement.Elements("Object").FirstOrDefault(x =>
            {
                XAttribute attribute = x.Attribute(XmlSerializationConstants.DefaultTypeConverterAttribute);
                if (attribute == null)
                {
                    return false;
                }

                return attribute.Value.StartsWith(typeof(Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageServer).FullName);
            });

        }

        /// <summary>
        /// Gives an empty sequence for a null element so callers can search the attributes without
        /// a null check.
        /// </summary>
        private static IEnumerable<XAttribute> GetXmlAttributes(XElement element)
        {
            IEnumerable<XAttribute> attributes = element?.Attributes();
            return attributes ?? System.Array.Empty<XAttribute>();
        }

        public void Convert(ProjectConversionContext conversionContext)
        {
            // The root VirtualKeyboard element is handled before the variables under the
            // application object; an exception from the first step stops the second from running.
            UpdateProject(conversionContext.FilePath, conversionContext.XmlDocument);
            SetupInMemoryOnScreenKeyboardEnabled(conversionContext.FilePath, conversionContext.XmlDocument);
        }

        /// <summary>
        /// Enable Virtual Keyboard.
        /// </summary>
        /// <exception cref="System.ApplicationException"></exception>
        protected bool UpdateProject(string filePath, XDocument doc)
        {
            try
            {
                // Only a direct child of the root is looked at; a VirtualKeyboard element deeper
                // in the tree is left as it is.
                XElement virtualKeyboardElement = doc.Root?.Element("VirtualKeyboard");
                if (virtualKeyboardElement == null)
                {
                    return false;
                }

                //Get element attributes. VirtualKeyboard element was serialized without any attribute. Attributes OnScreenKeyboard and IsOnScreenKeyboardEnabled are not serialized by default.
                List<XAttribute> attributes = GetXmlAttributes(virtualKeyboardElement).ToList();
                // The list is a snapshot taken before any attribute is added, so attributes added
                // by EnableRuntimeVirtualKeyboard are not in it when
                // EnableInMemoryOnScreenKeyboard searches it for Tag.
                this.EnableRuntimeVirtualKeyboard(virtualKeyboardElement, attributes);
                EnableInMemoryOnScreenKeyboard(attributes);

                return true;
            }
            catch (System.Exception e)
            {
                throw new System.ApplicationException($"Failed to cleanup Event Grid XML:", e);
            }
        }

        protected bool SetupInMemoryOnScreenKeyboardEnabled(string filePath, XDocument doc)
        {
            try
            {
                XElement applicationElement = GetVirtualKeyboardElement(doc);
                if (applicationElement == null)
                {
                    return false;
                }

                // Takes the first child named by TagFolder; any further tag folders under the same
                // object are not visited.
                XElement virtualKeyboardElement = applicationElement.Elements().FirstOrDefault(x => x.Name == XmlSerializationConstants.TagFolder);

                if (virtualKeyboardElement == null)
                {
                    return false;
                }

                // Only direct Variable children are visited, with at most one Tag attribute
                // rewritten for each.
                foreach (XElement variableElement in virtualKeyboardElement.Elements(XmlSerializationConstants.Variable))
                {
                    EnableInMemoryOnScreenKeyboard(GetXmlAttributes(variableElement));
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw new System.ApplicationException($"Failed to set Virtual Keyboard Variables XML:", e);
            }
        }

        /// <summary>
        /// Sets both OnScreenKeyboard and the obsolete IsOnScreenKeyboardEnabled to the XML boolean
        /// text "true". An existing attribute is updated and a missing one is added, so a prior
        /// value such as "false" is overwritten.
        /// </summary>
        private void EnableRuntimeVirtualKeyboard(XElement virtualKeyboardElement, List<XAttribute> virtualKeyboardAttributes)
        {
            XAttribute onScreenKeyboardAttribute = virtualKeyboardAttributes.FirstOrDefault(x => x.Name == EnablerAttribute);
            if (onScreenKeyboardAttribute != null)
            {
                //Update OnScreenKeyboard object found in project
                onScreenKeyboardAttribute.Value = XmlConvert.ToString(true);
            }
            else
            {
                //Add OnScreenKeyboard object found in project
                virtualKeyboardElement.Add(new XAttribute(EnablerAttribute, XmlConvert.ToString(true)));
            }

            XAttribute obsoleteEnablerAttribute = virtualKeyboardAttributes.FirstOrDefault(x => x.Name == ObsoleteEnablerAttribute);

            if (obsoleteEnablerAttribute == null)
            {
                virtualKeyboardElement.Add(new XAttribute(ObsoleteEnablerAttribute, XmlConvert.ToString(true)));
            }
            else
            {
                obsoleteEnablerAttribute.Value = XmlConvert.ToString(true);
            }
        }

        /// <summary>
        /// Rewrites a Tag attribute only when its value exactly equals the old virtual-keyboard tag
        /// name, using a case-sensitive comparison; any other tag value, or no Tag attribute, is
        /// left untouched.
        /// </summary>
        private void EnableInMemoryOnScreenKeyboard(IEnumerable<XAttribute> virtualKeyboardVariableAttributes)
        {
            XAttribute tagAttribute = virtualKeyboardVariableAttributes.FirstOrDefault(x => x.Name == "Tag");

            if (tagAttribute != null)
            {
                if (tagAttribute.Value == XmlSerializationConstants.IsVirtualKeyboardEnabledTagName_Old)
                {
                    tagAttribute.Value = XmlSerializationConstants.IsVirtualKeyboardEnabledTagName_New;
                }
            }
        }
    }
}
