/*
 * Finds action properties whose action attribute is Close Screen and rewrites the close-screen
 * action element nested in each so it closes the screen. UpdateCloseActions finds the properties
 * and reports whether any matched, and UpdateCloseScreenAction edits the first nested close-screen
 * action element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.30.470")]
    public class XamlScreenCloseActionsConverter : XamlConverter
    {
        private const string CloseScreenActionName = "Close Screen";

        protected override bool ConvertXaml(XDocument document)
        {
            return UpdateCloseActions(document) ? true : false;
        }

        /// <summary>
        /// Update the close actions - update the CloseScreenAction so that it closes the screen
        /// </summary>
        /// <param name="document">The XAML document</param>
        /// <returns>True if any close screen action was updated, otherwise false</returns>
        protected bool UpdateCloseActions(XDocument document)
        {
            XName name = GetFullXamlTypeName(legacyEditorsActionsActionNamespace, ActionProperty);
            List<XElement> properties = document.Descendants(name).ToList();
            // A document with no action properties returns false at once.
            if (properties.Count == 0)
            {
                return false;
            }

            bool actionUpdated = false;
            foreach (XElement property in properties)
            {
                // Find the ActionName
                XAttribute actionAttribute = property.Attribute(ActionProperty);
                if (actionAttribute != null && actionAttribute.Value == CloseScreenActionName)
                {
                    UpdateCloseScreenAction(property);
                    // Set on a name match alone, so the method returns true even when
                    // UpdateCloseScreenAction finds nothing to edit.
                    actionUpdated = true;
                }
            }

            return actionUpdated;
        }

        #region Actions

        private void UpdateCloseScreenAction(XElement actionProperty)
        {
            var name = GetFullXamlTypeName(legacyActionsCloseScreenActionNamespace, CloseScreenActionXamlName);
            // First throws when no such element exists, and a missing attribute throws on Value;
            // the catch swallows both. If CloseMethod is cleared but ScreenCloseBehavior is
            // missing, the cleared value stays.
            try
            {
                XElement element = actionProperty.Descendants(name).First();
                element.Attribute(CloseMethod).Value = string.Empty;
                element.Attribute(ScreenCloseBehavior).Value = ScreenCloseBehaviorClose;
            }
            catch (Exception)
            {
                // nothing to update for CloseScreenAction
            }
        }

        #endregion Actions
    }
}
