/*
 * Parses a CSV import module into resource items of type T and passes them, together with the
 * existing items, to an injected strategy that applies them. The strategy also supplies the CSV
 * options. The explicit interface method forwards to a protected virtual Import. A progress task
 * stays open while the file is parsed and applied.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageImporter<T> : IMultiLanguageImporter
        where T : ResourceItem, new()
    {
        /// <summary>
        /// Supplies the CSV storage options and applies the parsed items to the existing ones.
        /// </summary>
        private readonly IMultiLanguageImportStrategy importStrategy;

        public MultiLanguageImporter(IMultiLanguageImportStrategy importStrategy)
        {
            this.importStrategy = importStrategy;
        }

        /// <summary>
        /// Each requested language name becomes a LanguageInfo created with the flag true, and that
        /// list is passed to the CSV storage.
        /// </summary>
        protected virtual void Import(IImportModule importModule, IEnumerable<string> languageNamesToImport, IEnumerable<IResourceItem> existingsItems, char delimiter)
        {
            IEnumerable<ILanguageInfo> userDefined = from e in languageNamesToImport
                                                     select new LanguageInfo(e, true);
            // Both usings dispose the progress task and reader when the block ends, even if
            // loading or the strategy throws.
            using (var progress = Core.Api.Service.ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.ImportingFile, Path.GetFileName(importModule.FileName)), true))
            using (TextReader reader = new StringReader(importModule.ImportAsString(ImportExportHeaderTypes.FirstRow)))
            {
                // ToList finishes any deferred parsing while the reader is still open, so the
                // strategy receives a complete list.
                List<IResourceItem> loadedItems = new ResourceItemCsvStorage<T>(importStrategy.Options, userDefined.ToList(), delimiter).Load(reader).ToList();
                importStrategy.Import(languageNamesToImport, loadedItems, existingsItems);
            }
        }

        /// <summary>
        /// Forwarding to the virtual method lets subclasses change the import through the
        /// interface.
        /// </summary>
        void IMultiLanguageImporter.Import(IImportModule importModule, IEnumerable<string> languageNamesToImport, IEnumerable<IResourceItem> existingsItems, char delimiter)
        {
            this.Import(importModule, languageNamesToImport, existingsItems, delimiter);
        }
    }
}
