using System.Collections.Specialized;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// A component file of the component library: shown under its file name without extension.
    /// </summary>
    public class ComponentInfo : IComponentInfo
    {
        private readonly string m_Folder;

        public ComponentInfo(string fullFileName)
        {
            m_Folder = Path.GetDirectoryName(fullFileName);
            FileName = Path.GetFileName(fullFileName);
            DisplayName = Path.GetFileNameWithoutExtension(fullFileName);
        }

        public string DisplayName { get; set; }

        public string FileName { get; set; }

        public string FullFileName => Path.Combine(m_Folder, FileName);

        public void CopyToClipboard()
        {
            System.Windows.Forms.Clipboard.SetFileDropList(new StringCollection { FullFileName });
        }

        public void Delete()
        {
            File.Delete(FullFileName);
        }
    }
}
