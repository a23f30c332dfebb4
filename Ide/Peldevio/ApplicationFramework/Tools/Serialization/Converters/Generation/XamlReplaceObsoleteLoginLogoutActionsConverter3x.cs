/*
 * Rewrites the obsolete LDAPLogin and LDAPLogout actions on Peldevio buttons in a XAML document to
 * their switch-domain counterparts. UpdateBinding finds every button element of the
 * presentation-namespace type anywhere in the document. It hands them to
 * UpdateObsoleteLoginLogoutActions, which changes the action value and stamps the login-action
 * attribute on each button it rewrites.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    internal class XamlReplaceObsoleteLoginLogoutActionsConverter3x : IXamlConverter
    {
        /// <summary>
        /// Keys are matched with the default, case-sensitive comparer, so an action of "ldaplogin"
        /// is not replaced.
        /// </summary>
        private readonly Dictionary<string, string> obsoleteActionsReplacementDictionary = new Dictionary<string, string>
        {
            { "LDAPLogin", "LDAPLoginFromSwitchDomain" },
            { "LDAPLogout", "LDAPLogoutFromSwitchDomain" }
        };

        public void Convert(XamlConversionContext conversionContext)
        {
            UpdateBinding(conversionContext.XmlDocument);
        }

        public bool UpdateBinding(XDocument doc)
        {
            XName xamlButtonType = XamlConverter.GetFullXamlTypeName(XmlSerializationConstants.XAMLPeldevioButtonInstanceElement,
                XmlSerializationConstants.XAMLPresentationClassNamespacePrefix,
                XmlSerializationConstants.PeldevioApplicationFrameworkClassNamespace);

            // Only Peldevio button elements in the presentation namespace are matched, wherever they
            // sit in the document.
            var buttonColorBindings = doc.Descendants(xamlButtonType);

            UpdateObsoleteLoginLogoutActions(buttonColorBindings);

            // Returns true whether or not any button was changed.
            return true;
        }

        private void UpdateObsoleteLoginLogoutActions(IEnumerable<XElement> buttonElement)
        {
            foreach (XElement element in buttonElement)
            {
                XAttribute action = element.Attribute(XmlSerializationConstants.XAMLActionAttribute);
                string actionText = action?.Value;

                // A missing or empty action attribute is skipped before the lookup; buttons with
                // any other action keep it and get no login-action attribute.
                if (!string.IsNullOrEmpty(actionText) && obsoleteActionsReplacementDictionary.ContainsKey(actionText))
                {
                    element.Attribute(XmlSerializationConstants.XAMLActionAttribute).Value = obsoleteActionsReplacementDictionary[actionText];
                    // SetAttributeValue adds the attribute or overwrites an existing one.
                    element.SetAttributeValue(XmlSerializationConstants.XamlPeldevioLoginActionAttribute,XmlSerializationConstants.XamlPeldevioLoginActionValue);
                }
            }
        }
    }
}
