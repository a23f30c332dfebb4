using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Defines the xaml converter for EventHandlerInfo objects.
    /// </summary>
    [XmlConverterVersion("1.20.215")]
    public class XamlEventHandlerInfoConverter : XamlConverter
    {
        /// <summary>
        /// The namespace of an event handler object.
        /// </summary>
        public const string EventHandlerInfoNamespace = "Peldevio.ApplicationFramework.Common.Xaml.Serializer";

        /// <summary>
        /// The assembly name.
        /// </summary>
        public const string EventHandlerInfoAssembly = "CommonIde";

        /// <summary>
        /// The type name.
        /// </summary>
        public const string EventHandlerInfoTypeName = "EventHandlerInfo";

        /// <summary>
        /// Converts the XAML.
        /// </summary>
        /// <param name="document">The XAML document.</param>
        /// <returns>If the XAML has been changed.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // Retypes stored EventHandlerInfo elements to the current type and drops the namespace
            // declaration no longer used; its result is returned unchanged.
            return this.ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(
                EventHandlerInfoTypeName,
                EventHandlerInfoNamespace,
                EventHandlerInfoAssembly,
                typeof(Peldevio.ApplicationFramework.Common.Xaml.Serializer.EventHandlerInfo),
                document);
        }
    }
}
