/*
 * Sets PreloadAtStartup to false on every screen designer reference found as a DefinitionReference
 * under a Template under another DefinitionReference, and reports whether any such attribute
 * existed.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.20.2173")]
    // Converter that disables the legacy setting <c>PreloadAtStartup</c> for all screens.
    internal sealed class DisableAllScreensSetToPreloadAtStartupConverter : XamlConverter
    {
        private const string controlNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        
        private const string screenDesignerProjectItem = "Peldevio.ApplicationFramework.Tools.ProjectManager.ScreenDesignerProjectItem";

        /// <inheritdoc/>
        protected override bool ConvertProject(string origFile, XDocument xDocument)
        {
            bool fileChanges = false;

            foreach (XElement screenDesignerElement in xDocument.Descendants("DefinitionReference")
                .Descendants("Template").Descendants("DefinitionReference"))
            {
                // TypeName is read in the serializer namespace, while PreloadAtStartup below is
                // read without a namespace; the prefix test lets type names followed by further
                // text still qualify.
                var typeNameAttr = screenDesignerElement.Attribute(XName.Get("TypeName", controlNamespace));
                if (typeNameAttr != null && typeNameAttr.Value.StartsWith(screenDesignerProjectItem))
                {
                    var preloadAtStartupAttr = screenDesignerElement.Attribute(XName.Get("PreloadAtStartup"));
                    if (preloadAtStartupAttr != null)
                    {
                        preloadAtStartupAttr.SetValue(false);
                        // Marked as a change even when the attribute already held false, so any
                        // present attribute makes the method return true.
                        fileChanges = true;
                    }
                }
            }

            return fileChanges;
        }
    }
}
