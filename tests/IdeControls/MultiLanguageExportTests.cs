using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class MultiLanguageExportTests
    {
        [Fact]
        public void TextsTheIdeExportsAreReadByTheRuntimesResourceItemStorage()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            // The runtime's resource items ask the multi-language service for the current language when a text is set.
            var languageService = ServiceContainerCF.Instance.GetService(typeof(IMultiLanguageServiceCF));
            ServiceContainerCF.Instance.RemoveService(typeof(IMultiLanguageServiceCF));
            ServiceContainerCF.Instance.AddService(typeof(IMultiLanguageServiceCF), new ServiceDouble<IMultiLanguageServiceCF>().Service);
            try
            {
                IResourceItem item = new ResourceItem("Screen1.Button1.Text", "Start; now");
                item.LanguageValues["de-DE"] = "Starten";
                IExportModule export = new TextExportModule();
                export.FileName = file;

                IMultiLanguageExporter exporter = new MultiLanguageExporter<ResourceItem>();
                exporter.Export(export, new IResourceItem[] { item }, new List<string> { "de-DE" }, ';');

                var languages = new List<ILanguageInfo> { new LanguageInfo("de-DE", "de-DE") };
                List<IResourceItem> read;
                using (var reader = new StreamReader(file))
                {
                    read = new ResourceItemCsvStorage<ResourceItem>(ResourceItemCsvOptions.All, languages, ';').Load(reader).ToList();
                }

                var readItem = Assert.Single(read);
                Assert.Equal("Screen1.Button1.Text", readItem.Key);
                Assert.Equal("Start; now", readItem.ReferenceValue);
                Assert.Equal("Starten", readItem.LanguageValues["de-DE"]);
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(IMultiLanguageServiceCF));
                if (languageService != null)
                {
                    ServiceContainerCF.Instance.AddService(typeof(IMultiLanguageServiceCF), languageService);
                }
                File.Delete(file);
            }
        }

        [Fact]
        public void AFileWithoutTheReferenceColumnIsRefusedNamingTheRow()
        {
            // The read error's text names the row and its content ({0} {1}); with one argument it threw a FormatException instead.
            var storage = new ResourceItemCsvStorage<ResourceItem>(ResourceItemCsvOptions.All, new List<ILanguageInfo>(), ';');
            var error = Assert.Throws<InvalidDataException>(() => storage.Load(new StringReader("Key\nScreen1.Text\n")).ToList());
            Assert.Contains("Screen1.Text", error.Message);
        }
    }
}
