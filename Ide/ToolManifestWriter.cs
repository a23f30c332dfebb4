/*
 * Writes an XML manifest of tool types: a Tools root with one Tool element per type, holding its
 * module file name and full type name. WriteManifest calls header, tools and footer in that order
 * on one writer; disposing it flushes and closes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

internal class ToolManifestWriter
{
    private const string ToolsElement = "Tools";
    private const string ToolElement = "Tool";
    private const string FileNameElement = "FileName";
    private const string ObjectTypeNameElement = "ObjectTypeName";

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    public void WriteManifest(string path, IEnumerable<Type> toolTypes)
    {
        try
        {
            XmlWriterSettings settings = CreateSettings();
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                WriteHeader(writer);
                WriteTools(toolTypes, writer);
                WriteFooter(writer);
            }
        }
        catch (Exception exception)
        {
            // Every failure, from opening the path to reading a type's assembly, is rethrown with
            // the original exception kept as the inner one.
            throw new ApplicationException("Could not create configuration xml file!", exception);
        }
    }

    private static void WriteFooter(XmlWriter writer)
    {
        // Closes the Tools root opened in WriteHeader, so the footer must follow the header.
        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    private static void WriteTools(IEnumerable<Type> toolTypes, XmlWriter writer)
    {
        foreach (Type toolType in toolTypes)
        {
            WriteTool(writer, toolType);
        }
    }

    private static void WriteTool(XmlWriter writer, Type toolType)
    {
        writer.WriteStartElement("Tool");
        // FileName holds the module file name and ObjectTypeName the type name, as the runtime's tool reader reads them.
        writer.WriteElementString(FileNameElement, toolType.Assembly.ManifestModule.Name);
        writer.WriteElementString(ObjectTypeNameElement, toolType.FullName);
        writer.WriteEndElement();
    }

    private static void WriteHeader(XmlWriter writer)
    {
        writer.WriteStartDocument();
        writer.WriteStartElement("Tools");
    }

    private static XmlWriterSettings CreateSettings()
    {
        // OmitXmlDeclaration keeps WriteStartDocument from emitting a declaration line, and Indent
        // puts each element on its own line.
        return new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true, NewLineOnAttributes = true };
    }
}
