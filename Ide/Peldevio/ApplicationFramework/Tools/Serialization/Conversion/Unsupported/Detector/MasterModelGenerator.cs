namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    using System.Linq;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Finds the tagged controls (elements carrying the object tags attribute) of a project.
    /// </summary>
    internal static class MasterModelGenerator
    {
        /// <summary>
        /// True when an element of the project's hierarchy carries a non-empty tags attribute.
        /// </summary>
        public static bool DoesTaggedControlExist(IProjectDocument projectDocument)
        {
            return projectDocument?.Document != null
                && projectDocument.Document.Descendants(XmlSerializationConstants.XamlElementHierarchy)
                    .Any(x => !string.IsNullOrEmpty((string)x.Attribute(XmlSerializationConstants.XamlPeldevioObjectTags)));
        }
    }
}
