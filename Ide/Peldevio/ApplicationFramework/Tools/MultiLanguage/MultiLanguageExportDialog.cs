using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// The language designer's export window: the file to write, the languages to export, the
    /// column delimiter and the module (text or Excel) that writes the file.
    /// </summary>
    public class MultiLanguageExportDialog : MultiLanguageFileDialog
    {
        // The delimiters the designer view writes as themselves (it writes Tab as a space).
        public MultiLanguageExportDialog()
            : base("MultiLanguageExportDialog", new[] { Delimiters.Comma, Delimiters.SemiColon, Delimiters.Space, Delimiters.Pipe }, new IExportModule[] { new TextExportModule(), new ExcelExportModule() })
        {
        }

        public IList<ILanguageInfo> Languages
        {
            get { return (IList<ILanguageInfo>)LanguagesListBox.ItemsSource; }
            set { ShowLanguages(value); }
        }

        public Delimiters Delimiter
        {
            get { return (Delimiters)DelimiterComboBox.SelectedItem; }
        }

        public IExportModule SelectedExportModule
        {
            get { return (IExportModule)ModuleComboBox.SelectedItem; }
        }
    }
}
