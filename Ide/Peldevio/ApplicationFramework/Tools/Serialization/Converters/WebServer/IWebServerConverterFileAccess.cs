using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    /// <summary>
    /// File access used by the web server converter, kept behind an interface so it can be
    /// replaced.
    /// </summary>
    internal interface IWebServerConverterFileAccess
    {
        // The members WebServerConverter calls (the class implements these; the earlier list
        // RemoveWebSites/WebServerWebSiteInVSExists/CopyFile/TryReadAndParseProjectFile had no caller).
        void WriteAllText(string projectDirectory, string text);

        void RemoveObsoleteFiles(string projectDirectory);

        bool PathExists(string projectDirectory);

        bool TryGetRootComponentFile(string projectDirectory, out XDocument rootComponent);
    }
}
