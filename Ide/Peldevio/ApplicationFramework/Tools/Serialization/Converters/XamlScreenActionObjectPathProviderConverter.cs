/*
 * Points the object path provider of selected screen actions at ScreenInstanceObjectPathProvider.
 * ConvertScreenActions picks out action elements whose name attribute equals a fixed value, using
 * the full type name from GetFullXamlTypeName. It passes each one to SetObjectPathProvider, and
 * ConvertXaml maps the outcome onto avq.aabx(0) or avq.aabx(1).
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
    using System;
    using System.Linq;
    using System.Xml.Linq;



    [XmlConverterVersion("1.40.470")]
    public class XamlScreenActionObjectPathProviderConverter : XamlConverter {
        private const string ShowScreenActionName = "Show Screen";

        private const string ObjectPathProviderName = "ObjectPathProvider";

        /// <summary>
        /// Actual implementation of converting for this converter.
        /// </summary>
        /// <param name="document">Xaml document that need to be converted.</param>
        /// <returns>It returns true if conversion done, otherwise false.</returns>
        protected override bool ConvertXaml(XDocument document) {
            if (!this.ConvertScreenActions(document)) {
                return avq.aabx(0) != 0;
            }
            return avq.aabx(1) != 0;
        }

        private bool ConvertScreenActions(XDocument document) {
            var actionTypeName = XamlConverter.GetFullXamlTypeName(avn.aabt(47784), avn.aabt(47746), avn.aabt(47748));
            // ToList materializes the matches, so Count can be checked and the loop edits the tree
            // without enumerating Descendants lazily. Actions without the name attribute are
            // filtered out by the null test.
            var actionElements = (from actionElement in document.Descendants(actionTypeName)
                let nameAttribute = actionElement.Attribute(avn.aabt(47869))
                where ((nameAttribute != null) && (nameAttribute.Value == avn.aabt(47856)))
                select actionElement).ToList();
            if (actionElements.Count == 0) {
                return avq.aabx(0) != 0;
            }
            bool converted = avq.aabx(0) != 0;
            // The flag is reassigned for every matched action, because SetObjectPathProvider
            // reports no result.
            foreach (var actionElement in actionElements) {
                this.SetObjectPathProvider(actionElement);
                converted = avq.aabx(1) != 0;
            }

            return converted;
        }

        private void SetObjectPathProvider(XElement actionElement) {
            XAttribute providerAttribute;
            string providerType;
            var providerElementName = XamlConverter.GetFullXamlTypeName(avn.aabt(47852), avn.aabt(47814), avn.aabt(47672));
            try {
                // First throws InvalidOperationException when the action has no provider
                // descendant. The empty catch then swallows it, and that action is left unchanged.
                var providerElement = actionElement.Descendants(providerElementName).First();
                providerAttribute = providerElement.Attribute(avn.aabt(47663));
                // The assembly-qualified name is stored so the provider type can be resolved
                // outside this assembly. A missing attribute is created with it, and an existing
                // one is overwritten, whatever its old value.
                providerType = typeof(Peldevio.ApplicationFramework.Tools.Action.ScreenInstanceObjectPathProvider).AssemblyQualifiedName;
                if (providerAttribute == null) {
                    providerAttribute = new XAttribute(avn.aabt(47663), providerType);
                    providerElement.Add(providerAttribute);
                } else
                    providerAttribute.Value = providerType;
            }
            catch (Exception) {
            }
        }
    }
}
