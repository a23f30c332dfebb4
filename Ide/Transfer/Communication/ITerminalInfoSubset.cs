using System.Collections.Generic;
using System.Xml;

namespace Transfer.Communication
{
    /// <summary>
    /// What a terminal reports before a transfer: its platform and identity, its project folder and
    /// the files and packages already on it.
    /// </summary>
    public interface ITerminalInfoSubset
    {
        bool IsPc { get; }

        bool IsWindowsCe { get; }

        string TerminalBrandId { get; }

        string TerminalHardwareId { get; }

        string TargetPath { get; }

        string TargetProjectPath { get; }

        string ActiveIme { get; }

        IEnumerable<string> InstalledCabs { get; }

        bool HasFileInfo { get; }

        XmlElement GetProjectFolderElement(string targetPath);

        XmlElement GetFolderElement(string folderPath);

        IEnumerable<string> GetFiles(XmlElement folderElement);

        string GetFileDate(XmlElement folderElement, string fileName);
    }
}
