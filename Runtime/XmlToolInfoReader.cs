/*
 * Reads tool descriptors from XML. Each Tool element becomes a ToolInfo whose Name is its FileName
 * child and whose Value is its ObjectTypeName child, kept in document order. The file overload
 * parses the file first and then uses the XDocument overload.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Core.Utilities.Assertion;

internal sealed class XmlToolInfoReader : IDescriptorReader
{
    #region XML Constants

    internal const string ToolsElementName = "Tools";
    internal const string ToolElementName = "Tool";
    internal const string FileNameElementName = "FileName";
    internal const string ObjectTypeNameElementName = "ObjectTypeName";

    #endregion

    private static IEnumerable<IDescriptor> ReadTools(string xmlFile)
    {
        Assert.IsTrue(File.Exists(xmlFile), "The condition cannot be false");

        var tools = new List<IDescriptor>();

        // Get Tools from XML file
        XDocument doc;
        // DTDs are rejected and no external resources are resolved; whitespace-only text is
        // dropped while reading.
        var settings = new XmlReaderSettings
        {
            DtdProcessing = DtdProcessing.Prohibit,
            XmlResolver = null,
            IgnoreWhitespace = true
        };
        using (var reader = XmlReader.Create(xmlFile, settings))
        {
            doc = XDocument.Load(reader);
        }
        tools.AddRange(ReadTools(doc));

        return tools;
    }

    private static IEnumerable<IDescriptor> ReadTools(XDocument xmlDoc)
    {
        IDescriptor info = null;
        ICollection<IDescriptor> xmlTools = new LinkedList<IDescriptor>();

        // Descendants matches Tool elements at any depth, and only those without a namespace. For
        // example, a Tool whose FileName is A.dll and whose ObjectTypeName is N.T yields one
        // descriptor with Name A.dll and Value N.T.
        foreach (var xElem in xmlDoc.Descendants(ToolElementName))
        {
            info = new ToolInfo();
            // If a Tool element lacks either child, Element returns null, so reading Value throws
            // NullReferenceException.
            info.Name = xElem.Element(FileNameElementName).Value;
            info.Value = xElem.Element(ObjectTypeNameElementName).Value;
            xmlTools.Add(info);
        }
        return xmlTools;
    }

    [DebuggerStepThrough]
    IEnumerable<IDescriptor> IDescriptorReader.ParseDescriptors(string xmlFile)
    {
        return ReadTools(xmlFile);
    }

    [DebuggerStepThrough]
    IEnumerable<IDescriptor> IDescriptorReader.ParseDescriptors(XDocument xmlDoc)
    {
        return ReadTools(xmlDoc);
    }
}
