using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    /// <summary>
    /// File access used by the web server converter, kept behind an interface so it can be
    /// replaced.
    /// </summary>
    internal interface IWebServerConverterFileAccess
    {
        /// <summary>
        /// Removes the web sites under the given folder.
        /// </summary>
        void RemoveWebSites(string vStudioFolder);

        /// <summary>
        /// Checks whether a web server web site exists that matches the filter.
        /// </summary>
        bool WebServerWebSiteInVSExists(string filter);

        /// <summary>
        /// Copies the source file to the target path.
        /// </summary>
        void CopyFile(string source, string target);

        /// <summary> Reads file from given path and places it into new xmldocument. </summary>
        /// <param name="path">File path from which to read xml.</param>
        /// <param name="document">XDocument containing read data</param>
        /// <returns>True if file is succesfully loaded and false if file is not XML file</returns>
        bool TryReadAndParseProjectFile(string path, out XDocument document);
    }
}
