using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class SerializedDesignerExtractor : ISerializedDesignerExtractor
    {
        private readonly IObjectSerializerFactoryIde _objectSerializerFactory;

        public SerializedDesignerExtractor(IObjectSerializerFactoryIde objectSerializerFactory)
        {
            _objectSerializerFactory = objectSerializerFactory;
        }

        /// <summary>
        /// Tries to extract the designer information from an xdocument, where the objects have
        /// been serialized.
        /// </summary>
        /// <param name="documentObject">The object to check.</param>
        /// <returns>The designer class attributes found.</returns>
        private static XAttribute[] GetDesignerAttributesFromDocumentObject(XDocument documentObject)
        {
            var xNamespace = (XNamespace)"http://schemas.microsoft.com/winfx/2006/xaml";
            // Only the root's direct children in the project namespace are searched. The x:Class
            // attribute is accepted with or without the XAML namespace.
            var result = documentObject.Root.Elements(ApplicationVariables.PROJECT_NAMESPACE).Attributes()
                .Where(a => a.Name == xNamespace + "Class" || a.Name == "Class");

            // An element with no class attribute at all is treated as an invalid document rather
            // than giving an empty result.
            if (result.FirstOrDefault() == null)
                throw new ApplicationException("Invalid object.");

            return result.ToArray();
        }
    }
}
