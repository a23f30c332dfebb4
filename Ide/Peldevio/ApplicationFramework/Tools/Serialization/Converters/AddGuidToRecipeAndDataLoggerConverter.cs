/*
 * Stamps a new Guid attribute on each recipe and data logger component in a designer document that
 * lacks one. ConvertDesigner walks every element, keeps those whose Name attribute in the Metro
 * namespace passes IsValidComponent, and returns true if at least one Guid was added.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml.Linq;

    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Need sorting")]
    [XmlConverterVersion("2.20.1583.0")]
    public class AddGuidToRecipeAndDataLoggerConverter : XmlConverter
    {
        private const string RecipeNamespace = "Peldevio.ApplicationFramework.Tools.Recipe.Recipe";
        private const string DataLoggerNamespace = "Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger";
        private const string GuidAttribute = "Guid";

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var changed = false;
            XNamespace xNamespace = UriConstants.MetroNamespace;

            foreach (var symbol in document.Descendants().Where(e => IsValidComponent(e.Attribute(xNamespace + "Name"))))
            {
                // Components that already have a Guid keep it, so a second run adds nothing and
                // returns false.
                if (symbol.Attribute("Guid") == null)
                {
                    symbol.SetAttributeValue("Guid", Guid.NewGuid());
                    changed = true;
                }
            }

            return changed;
        }

        private static bool IsValidComponent(XAttribute attribute)
        {
            if (attribute == null)
            {
                return false;
            }

            // Only the text before the first colon is compared, so the recipe type name followed
            // by ":Main" still matches; a value without a colon is compared whole.
            var id = attribute.Value.Split(':')[0];

            return id.Equals(RecipeNamespace) || id.Equals(DataLoggerNamespace);
        }
    }
}
