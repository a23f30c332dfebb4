/*
 * Rewrites action bindings in designer files so that they call the screen manager's
 * close-current-screen command. ConvertDesigner first stores the root's UIElement.CommandBindings
 * child in _designElement and requires its x:Type to contain the Screen type name. It then selects
 * every UIElement.CommandBindings element typed as ActionMethodInfo and hands them to
 * ConvertAllRelevantElements. That method rewrites only the elements whose designer-converter
 * attribute names the command-binding converter. The result is true when at least one element
 * matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.292")]
    public class XamlCloseScreenWithServiceActionConverter : XamlConverter
    {
        /// <summary>
        /// Set by ConvertDesigner and read by IsObjectAScreenModel, so the property is only valid
        /// after the assignment and null check there.
        /// </summary>
        private XElement _designElement;


        private bool IsObjectAScreenModel
        {
            get
            {
                // The Type attribute in the XAML 2006 namespace is the x:Type; a missing attribute
                // yields null and therefore false.
                var value = _designElement.Attribute(XName.Get("Type", "http://schemas.microsoft.com/winfx/2006/xaml"))?.Value;
                // Substring match, so any type name containing "Screen", such as "ScreenModel",
                // also passes.
                return value != null && value.Contains(typeof(Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen).Name);
            }
        }



        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Only a direct child of the root is checked; returning false here also keeps
            // IsObjectAScreenModel from reading a null element.
            _designElement = document.Root.Element("UIElement.CommandBindings");
            if (_designElement == null)
            {
                return false;
            }
            if (!IsObjectAScreenModel)
            {
                return false;
            }

            var descendants = document.Descendants(XName.Get("UIElement.CommandBindings"));
            // Deferred query, enumerated again by Any and by the foreach in
            // ConvertAllRelevantElements.
            var elements = descendants.Where(x => XamlScreenActionsConverter.IsObjectAnActionMethodInfo(x));

            return ConvertAllRelevantElements(elements);
        }


        private bool ConvertAllRelevantElements(IEnumerable<XElement> elements)
        {
            var hasElements = elements.Any();
            if (!hasElements)
            {
                return false;
            }

            var result = false;

            foreach (var element in elements)
            {
                var attaProp = element.Attribute("CommandManager.CommandBindings.DesignerConverter");
                // Requires an exact, case-sensitive match; elements with a missing or different
                // converter value are left unchanged.
                if (attaProp != null && attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.CommandBindingDesignerConverter")
                {
                    ConvertActionMethodInformation(element);
                    // Set even if the rewrite below threw and was swallowed.
                    result = true;
                }
            }

            return result;
        }


        private void ConvertActionMethodInformation(XElement element)
        {
            try
            {
                if (element != null)
                {
                    // Each attribute set here must already exist; a missing one throws, and the
                    // catch leaves the earlier attributes already rewritten.
                    element.Attribute("Command").Value = $"{typeof(IScreenManager).FullName}+CloseCurrentScreenCommand";

                    element.Attribute("CommonSerializableDesignAttributes.CommandResourceKeyName").Value = "CloseCurrentScreen";

                    CreateAttributeIfItNotExistsAndSetValue(element, "CommonSerializableDesignAttributes.IsShownOnPropertyGrid", true);

                    var oldDesignerConverter = element.Attribute("CommandManager.CommandBindings.DesignerConverter");
                    // Once replaced, the value no longer matches the check in
                    // ConvertAllRelevantElements, so running the conversion again skips this
                    // element.
                    oldDesignerConverter.Value = ReferenceType.None.ToString();
                    CreateAttributeIfItNotExistsAndSetValue(element, "CommonSerializableDesignAttributes.DoNotRemove", true);
                }
            }
            catch (Exception e)
            {
                // Silent
            }
        }

    }
}
