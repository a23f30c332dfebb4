using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Xunit;

namespace Tests.IdeSerial
{
    public class ProjectConversionTests
    {
        private const string OldProjectFile =
            "<PeldevioItem><Object Name=\"Project\" /></PeldevioItem>";

        [Fact]
        public void AProjectFileOfAnOlderVersionIsConvertedByTheConvertersNewerThanIt()
        {
            var manager = new XmlConverterManager();
            manager.RegisterConverter(new AddScreenCacheDefaultToProjectFileConverter());
            var document = XDocument.Parse(OldProjectFile);

            bool converted = manager.ApplyConverters(new Version(2, 20), c => c.ConvertProject(string.Empty, document));

            Assert.True(converted);
            Assert.Equal("true", document.Root.Element("Object").Attribute("ScreenCacheDefault").Value);
            Assert.Equal(new Version(2, 21, 42), manager.LastConverterVersion);
        }

        [Fact]
        public void AProjectFileSavedAtTheConvertersOwnVersionIsLeftAsItIs()
        {
            var manager = new XmlConverterManager();
            manager.RegisterConverter(new AddScreenCacheDefaultToProjectFileConverter());
            var document = XDocument.Parse(OldProjectFile);

            bool converted = manager.ApplyConverters(new Version(2, 21, 42), c => c.ConvertProject(string.Empty, document));

            Assert.False(converted);
            Assert.Null(document.Root.Element("Object").Attribute("ScreenCacheDefault"));
        }

        [Fact]
        public void TheStorageProviderNameOfAnOlderProjectBecomesTheDisplayNameOfItsStorageSettings()
        {
            var document = XDocument.Parse(
                "<Project xmlns:s=\"urn:Peldevio.ApplicationFramework.Serializer\">" +
                "<Peldevio.ApplicationFramework.Tools.ProjectManager.Project s:_Type=\"Peldevio.ApplicationFramework.Tools.ProjectManager.Project, Tools\" StorageProviderName=\"SQLite Database\" />" +
                "</Project>");

            bool converted = ((IXmlConverter)new StorageProviderSettingsConverter()).ConvertProject(string.Empty, document);

            Assert.True(converted);
            var settings = document.Descendants("StorageProviderSettings").Elements("ViewModels").Single();
            Assert.Equal("SQLite Database", (string)settings.Attribute("DisplayName"));
        }

        [Fact]
        public void AScreenOfTheTerminalStoredAt1360By768IsWidenedTo1366By768()
        {
            var folder = Path.Combine(Path.GetTempPath(), "terminal-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string terminalFile = Path.Combine(folder, "Terminal.xml");
                File.WriteAllText(terminalFile, "<Terminal><Windows><Object FilePath=\"Screens/Screen1.xaml\" ScreenSize=\"1360,768\" /></Windows></Terminal>");

                ((IXmlConverter)new X2BaseScreenResolutionChangeConverter()).ConvertTerminal(folder);

                Assert.Equal("1366,768", (string)XDocument.Load(terminalFile).Root.Element("Windows").Element("Object").Attribute("ScreenSize"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
