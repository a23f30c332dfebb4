using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    /// <summary>
    /// Defines a dom implementation of the System.Xaml.XamlNamespaceManager class, that 
    /// maintains a XmlNamespaceManager of the xaml document to load
    /// </summary>
    public class DomXamlNamespaceManager : XamlNamespaceManager
    {
        private readonly XmlNamespaceManager xmlNamespaceManager;

        /// <summary>
        /// Initializes a new instance of the DomXamlNamespaceManager class.
        /// </summary>
        /// <param name="xamlDocument">Xaml document to load</param>
        public DomXamlNamespaceManager(XmlDocument xamlDocument)
        {
            // Sharing the document's NameTable lets prefixes and URIs be atomized against the same
            // strings the loaded DOM already uses.
            this.xmlNamespaceManager = new XmlNamespaceManager(xamlDocument.NameTable);
            this.LoadNamespaces(xamlDocument);
        }

        /// <summary>
        /// When implemented in a derived class, returns all of the XML namespace prefixes that are registered by this instance of the System.Xaml.XamlNamespaceManager.
        /// </summary>
        /// <returns>returns a collection of the registered XML namespace prefixes, or an empty IEnumerable</returns>
        public override IEnumerable<string> GetPrefixes()
        {
            // Enumerating XmlNamespaceManager also yields its predefined prefixes ("xml", "xmlns"
            // and the empty default prefix), so the result is never empty even when the document
            // declares nothing.
            foreach (string prefix in this.xmlNamespaceManager)
            {
                yield return prefix;
            }
        }

        /// <summary>
        /// Gets the prefix associated with the specified XML namespace.
        /// </summary>
        /// <param name="xamlNamespace">XML namespace to check.</param>
        /// <returns>The prefix associated with the specified XML namespace, or null if none exists.</returns>
        public override string LookupPrefix(string xamlNamespace)
        {
            return this.xmlNamespaceManager.LookupPrefix(xamlNamespace);
        }

        /// <summary>
        /// Gets the XML namespace associated with the specified XML namespace prefix.
        /// </summary>
        /// <param name="prefix">Prefix to check.</param>
        /// <returns>The XML namespace associated with the specified prefix, or null if none exists.</returns>
        public override string LookupNamespace(string prefix)
        {
            return xmlNamespaceManager.LookupNamespace(prefix);
        }

        /// <summary>
        /// Determines whether the specified prefix is registered by this instance of the XamlNamespaceManager.
        /// </summary>
        /// <param name="prefix">The prefix to check</param>
        /// <returns>true if the prefix is specified; otherwise, false.</returns>
        public override bool HasPrefix(string prefix)
        {
            // HasNamespace checks only the current scope, which is the only scope this class ever
            // uses, since it never pushes a new one.
            return this.xmlNamespaceManager.HasNamespace(prefix);
        }

        /// <summary>
        /// Registers a namespace and prefix for use by this instance of the System.Xaml.XamlNamespaceManager.
        /// </summary>
        /// <param name="prefix">The prefix to add</param>
        /// <param name="xamlNamespace">The XML namespace URI to add</param>
        public override void AddNamespace(string prefix, string xamlNamespace)
        {
            this.xmlNamespaceManager.AddNamespace(prefix, xamlNamespace);
        }

        private void LoadNamespaces(XmlDocument xamlDocument)
        {
            var navigator = xamlDocument.CreateNavigator();
            // Only the first element in document order, the root, is read, so namespace
            // declarations that appear first on nested elements are not registered.
            navigator.MoveToFollowing(XPathNodeType.Element);

            // ExcludeXml leaves out the built-in xml prefix, so only namespaces declared in the
            // document (and the default one, if declared) are registered here.
            foreach (var ns in navigator.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml))
            {
                // Goes through the overridable AddNamespace, so a derived class that overrides it
                // also sees the namespaces loaded from the root.
                this.AddNamespace(ns.Key, ns.Value);
            }
        }
    }
}
