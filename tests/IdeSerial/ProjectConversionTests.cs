using System;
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
    }
}
