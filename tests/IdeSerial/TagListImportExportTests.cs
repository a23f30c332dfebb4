using System.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Xunit;

namespace Tests.IdeSerial
{
    public class TagListImportExportTests
    {
        [Fact]
        public void ATagListImportedFromATextFileIsExportedAgainAsItWasRead()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                string source = Path.Combine(directory, "Tags.txt");
                string copy = Path.Combine(directory, "TagsAgain.txt");
                var lines = new[]
                {
                    "Name,DataType,Address,Description",
                    "Speed,INT16,40001,\"Motor, left\"",
                    "Running,BIT,00001,Run",
                };
                File.WriteAllLines(source, lines);

                IImportModule import = new TextImportModule();
                import.FileName = source;
                var tags = import.Import(ImportExportHeaderTypes.CsvWithHeader);

                Assert.Equal(2, tags.Count);
                Assert.Equal("INT16", tags[0]["DataType"]);
                Assert.Equal("Motor, left", tags[0]["Description"]);
                Assert.Equal("00001", tags[1]["Address"]);

                IExportModule export = new TextExportModule();
                export.FileName = copy;
                export.Properties = import.Properties;
                Assert.True(export.Export(tags, ImportExportHeaderTypes.HeaderWithStandardNames));

                Assert.Equal(lines, File.ReadAllLines(copy));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
