using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts FunctionKey XAML and designer files to the newer FunctionKey version.
    /// </summary>
    [XmlConverterVersion("1.20.252")]
    public class XamlFunctionKeyConverter : XamlConverter
    {
        /// <summary>
        /// The namespace of the screen window.
        /// </summary>
        public const string ScreenWindowNamespace = "Peldevio.ApplicationFramework.Controls.Screen";

        /// <summary>
        /// The assembly name of the screen window.
        /// </summary>
        public const string ScreenWindowAssembly = "Controls";

        /// <summary>
        /// The name of the local function keys.
        /// </summary>
        public const string LocalFunctionKeysName = "ScreenWindow.LocalFunctionKeys";

        /// <summary>
        /// The namespace for the FunctionKey.
        /// </summary>
        public const string FunctionKeyNamespace = "Peldevio.ApplicationFramework.Controls.FunctionKey";

        /// <summary>
        /// The assembly name of the FunctionKey.
        /// </summary>
        public const string FunctionKeyAssembly = "ControlsCF";

        /// <summary>
        /// The type name of the FunctionKey.
        /// </summary>
        public const string FunctionKeyTypeName = "FunctionKey";

        /// <summary>
        /// The name of the FunctionKey collection.
        /// </summary>
        public const string GlobalFunctionKeysName = "GlobalFunctionKeys";

        /// <summary>
        /// The name of the method information element.
        /// </summary>
        public const string ActionMethodInfoName = "ActionMethodInfo";

        /// <summary>
        /// The name of the event name attribute.
        /// </summary>
        public const string ActionEventName = "EventName";

        /// <summary>
        /// The name of the click event.
        /// </summary>
        public const string ClickActionName = "Click";

        /// <summary>
        /// The name of the key up event.
        /// </summary>
        public const string KeyUpActionName = "KeyUp";

        #region XmlConverter Implementation

        /// <inheritdoc/>
        protected override bool ConvertXaml(XDocument document)
        {
            // Only the first FunctionKey element found is removed, so a screen holding several
            // keeps the rest; the result is false when the screen had none.
            bool isConvertSuccessful = RemoveFunctionKeyElement(document);
            return isConvertSuccessful;
        }

        /// <inheritdoc/>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // The designer pass runs separately from the XAML pass and only rewrites event names;
            // it never removes elements.
            bool isConvertSuccessful = ConvertEventName(document);
            return isConvertSuccessful;
        }

        /// <summary>
        /// Removes the first FunctionKey element from the document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns><c>true</c> if an element was removed, <c>false</c> otherwise.</returns>
        private bool RemoveFunctionKeyElement(XDocument document)
        {
            XName functionKeyName = GetFullXamlTypeName(FunctionKeyNamespace, FunctionKeyAssembly, FunctionKeyTypeName);
            // Descendants searches the whole tree in document order, so a FunctionKey nested at
            // any depth counts and the earliest one is taken.
            XElement functionKeyElement = document.Descendants(functionKeyName).FirstOrDefault();
            if (functionKeyElement == null)
            {
                return false;
            }

            // Remove detaches the element together with its children and attributes from its
            // parent.
            functionKeyElement.Remove();
            return true;
        }

        /// <summary>
        /// Converts the event name.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns><c>true</c> if the convert event name was successful, <c>false</c> otherwise.</returns>
        private bool ConvertEventName(XDocument document)
        {
            // The search is scoped to the first element named after the event handler generator's
            // class; function keys outside it are left untouched.
            XElement functionKeysElement = document.Descendants(ToolConstants.ApplicationNamespaceName + EventHandlerCodeGenerator.ClassName)
                                                   .FirstOrDefault();
            if (functionKeysElement == null)
            {
                return false;
            }

            // ToList takes a snapshot, so the attribute edits below run over a fixed set of
            // elements.
            List<XElement> functionKeyElements = functionKeysElement.Descendants(ToolConstants.ApplicationNamespaceName + FunctionKeyTypeName).ToList();

            // An empty result reports false, just like a missing container, so the caller cannot
            // tell the two cases apart.
            if (!functionKeyElements.Any())
            {
                return false;
            }

            foreach (var functionKeyElement in functionKeyElements)
            {
                // Only direct ActionMethodInfo children are visited, not deeper descendants; every
                // matching child is updated, not just the first.
                foreach (var eventNameProperty in functionKeyElement.Elements(ToolConstants.ApplicationNamespaceName + ActionMethodInfoName))
                {
                    XAttribute eventNameAttrib = eventNameProperty.Attribute(ToolConstants.EmptyNamespace + ActionEventName);
                    // The comparison is exact and case-sensitive, so "click" or a missing
                    // EventName stays as it is and KeyUp entries are never touched.
                    if (eventNameAttrib == null || eventNameAttrib.Value != ClickActionName)
                    {
                        continue;
                    }

                    eventNameAttrib.Value = KeyUpActionName;
                }
            }

            // True is returned once function keys exist, even if none had a Click action to
            // change.
            return true;
        }

        #endregion
    }
}
