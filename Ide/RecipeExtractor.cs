/*
 * Decides whether a recipe XML file belongs to an extension. It finds the first items element
 * typed as a recipe and asks the extension identifier inherited from XmlExtractorBase to classify
 * it.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.RecipeXml;
using Peldevio.ApplicationFramework.Tools.Recipe;

[Export(typeof (IRecipeExtractor))]
internal class RecipeExtractor : XmlExtractorBase, IRecipeExtractor
{
    [ImportingConstructor]
    public RecipeExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider) :
        base(xmlExtensionIdentifierProvider)
    {
    }

    public bool IsExtensionRecipe(XmlFileInfo recipeFile)
    {
        XNamespace xmlNamespace = FileInfo.PeldevioNamespace;
        // The xsi type attribute is matched by prefix against Recipe's full type name, so any type
        // string that begins with that name qualifies.
        XElement extendedRecipeType =
            recipeFile.XmlFile.Descendants(xmlNamespace + FileInfo.ItemsXMLElementName)
                .FirstOrDefault(
                    s => s.Attribute(XmlNamespaceXsi + XmlAttributeType).Value.StartsWith(typeof(Recipe).ToString()));

        if (extendedRecipeType == null)
        {
            return false;
        }

        return XmlExtensionIdentifyer.IsExtensionElement(extendedRecipeType);
    }
}
