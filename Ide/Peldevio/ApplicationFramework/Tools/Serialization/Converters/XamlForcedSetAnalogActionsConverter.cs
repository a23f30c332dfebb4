/*
 * Corrects the action-type values stored on analog read and write actions and on action expression
 * trees. ConvertXaml finds the analog read and analog write action elements by their full XAML
 * type names and rewrites each one's type attribute from the program type name to the variable
 * type name. ConvertDesigner instead walks Action and ActionMethodInfo elements and rewrites the
 * type attribute of their type child elements from the old property value to the new one. Both
 * paths share FixActionTypeProperty and report a change only when at least one attribute value was
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.Tools.Action;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Xaml converter for forcing all analog expression inside actions to 
    /// be their proper action type.
    /// </summary>
    [XmlConverterVersion("1.20.348")]
    public class XamlForcedSetAnalogActionsConverter : XamlConverter
    {
        private bool SetAnalogActions(XDocument document)
        {
            XName analogReadActionXamlName = GetFullXamlTypeName(
                XamlActionsConstants.AnalogActionReadNamespace,
                XamlActionsConstants.ActionAssembly,
                XamlActionsConstants.AnalogActionReadTypeName);

            List<XElement> analogReadActionElements = document.Descendants(analogReadActionXamlName).ToList();

            bool isChanged = false;

            // Read actions carrying the program type name are switched to the variable type name;
            // the write actions below get the same treatment with their own pair of names.
            if (this.FixActionTypeProperty(
                XamlActionsConstants.AnalogActionReadProgramTypeName,
                XamlActionsConstants.AnalogActionReadVariableTypeName,
                analogReadActionElements))
            {
                isChanged = true;
            }

            XName analogWriteActionXamlName = GetFullXamlTypeName(
                XamlActionsConstants.AnalogActionWriteNamespace,
                XamlActionsConstants.ActionAssembly,
                XamlActionsConstants.AnalogActionWriteTypeName);

            List<XElement> analogWriteActionElements = document.Descendants(analogWriteActionXamlName).ToList();

            // This runs even when the read pass already changed something, so both kinds of action
            // are always checked.
            if (this.FixActionTypeProperty(
                XamlActionsConstants.AnalogActionWriteProgramTypeName,
                XamlActionsConstants.AnalogActionWriteVariableTypeName,
                analogWriteActionElements))
            {
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Converts the XAML.
        /// </summary>
        /// <param name="document">The XAML document.</param>
        /// <returns>
        /// If the XAML has been changed.
        /// </returns>
        protected override bool ConvertXaml(XDocument document)
        {
            return SetAnalogActions(document);
        }

        /// <summary>
        /// Converts the designer file.
        /// </summary>
        /// <param name="folderPath">The folder being converted.</param>
        /// <param name="document">The XAML document.</param>
        /// <returns>
        /// If the XAML has been changed.
        /// </returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            bool isChanged = ReplaceActionTypeText(document);

            return isChanged;
        }

		/// <summary>
		/// Replaces the action type text property in the expression tree with the
		/// updated type name.
		/// </summary>
		/// <param name="doc">The XAML document.</param>
		/// <returns>If the document changed.</returns>
		private bool ReplaceActionTypeText(XDocument doc)
		{
            bool changed = false;

            // Both replacements run independently; the result is true if either one changed an
            // element.
            if (this.ReplaceActionTypeText(doc, typeof(Action.Action), XamlActionsConstants.OldActionTypePropertyName, XamlActionsConstants.ActionTypePropertyName))
            {
                changed = true;
            }

            if (this.ReplaceActionTypeText(doc, typeof(ActionMethodInfo), XamlActionsConstants.OldMethodInfoTypePropertyName, XamlActionsConstants.MethodInfoTypePropertyName))
            {
				changed = true;
            }

            return changed;
		}

		private bool ReplaceActionTypeText(XDocument doc, Type type, string oldTypeValue, string newTypeValue)
		{
            bool changed = false;
			// type.Name converts to an XName with no namespace, so only unqualified elements named
			// exactly Action or ActionMethodInfo are found; ToList fixes the set before any edit.
			foreach (XElement actioninfo in doc.Descendants(type.Name).ToList())
			{
				// Only direct child elements named ActionTypeElementName are examined, not deeper
				// descendants.
				if (this.FixActionTypeProperty(oldTypeValue, newTypeValue, actioninfo.Elements(XamlActionsConstants.ActionTypeElementName)))
				{
					changed = true;
				}
			}

			return changed;
		}

		/// <summary>
		/// The comparison is exact and case-sensitive; elements lacking the attribute or holding
		/// any other value are left alone, and elements already holding the new name count as
		/// unchanged.
		/// </summary>
		private bool FixActionTypeProperty(string oldTypeName, string newTypeName, IEnumerable<XElement> elementEnumeration)
		{
			bool changed = false;

			foreach (XElement typeNameElement in elementEnumeration)
			{
				XAttribute sourceProperty = typeNameElement.Attribute(XamlActionsConstants.ActionTypeElementName);
				if (sourceProperty != null)
				{
					if (sourceProperty.Value == oldTypeName)
					{
						typeNameElement.Attribute(XamlActionsConstants.ActionTypeElementName).Value = newTypeName;
						changed = true;
					}
				}
			}

			return changed;
		}
    }
}
