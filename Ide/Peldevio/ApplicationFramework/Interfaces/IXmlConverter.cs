using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Converter registered with the XML converter service. Each method converts one kind of
    /// project file.
    /// </summary>
    public interface IXmlConverter
    {
        /// <summary>
        /// Cenverts pj to PROJECTVersion.pj and saves it to the disk. Expects .backup files to ge
        /// created during the process but does not delete them at the end.
        /// </summary>
        /// <param name="folderPath">The folder path without '\' at the end</param>
        /// <param name="document">Parsed but not converted XmlDocument</param>
        /// <returns>Succesful if True, failure or cancel if False</returns>
        bool ConvertProject(string folderPath, XDocument document);

        /// <summary>
        /// Converts .dat to PROJECTVersion.dat and saves it to the disk. Expects .backup files to ge
        /// created during the process but does not delete them at the end.
        /// </summary>
        /// <param name="folderPath">The folder path without '\' at the end</param>
        /// <returns>Succesful if True, failure or cancel if False</returns>
        bool ConvertTerminal(string folderPath);

        /// <summary>
        /// Converts .scn to PROJECTVersion.scn and saves it to the disk. Expects .backup files to ge
        /// created during the process but does not delete them at the end.
        /// </summary>
        /// <param name="folderPath">The folder path without '\' at the end</param>
        /// <param name="document">Parsed but not converted XmlDocument</param>
        /// <returns>Succesful if True, failure or cancel if False</returns>
        bool ConvertDesigner(string folderPath, XDocument document);

        /// <summary>
        /// Converts .xaml to the latest version.
        /// </summary>
        /// <param name="document">Parsed but not converted XmlDocument</param>
        /// <returns>Succesful if True, failure or cancel if False</returns>
        bool ConvertXaml(XDocument document);

        /// <summary>
        /// Converts the cross reference files to the latest version.
        /// </summary>
        bool ConvertCrossReferenceFiles(IEnumerable<string> criFileNames);

        /// <summary>
        /// Converts the type reference files to the latest version.
        /// </summary>
        bool ConvertTypeReferenceFiles(IEnumerable<string> trFileNames);

        /// <summary>
        /// Converts a configuration file to the latest version.
        /// </summary>
        bool ConvertConfigurationFile(string folderPath, XDocument document);
    }
}
