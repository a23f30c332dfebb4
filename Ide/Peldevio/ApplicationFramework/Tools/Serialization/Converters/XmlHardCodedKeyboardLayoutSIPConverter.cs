/*
 * Replaces the KeyboardLayout attribute with KeyboardLayoutName in project files and designer
 * property elements, mapping Simplified Chinese to ChineseInputPanel and copying other values
 * unchanged. Both entry points locate elements with FindElements, share ConvertNodes, and report
 * whether any attribute was rewritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.30.1")]
    public class XmlHardCodedKeyboardLayoutSIPConverter : XmlConverter
    {
        internal const string KeyboardLayoutName = "KeyboardLayout";
        internal const string KeyboardLayoutNameAttributeName = "KeyboardLayoutName";
        internal const string ChineseInputPanelValue = "ChineseInputPanel";
        internal const string SimplifiedChineseValue = "Simplified Chinese";
        internal const string ProjectName = "Project";
        internal const string ToolsProjectManagerNamespace = "Peldevio.ApplicationFramework.Tools.ProjectManager";
        internal const string ToolsIdeProjectNameValue = "ToolsIde";
        internal const string LanguageInfo = "LanguageInfo";
        internal const string MultiLanguageServerName = "MultiLanguageServer";
        internal const string ToolsMultiLanguageNamspace = "Peldevio.ApplicationFramework.Tools.MultiLanguage";
        internal const string ToolsCfProjectNameValue = "ToolsCF";

        /// <summary>
        /// Returns false when no project elements are found or none carries a KeyboardLayout
        /// attribute.
        /// </summary>
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            var tagElements = FindElements(document, EncodingNames.CustomElementsName, ViewModels.ConvertNames.CustomAttProjectNodeName, ProjectName);
            if (!tagElements.Any())
                return false;
            return ConvertNodes(tagElements);
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var designerElements = FindElements(document, EncodingNames.CustomElementsName, EncodingNames.CustomCollectionClassName, EncodingNames.DefinitionsDef);
            if (!designerElements.Any())
                return false;
            bool converted = false;
            foreach (var designerElement in designerElements)
            {
                var propertyElements = FindElements(designerElement, EncodingNames.CustomElementsName, EncodingNames.CustomCollectionClassName, EncodingNames.CustomPropertyClassName);

                // The |= operator still evaluates ConvertNodes for each designer element after an
                // earlier one has returned true.
                converted |= ConvertNodes(propertyElements);
            }
            return converted;
        }

        private bool ConvertNodes(IEnumerable<XElement> elements)
        {
            bool ret = false;
            foreach (var element in elements)
            {
                var keyboardLayoutAttribute = element.Attribute(KeyboardLayoutName);
                if (keyboardLayoutAttribute == null)
                    continue;

                keyboardLayoutAttribute.Remove();
                // The removed attribute keeps its value, so it can still be copied; for example,
                // KeyboardLayout="Simplified Chinese" becomes
                // KeyboardLayoutName="ChineseInputPanel".
                XAttribute keyboardLayoutNameAttribute = new XAttribute(KeyboardLayoutNameAttributeName, keyboardLayoutAttribute.Value);
                ret = true;
                if (keyboardLayoutNameAttribute.Value == SimplifiedChineseValue)
                    keyboardLayoutNameAttribute.Value = ChineseInputPanelValue;
                // The new attribute is appended last; Add throws if the element already has a
                // KeyboardLayoutName attribute.
                element.Add(keyboardLayoutNameAttribute);
            }
            return ret;
        }
    }
}
