/*
 * Performs the file system work WebServerConverter needs inside a project directory: loading the
 * root component file, moving a preset site folder, writing the settings file and deleting
 * obsolete files.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    using System.IO;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Common.Constants;

    internal class WebServerConverterFileAccess : IWebServerConverterFileAccess
    {
        public void WriteAllText(string projectDirectory, string text)
        {
            File.WriteAllText(Path.Combine(projectDirectory, WebServerConverter.WebServerSettingsName), text);
        }

        public void RemoveObsoleteFiles(string projectDirectory)
        {
            // File.Delete does not throw when a file is absent, so projects without either
            // settings file pass through without error.
            File.Delete(Path.Combine(projectDirectory, "WebServerHtmlParserSettings.xml"));
            File.Delete(Path.Combine(projectDirectory, "CommunicationServerSettings.xml"));
        }

        public bool PathExists(string projectDirectory)
        {
            var presetPath = Path.Combine(projectDirectory, "WebSite", DirectoryConstants.WebSiteFolderName);
            var defaultPath = Path.Combine(projectDirectory, "WebSite", "WebSite");

            // Besides testing for the preset folder, this moves it to WebSite\WebSite and returns
            // true only when the move took place; Directory.Move throws if the destination already
            // exists.
            if (Directory.Exists(presetPath))
            {
                Directory.Move(presetPath, defaultPath);
                return true;
            }

            return false;
        }

        public bool TryGetRootComponentFile(string projectDirectory, out XDocument rootComponent)
        {
            var filePath = Path.Combine(projectDirectory, WebServerConverter.RootComponentFileName);

            if (File.Exists(filePath) == false)
            {
                rootComponent = null;
                return false;
            }

            // XDocument.Load throws on malformed XML, and the exception propagates out of Convert.
            rootComponent = XDocument.Load(filePath);
            return true;
        }
    }
}
