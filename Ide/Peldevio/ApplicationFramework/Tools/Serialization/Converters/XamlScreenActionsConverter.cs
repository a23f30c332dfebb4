/*
 * Upgrades action bindings in both XAML and designer files. ConvertXaml takes every
 * CommandManager.CommandBindings element without type filtering. ConvertDesigner takes only the
 * OwnedCommandBinding elements whose x:Type names ActionMethodInfo. Both feed
 * ConvertAllRelevantElements, which dispatches on the DesignerConverter value: open-screen, popup
 * and button converters become service actions keyed by an ActionServices method, macro converters
 * become macro actions, and screen-action converters get an object path provider. The result is
 * true when any element matched one of these five values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;


namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.808")]
    public class XamlScreenActionsConverter : XamlConverter
    {
        /// <summary>
        /// Public and static because the close-screen converter reuses it; the check is a substring
        /// match on the x:Type value, so a missing attribute gives false.
        /// </summary>
        public static bool IsObjectAnActionMethodInfo(XElement element)
        {
            var value = element.Attribute(XName.Get("Type", "http://schemas.microsoft.com/winfx/2006/xaml"))?.Value;
            return value != null && value.Contains(typeof(ActionMethodInfo).Name);
        }

        protected override bool ConvertXaml(XDocument document)
        {
            // Unlike ConvertDesigner, no ActionMethodInfo filter is applied, so every element
            // found here reaches the dispatcher.
            XName shapeName = GetFullXamlTypeName("CommandManager.CommandBindings", "", "UIElement");
            var descendants = document.Descendants(shapeName);
            
            return ConvertAllRelevantElements(descendants);
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var descendants = document.Descendants(XName.Get("OwnedCommandBinding"));
            var elements = descendants.Where(x => IsObjectAnActionMethodInfo(x));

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
                var attaProp = element.Attribute("DesignerConverter");
                if (attaProp != null)
                {
                    // Each branch ends with continue, so an element is rewritten at most once.
                    if (attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.OpenScreenWithServiceActionDesignerConverter")
                    {
                        ConvertActionMethodInformation(element, nameof(ActionServices.OpenScreenWithService), ActionService.IsC5ServiceAction);
                        result = true;
                        continue;
                    }

                    if (attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.AddPopupScreenActionDesignerConverter")
                    {
                        ConvertActionMethodInformation(element, nameof(ActionServices.AddPopupScreenWithService), ActionService.IsC5ServiceAction);
                        result = true;
                        continue;
                    }

                    if (attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.ButtonActionDesignerConverter")
                    {
                        ConvertActionMethodInformation(element, nameof(ActionServices.RunServiceAction), ActionService.IsC5ServiceAction);
                        result = true;
                        continue;
                    }

                    if (attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.MacroElementDesignerConverter")
                    {
                        var methodInfoAttribute = element.Attribute("CommandResourceKeyMethodInfo");
                        // A macro already marked as a service action is left as it is, yet it
                        // still counts as converted; otherwise the converter string itself is
                        // passed as the method name and the reference type becomes IsMacroAction.
                        if (methodInfoAttribute == null || methodInfoAttribute.Value != ActionService.IsC5ServiceAction)
                        {
                            ConvertActionMethodInformation(element, "Engine|Peldevio.ApplicationFramework.Tools.Action.MacroElementDesignerConverter", ActionService.IsMacroAction);
                        }
                        result = true;
                        continue;
                    }

                    if (attaProp.Value == "Engine|Peldevio.ApplicationFramework.Tools.Action.ScreenActionDesignerConverter")
                    {
                        // The DesignerConverter value is not replaced here, so later runs match
                        // this element again; the helper overwrites rather than duplicates, so
                        // repeating it gives the same result.
                        AddScreenInstanceObjectPathProvider(element);
                        result = true;
                    }
                }
            }

            return result;
        }


        private void AddScreenInstanceObjectPathProvider(XElement element)
        {
            // The assembly-qualified name carries the assembly identity along with the full type
            // name.
            var providerTypeName = typeof(ScreenInstanceObjectPathProvider).AssemblyQualifiedName;

            // An existing attribute is overwritten and a missing one is added, which keeps one
            // ObjectPathProvider per element.
            var objectPathProvider = element.Attribute("ObjectPathProvider");
            if (objectPathProvider != null)
            {
                objectPathProvider.Value = providerTypeName;
            }
            else
            {
                objectPathProvider = new XAttribute("ObjectPathProvider", providerTypeName);
                element.Add(objectPathProvider);
            }

            // Ensures DesignerConverter exists with a non-empty value, defaulting to "None".
            var designerConverter = element.Attribute("DesignerConverter");
            if (designerConverter == null)
            {
                designerConverter = new XAttribute("DesignerConverter", "None");
                element.Add(designerConverter);
            }
            else if (String.IsNullOrEmpty(designerConverter.Value))
            {
                designerConverter.Value = "None";
            }
        }

        /// <summary>
        /// The third argument is written to the ReferenceType attribute; it does not set an image.
        /// </summary>
        private void ConvertActionMethodInformation(XElement designFileXElement, string resourceFileKey, string imageName)
        {
            try
            {
                if (designFileXElement == null)
                {
                    return;
                }

                // Every converted action gets the same key name, IScreenManager's RefreshCommand,
                // and only the method-name attribute tells them apart.
                designFileXElement.Attribute("CommonSerializableDesignAttributes.CommandResourceKeyName").Value = String.Format("{0}+RefreshCommand", typeof(IScreenManager).FullName);
                designFileXElement.Attribute("CommonSerializableDesignAttributes.CommandResourceKeyMethodName").Value = resourceFileKey;
                designFileXElement.Attribute("ReferenceType").Value = imageName;

                if (designFileXElement.Attribute("CommonSerializableDesignAttributes.RefreshImageName") != null)
                {
                    // Attributes(...).Remove() drops every RefreshImageName attribute on the
                    // element.
                    designFileXElement.Attributes("CommonSerializableDesignAttributes.RefreshImageName").Remove();
                }

                // If any of the attributes above is missing, a NullReferenceException is swallowed
                // and the element keeps whatever was already written.
                CreateAttributeIfItNotExistsAndSetValue(designFileXElement, "CommonSerializableDesignAttributes.IsShownOnPropertyGrid", true);
            }
            catch (Exception e)
            {
                // Silent
            }
        }
    }
}
