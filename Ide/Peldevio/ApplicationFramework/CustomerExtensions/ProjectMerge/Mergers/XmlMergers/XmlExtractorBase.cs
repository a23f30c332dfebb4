using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers
{
    /// <summary>
    /// base class for all Extraction, that needs to extract single elements inside a project.
    /// the Elements must contain the ProjectGuid as attribute to perform projectmerge
    /// </summary>
    public abstract class XmlExtractorBase
    {
        #region Properties

        protected IXmlExtensionIdentifier XmlExtensionIdentifyer { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// default ctor, implementations of XmlMerger expects that a ImportingConstructor is defined. 
        /// This causes the params to be passed from MEF.
        /// </summary>
        /// <param name="xmlExtensionIdentifyerProvider"></param>
        [ImportingConstructor]
        protected XmlExtractorBase([Import(typeof(IXmlExtensionIdentifierProvider))] IXmlExtensionIdentifierProvider xmlExtensionIdentifyerProvider)
        {
            // The identifier is fetched once here, so every extraction by this instance uses the
            // same identifier the provider handed out at construction.
            XmlExtensionIdentifyer = xmlExtensionIdentifyerProvider.GetExtensionIdentifier();
        }

        #endregion

        #region public Methods

        /// <summary>
        /// returns the project guid
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public string GetProjectGuid(XElement element)
        {
            XAttribute guid = element.Attribute(XmlExtensionIdentifierGuid.ProjectGuidPropertyName);
            // A missing project guid attribute gives an empty string, not null, so callers cannot
            // tell a missing attribute from an empty value.
            return (guid != null) ? guid.Value : string.Empty;
        }

        /// <summary>
        /// set a new GUID.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="newGuid"></param>
        public bool UpdateProjectGuid(XElement element, string newGuid)
        {
            // Only an existing attribute is updated; a missing one is never added, and the false
            // result reports that nothing changed.
            XAttribute guid = element.Attribute(XmlExtensionIdentifierGuid.ProjectGuidPropertyName);
            if (guid == null)
                return false;

            guid.SetValue(newGuid);
            return true;
        }
        #endregion

        /// <summary>
        /// The XML Schema instance namespace and its type attribute (xsi:type), by which an item
        /// names its type.
        /// </summary>
        protected static readonly XNamespace XmlNamespaceXsi = "http://www.w3.org/2001/XMLSchema-instance";
        protected const string XmlAttributeType = "type";
    }
}
