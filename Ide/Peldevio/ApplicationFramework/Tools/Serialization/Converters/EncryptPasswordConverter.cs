/*
 * Convert gathers the document, the Store attribute name and three element identifiers, and passes
 * them to EncryptXmlAttributeInDocument. That method returns false without reading its arguments,
 * and Convert discards the result, so the project document is left unchanged.
 */
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter to encrypt unencrypted passwords
    /// <remarks>
    /// We do not converting the password anymore because we do not save passwords as plain text.
    /// </remarks>
    /// </summary>
    internal class EncryptPasswordConverter: IProjectConverter
    {
        private const string VncServerSettingsPassword = "Peldevio.ApplicationFramework.Tools.VncServer.VncServerSettings";
        private const string VncViewOnlyPassword = "VncViewOnlyPassword";
        private const string VncFullAccessPassword = "VncFullAccessPassword";

        public void Convert(ProjectConversionContext context)
        {
            var doc = context.XmlDocument;
            var attributeName = DataSourceContainerConstantsXml.Store;
            var searchConditions = new[]
                {
                    VncServerSettingsPassword,
                    VncViewOnlyPassword,
                    VncFullAccessPassword
                };
            EncryptXmlAttributeInDocument(doc, attributeName, searchConditions);
        }

        /// <summary>
        /// The params array lets callers pass identifiers one by one or, as Convert does, as one
        /// array.
        /// </summary>
        protected bool EncryptXmlAttributeInDocument(XDocument document, string xmlAttributeName, params string[] xmlElementIdentifier)
        {
            // The default for bool is false, and the document is not read or modified.
            return default;
        }
    }
}
