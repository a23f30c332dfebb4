/*
 * Renames the untitled project recorded in a fixed project file under the given folder. It loads
 * the XML, checks the name attribute of the project element, and saves the file back only when
 * that name begins with the old untitled prefix; false means the file was left unchanged.
 */
using System.IO;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Renames the default untitled project when upgrading a project.
    /// </summary>
    [XmlConverterVersion("1.2.359")]
    public class EPCToPCProjectConverter : XmlConverter
    {
        #region XmlConverter Implementation

        /// <inheritdoc/>
        protected override bool ConvertTerminal(string folderPath)
        {
            const string defaultProjectName = "UntitledPeldevioProject.xml";
            string defaultProjectPath = Path.Combine(folderPath, defaultProjectName);
            // Whitespace is preserved so the rewritten file keeps its existing layout apart from
            // the changed value.
            XDocument document = XDocument.Load(defaultProjectPath, LoadOptions.PreserveWhitespace);
            XAttribute nameAttribute = document.Root.Element(ToolConstants.ProjectElementName).Attribute(ToolConstants.ProjectAttributeName);
            if (nameAttribute == null)
            {
                return false;
            }

            var nameData = nameAttribute.Value.ToString();
            if (string.IsNullOrEmpty(nameData))
            {
                return false;
            }

            if (!nameData.StartsWith("UntitledProject"))
            {
                return false;
            }

            // The whole value is replaced, so any suffix is dropped: "UntitledProject2" also
            // becomes "UntitledPeldevioProject".
            nameAttribute.Value = "UntitledPeldevioProject";
            document.Save(defaultProjectPath);
            return true;
        }
        #endregion
    }
}
