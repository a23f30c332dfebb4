/*
 * Base for wrappers around an XML response document. It holds the document, caches its root
 * element on first use, and offers lookup and upsert helpers that format an XPath from
 * string-table patterns and run SelectSingleNode against that root. Getters return an empty string
 * rather than null when an element or attribute is missing. The Ensure and Set helpers create and
 * append an element only when the lookup finds none.
 */
using System;
using System.Xml;

using Transfer.Communication;

abstract class ResponseDocumentBase
{
    internal const string ElementAttributeXPathFormat = "{0}[@{1}=\"{2}\"]";
    internal const string TypeXPathFormat = "//*[@Type='{0}']";
    protected XmlDocument document;
    protected XmlElement rootElement;
    internal ResponseDocumentBase() {}
    /// <summary>
    /// Stores the caller's document, so edits made through this object appear in that same
    /// document.
    /// </summary>
    internal ResponseDocumentBase(ref XmlDocument xmlDocument) => document = xmlDocument;
    internal virtual XmlElement ResponseElement
    {
        get
        {
            // The root is cached once it is non-null, so a root element replaced later in the
            // document is not picked up.
            if (document != null && rootElement == null) rootElement = document.DocumentElement;
            return rootElement;
        }
    }
    /// <summary>
    /// Follows first children down to the deepest node; for example
    /// &lt;R&gt;&lt;A&gt;&lt;B/&gt;&lt;/A&gt;&lt;/R&gt; yields B. A root without children yields
    /// the root itself, and a chain ending in a text node yields null.
    /// </summary>
    protected XmlElement FirstLeafElement
    {
        get
        {
            if (document == null || ResponseElement == null) return null;

            if (!ResponseElement.HasChildNodes) return ResponseElement;
            XmlNode firstChild = ResponseElement.FirstChild;

            while (firstChild.HasChildNodes) firstChild = firstChild.FirstChild;
            return firstChild as XmlElement;
        }
    }
    internal string GetAttributeFromMatch(XmlElement parent, string elementName, string attributeName, string attributeValue, string resultAttribute)
    {
        XmlElement match = FindElementByAttribute(parent, elementName, attributeName, attributeValue, true);
        // GetAttribute returns an empty string for a missing attribute and the ?? covers a missing
        // match, so callers never get null.
        string              result = match?.GetAttribute(resultAttribute) ?? "";
        return result;
    }
    internal string GetElementAttribute(string type, string attributeName)
    {
        XmlElement element = ResponseElement == null ? null : FindElementByType(type);
        string       result = element?.GetAttribute(attributeName) ?? "";
        return result;
    }
    /// <summary>
    /// ResponseElement is dereferenced without a null check, so the document must have a root
    /// before this is called.
    /// </summary>
    internal XmlElement FindElementByType(string type) => ResponseElement
        .SelectSingleNode(string.Format(StringTable.GetString(20527), type)) as XmlElement
    ;
    internal string GetChildAttribute(string childPath, string attributeName)
    {
        XmlElement xmlElement = ResponseElement;
        XmlNode    xmlNode    = xmlElement == null ? null : xmlElement.SelectSingleNode(StringTable.GetString(20542) + childPath);
        string     xml        = (xmlNode as XmlElement)?.GetAttribute(attributeName) ?? "";
        return xml;
    }
    internal XmlElement FindElementWithin(string elementName, string attributeName, string attributeValue, bool caseSensitive) => ResponseElement == null ? null : FindElementByAttribute(ResponseElement, elementName, attributeName, attributeValue, caseSensitive);
    internal XmlElement FindElementByAttribute(XmlElement parent, string elementName, string attributeName, string attributeValue, bool caseSensitive)
    {
        if (parent == null) return null;
        // Only the searched value is lowercased, so a case-insensitive search matches only stored
        // values that are themselves lowercase; a null value throws here.
        string value = caseSensitive ? attributeValue : attributeValue.ToLower();
        return parent.SelectSingleNode(string.Format(StringTable.GetString(20529), elementName, attributeName, value)) as XmlElement;
    }
    internal XmlElement FindAndEnsureElement(string parentName, string parentAttribute, string parentValue, string elementName, string attributeName, string attributeValue, bool caseSensitive)
    {
        if (ResponseElement == null) return null;
        // If no parent matches, the null parent makes EnsureAttributeElement fall back to the
        // root.
        XmlElement parent = ResponseElement.SelectSingleNode(string.Format(StringTable.GetString(21470), parentName, parentAttribute, parentValue)) as XmlElement;
        return EnsureAttributeElement(parent, elementName, attributeName, attributeValue, caseSensitive);
    }
    internal XmlElement EnsureAttributeElement(XmlElement parent, string elementName, string attributeName, string attributeValue, bool caseSensitive)
    {
        string value = caseSensitive ? attributeValue : attributeValue.ToLower();
        XmlElement container = parent ?? ResponseElement;
        if (container == null) return null;
        XmlElement xmlElement = container.SelectSingleNode(string.Format(StringTable.GetString(21484), elementName, attributeName, value)) as XmlElement;
        if (xmlElement == null)
        {
            xmlElement = document.CreateElement(elementName);
            // When caseSensitive is false the stored value is the lowercased one, so later
            // case-insensitive lookups find it.
            xmlElement.SetAttribute(attributeName, value);
            container.AppendChild(xmlElement);
        }
        return xmlElement;
    }
    internal void SetTypedAttribute(string elementName, string attributeName, string value)
    {
        if (ResponseElement == null) return;
        XmlElement     xmlElement = ResponseElement.SelectSingleNode(string.Format(StringTable.GetString(21500), elementName)) as XmlElement;
        if (xmlElement == null)
        {
            xmlElement = document.CreateElement(elementName);
            // A new element carries its own name in an attribute taken from the string table, and
            // is appended directly under the root.
            xmlElement.SetAttribute(StringTable.GetString(21387), elementName);
            ResponseElement.AppendChild(xmlElement);
        }
        xmlElement.SetAttribute(attributeName, value);
    }
    /// <summary>
    /// Needs a non-null root; if no element matches, nothing is set.
    /// </summary>
    internal void SetAttributeOnMatch(string elementName, string matchAttribute, string matchValue, string attributeName, string value) => (ResponseElement
    .SelectSingleNode(string.Format(StringTable.GetString(21382), elementName, matchAttribute, matchValue)) as XmlElement)
    ?.SetAttribute(attributeName, value);

    internal void SetElementAttribute(XmlElement element, string attributeName, string value) => element?.SetAttribute(attributeName, value);
}
