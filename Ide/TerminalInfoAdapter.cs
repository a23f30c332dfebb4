using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Transfer.Communication;

/// <summary>
/// Reads a terminal info response: the Osver element names the platform and the active input
/// method, BM_Version the brand and hardware, DirectoryInfo the project folder with its folders and
/// files (name and date attributes), UninstallCab the installed packages.
/// </summary>
sealed class TerminalInfoAdapter : ResponseDocumentBase, ITerminalInfoSubset
{
    const string NameKey = "name";
    const string FolderKey = "Folder";
    const string FileKey = "File";
    const string DateKey = "date";

    internal TerminalInfoAdapter(ref XmlDocument xmlDocument) : base(ref xmlDocument)
    {
    }

    public bool IsPc => GetElementAttribute(nameof(CommandEnum.Osver), "platform") == "PC";

    public bool IsWindowsCe => GetElementAttribute(nameof(CommandEnum.Osver), "platform") == "WindowsCE";

    public string TerminalBrandId => GetElementAttribute(nameof(CommandEnum.BM_Version), "brand");

    public string TerminalHardwareId => GetElementAttribute(nameof(CommandEnum.BM_Version), "hardware");

    public string TargetPath => GetElementAttribute(nameof(CommandEnum.DirectoryInfo), "path");

    public string TargetProjectPath => GetElementAttribute(nameof(CommandEnum.DirectoryInfo), "project");

    public string ActiveIme => GetElementAttribute(nameof(CommandEnum.Osver), "ime");

    public IEnumerable<string> InstalledCabs => ChildNames(ResponseElement == null ? null : FindElementByType(nameof(CommandEnum.UninstallCab)));

    public bool HasFileInfo => ResponseElement != null && FindElementByType(nameof(CommandEnum.DirectoryInfo))?.HasChildNodes == true;

    public XmlElement GetProjectFolderElement(string targetPath) => GetFolderElement(targetPath);

    public XmlElement GetFolderElement(string folderPath) => FindElementWithin(FolderKey, NameKey, folderPath, false);

    public IEnumerable<string> GetFiles(XmlElement folderElement) => ChildNames(folderElement);

    public string GetFileDate(XmlElement folderElement, string fileName) => GetAttributeFromMatch(folderElement, FileKey, NameKey, fileName, DateKey);

    static IEnumerable<string> ChildNames(XmlElement element) =>
        element == null ? Enumerable.Empty<string>() : element.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute(NameKey)).ToList();
}
