using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Adds a ScreenCacheDefault attribute in the Peldevio file and sets it to true
    /// </summary>
    [XmlConverterVersion("2.21.42")]
    public class AddScreenCacheDefaultToProjectFileConverter : XmlConverter
    {
        private const string PeldevioItem = "PeldevioItem";
        private const string ObjectElement = "Object";
        private const string ScreenCacheDefault = "ScreenCacheDefault";
        private const bool ScreenCacheDefaultInitialValue = true;

        /// <summary>
        /// Converts the project file
        /// </summary>
        /// <param name="folderPath">Project folder path</param>
        /// <param name="document">Project file Document</param>
        /// <returns>True when conversion for the specified document is successful, false otherwise</returns>
		protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // Returns false when the root is not PeldevioItem, when it has no Object child, or
            // when the attribute already exists, so rerunning is harmless.
            return ConvertPeldevioElement(document);
        }

        private bool ConvertPeldevioElement(XDocument document)
        {
            var peldevioElement = document.Element(PeldevioItem);
            if (peldevioElement == null)
            {
                return false;
            }

            var objectElement = peldevioElement.Element(ObjectElement);
            if (objectElement == null)
            {
                return false;
            }

            // An existing value is left alone whether it is true or false.
            if (objectElement.Attribute(ScreenCacheDefault) != null)
            {
                return false;
            }

            // XAttribute formats the bool as "true", not "True".
            var newScreenCacheDefaultAttribute = new XAttribute(ScreenCacheDefault, ScreenCacheDefaultInitialValue);
            objectElement.Add(newScreenCacheDefaultAttribute);

            return true;
        }
    }
}
