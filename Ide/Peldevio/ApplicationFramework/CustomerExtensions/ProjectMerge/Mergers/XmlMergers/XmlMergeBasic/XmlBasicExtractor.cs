/*
 * Queries and edits XML documents whose collection items are Group elements under an element named
 * by the collection property name. Every collection query searches descendants by that name, so it
 * must be set first, either by the two-argument constructor or by SetCollectionPropertyName.
 * Deciding whether an element is template, extension or unspecified is left to
 * XmlExtensionIdentifyer from the base class. Most methods return lazy LINQ queries, so their
 * results reflect the document at the moment they are enumerated.
 */
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// Extractor for reading XML files which use the XElements:IObject base class
    /// </summary>
    [Export(typeof(IXmlBasicExtractor))]
    public class XmlBasicExtractor : XmlExtractorBase, IXmlBasicExtractor
    {
        /// <summary>
        /// Mutable: a call to SetCollectionPropertyName changes the collection that every later
        /// query on this instance reads.
        /// </summary>
        private string _collectionPropertyName;

        /// <summary>
        /// Leaves the collection property name null until SetCollectionPropertyName is called.
        /// </summary>
        [ImportingConstructor]
        public XmlBasicExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifyerProvider) : base(xmlExtensionIdentifyerProvider)
        {
        }

        public XmlBasicExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifyerProvider, string collectionPropertyName) : this(xmlExtensionIdentifyerProvider)
        {
            _collectionPropertyName = collectionPropertyName;
        }

        private string CollectionPropertyName => _collectionPropertyName;

        /// <summary>
        /// Sets the name of the collection property.
        /// </summary>
        /// <param name="collectionPropertyName">Name of the collection property.</param>
        public void SetCollectionPropertyName(string collectionPropertyName)
        {
            _collectionPropertyName = collectionPropertyName;
        }

        /// <summary>
        /// Gets the name of a IXElement.
        /// </summary>
        /// <param name="xElement">The app control element.</param>
        /// <returns></returns>
        public string GetName(XElement xElement)
        {
            // An element without a Name attribute gives an empty string, so all unnamed items
            // share the same key.
            return xElement.Attribute(IX_ElementConstants.AttributeName)?.Value
                   ?? string.Empty;
        }

        public IEnumerable<XElement> GetAllCollectionItems(XDocument xmlDoc)
        {
            // Descendants matches at any depth, so Group children of every element with the
            // collection name are returned. The query is deferred and runs again each time it is
            // enumerated.
            var allAlarmAppCtrlProps = xmlDoc
                .Descendants(CollectionPropertyName)
                .Elements(IX_ElementConstants.Group);
            return allAlarmAppCtrlProps;
        }
        public IEnumerable<XElement> GetAllNonTemplateCollectionItems(XDocument xmlDoc)
        {
            // Uses the same test as the template query, inverted, so each item lands in exactly
            // one of the two results.
            return GetAllCollectionItems(xmlDoc).Where(s => XmlExtensionIdentifyer.IsTemplateElement(s) == false);
        }
        public IEnumerable<XElement> GetAllTemplateCollectionItems(XDocument xmlDoc)
        {
            return GetAllCollectionItems(xmlDoc).Where(s => XmlExtensionIdentifyer.IsTemplateElement(s));
        }

        /// <summary>
        /// Gets the CollectionElement
        /// </summary>
        /// <param name="xmlDoc">The XmlDoc.</param>
        /// <param name="createIfAbsent">if set to <c>true</c> [create if absent].</param>
        /// <returns></returns>
        [NotNull]
        public XElement GetCollectionElement(XDocument xmlDoc, bool createIfAbsent)
        {
            // SingleOrDefault throws InvalidOperationException when more than one element has the
            // collection name.
            var collection = xmlDoc
                .Descendants(CollectionPropertyName)
                .SingleOrDefault();
            // Returns null when no collection exists and createIfAbsent is false.
            if (collection == null && createIfAbsent)
            {
                var rootObjectElement = GetRootObjectElement(xmlDoc);
                // The new empty collection element is appended as the last child of the root
                // object element.
                collection = new XElement(CollectionPropertyName);
                rootObjectElement.Add(collection);
            }
            return collection;
        }

        public bool IsTemplateOrUnspecifiedElement(XElement element)
        {
            return XmlExtensionIdentifyer.IsTemplateOrUnspecifiedElement(element);
        }

        public XElement GetRootObjectElement(XDocument xmlDoc)
        {
            // If the Root element is missing, Element returns null and the chained call throws
            // NullReferenceException.
            return xmlDoc.Element(IX_ElementConstants.Root).Element(IX_ElementConstants.RootIObject);
        }

        public void SetDesignerGuidToExtension(XDocument xmlDoc)
        {
            XmlExtensionIdentifyer.ChangeToExtensionElement(GetRootObjectElement(xmlDoc));
        }

        /// <summary>
        /// returns the attribute value with the given attribute name of the given element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public string GetAttribteValue(XElement element, XName attributeName)
        {
            var attribute = element.Attribute(attributeName);
            // Gives null for a missing attribute, unlike GetName, which gives an empty string.
            return attribute?.Value;
        }

        public IEnumerable<string> GetObjectAttributeValues(IEnumerable<XElement> elements, XName attributeName)
        {
            // Yields one value per element, in order, with null for any element that lacks the
            // attribute.
            return elements.Select(s =>
            {
                var attribut = s.Attribute(attributeName);
                return attribut?.Value;
            });
        }

        public bool IsExtensionDesigner(XDocument xmlDoc)
        {
            return XmlExtensionIdentifyer.IsExtensionElement(GetRootObjectElement(xmlDoc));
        }
    }
}
