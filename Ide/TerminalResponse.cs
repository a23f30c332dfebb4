/*
 * Wraps a terminal's XML response. The command type is kept as an attribute on the root, and the
 * success and error texts on per-command child elements, while the file buffer and message type
 * are plain fields outside the XML. Both constructors pass the same document by reference to a
 * TerminalInfoAdapter, so the adapter and this object edit one document.
 */
using System;
using System.IO;
using System.Xml;

using Transfer.Communication;

sealed class TerminalResponse : ResponseDocumentBase, ITerminalResponse
{
    const string TypeKey = "Type";
    const string ResponseTypeKey = "ResponseType";
    const string CommandRootKey = "CommandRoot";
    const string SuccessMessageKey = "SuccessMessage";
    const string ErrorMessageKey = "ErrorMessage";
    readonly ITerminalInfoSubset terminalInfo;

    MemoryStream fileInMemory;
    MessageType responseMessageType;

    internal TerminalResponse()
    {
        // The document must exist before the adapter is created, because the adapter receives this
        // field by reference.
        document = CreateDocument();
        terminalInfo = new TerminalInfoAdapter(ref document);
    }

    internal TerminalResponse(ref XmlDocument xmlDocument) : base(ref xmlDocument) =>
        terminalInfo = new TerminalInfoAdapter(ref document);

    static XmlDocument CreateDocument()
    {
        XmlDocument             xmlDocument = new();
        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(StringTable.GetString(20627), StringTable.GetString(20655), null);
        // DocumentElement is still null here, so InsertBefore appends the declaration and the root
        // is appended after it.
        xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.DocumentElement);
        XmlElement xElement = xmlDocument.CreateElement(StringTable.GetString(20649));
        xmlDocument.AppendChild(xElement);
        return xmlDocument;
    }
    public XmlDocument GetDocument() => document;
    public CommandType Command
    {
        get => GetCommandType(StringTable.GetString(20669));
        set => SetCommandType(StringTable.GetString(20664), value);
    }
    public MemoryStream FileInMemory
    {
        get => fileInMemory;
        set => fileInMemory = value;
    }
    public MessageType ResponseMessageType
    {
        get => responseMessageType;
        set => responseMessageType = value;
    }
    internal ITerminalInfoSubset TerminalInfo => terminalInfo;

    public string SuccessMessage
    {
        get => GetCommandAttribute(CommandEnum.Success, StringTable.GetString(20659));
        set => SetCommandValue(CommandEnum.Success, ValueKind.Attribute, StringTable.GetString(20548), value);
    }
    public string Error
    {
        get => GetCommandAttribute(CommandEnum.Error, StringTable.GetString(20565));
        set => SetCommandValue(CommandEnum.Error, ValueKind.Attribute, StringTable.GetString(20584), value);
    }
    internal void SetCommandValue(CommandEnum command, ValueKind kind, string name, string value)
    {
        if (ResponseElement == null) return;
        string commandName = command.ToString();
        XmlElement element = FindCommandElement(commandName);
        if (element == null)
        {
            element = document.CreateElement(commandName);
            element.SetAttribute(StringTable.GetString(20603), commandName);
            // On a fresh document the root has no children, so FirstLeafElement is the root itself
            // and the command element becomes its child.
            FirstLeafElement.AppendChild(element);
        }
        // This runs even when the element already existed, so a second call with the Attribute
        // kind overwrites the value, while the Xml kind appends another child.
        ApplyCommandValue(command, kind, name, value);
    }
    internal string GetNodeAttribute(string type, string attributeName) => ((ResponseElement
    ?.SelectSingleNode(string.Format(StringTable.GetString(20598), type)) as XmlElement)
    ?.GetAttribute(attributeName) ?? "")
    ;
    /// <summary>
    /// Enum.Parse is case-sensitive and throws ArgumentException on an empty or unknown attribute
    /// value; only a missing root yields None.
    /// </summary>
    CommandType GetCommandType(string attributeName) => ResponseElement == null ? CommandType.None : (CommandType)Enum.Parse(typeof(CommandType), ResponseElement.GetAttribute(attributeName), false);
    void SetCommandType(string attributeName, CommandType                            value) => ResponseElement?.SetAttribute(attributeName, value.ToString());
    string GetCommandAttribute(CommandEnum      command, string                     attributeName)
    {
        XmlElement      element = FindCommandElement(command.ToString());
        string       result = element?.GetAttribute(attributeName) ?? "";
        return result;
    }
    XmlElement FindCommandElement(string commandName) => ResponseElement?.SelectSingleNode(string.Format(StringTable.GetString(20485), commandName)) as XmlElement;
    void       ApplyCommandValue(CommandEnum command, ValueKind kind, string name, string value)
    {
        switch (kind)
        {
        // Attribute values go through SetTypedAttribute, which finds or creates its element by the
        // command name under the root; any kind other than these two cases is ignored.
        case ValueKind.Attribute:
            SetTypedAttribute(command.ToString(), name, value);
            return;

        case ValueKind.Xml:
            AppendXmlElement(command.ToString(), name, value);
            return;
        }
    }
    void AppendXmlElement(string commandName, string name, string innerXml)
    {
        if (ResponseElement == null) return;
        XmlElement xElement = document.CreateElement(name);
        xElement.SetAttribute(StringTable.GetString(20500), name);
        // InnerXml parses the text as an XML fragment and throws XmlException if it is malformed.
        xElement.InnerXml = innerXml;
        // If no command element exists, the new element is built but never attached.
        FindCommandElement(commandName)?.AppendChild(xElement);
    }
}
