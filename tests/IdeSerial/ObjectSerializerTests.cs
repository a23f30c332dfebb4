using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;
using Xunit;

namespace Tests.IdeSerial
{
    public class ObjectSerializerTests
    {
        // The factory as ObjectSerializationTool registers it: design-time XML through the non-encrypting strategy.
        private static IObjectSerializer CreateSerializer()
        {
            var encryptionStrategyFactory = new EncryptionStrategyFactory();
            encryptionStrategyFactory.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlNonEncryptionStrategyDesigntime());
            IObjectSerializerFactoryLightIde factory = new ObjectSerializerFactoryIde(new LazyWrapper<IEncryptionStrategyFactory>(() => encryptionStrategyFactory));
            return factory.GetSerializer();
        }

        [Fact]
        public void AnItemSavedToAFileIsReadBackWithItsValues()
        {
            string file = Path.GetTempFileName();
            try
            {
                var options = new TagImportOptions { SelectedModuleIndex = 3, CurrentPath = @"C:\Tags\plant.csv" };

                CreateSerializer().SerializeToFile(options, file);
                var read = (TagImportOptions)CreateSerializer().DeseralizeFile(file);

                Assert.Equal(3, read.SelectedModuleIndex);
                Assert.Equal(@"C:\Tags\plant.csv", read.CurrentPath);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AListPropertyIsReadBackItemByItem()
        {
            var settings = new SymbolSettings(new List<string> { "Symbols", "Pumps" });
            var serializer = CreateSerializer();

            var read = (SymbolSettings)serializer.DeseralizeString(serializer.SerializeToString(settings));

            Assert.Equal(new[] { "Symbols", "Pumps" }, read.SymbolFolders);
        }

        [Fact]
        public void AnEntryWithoutValueIsLeftOutAndTheOthersAreReadBack()
        {
            var folders = new Dictionary<string, string> { { "Symbols", null }, { "Pumps", @"C:\Symbols\Pumps" } };
            var serializer = CreateSerializer();

            var read = (Dictionary<string, string>)serializer.DeseralizeString(serializer.SerializeToString(folders));

            Assert.Equal(new Dictionary<string, string> { { "Pumps", @"C:\Symbols\Pumps" } }, read);
        }
    }
}
