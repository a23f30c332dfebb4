using System.Linq;
using System.Windows.Controls;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// The language designer's import window: the file to read, the project languages to import,
    /// the column delimiter, the import strategy (when selectable) and the module (text or
    /// Excel) that reads the file.
    /// </summary>
    public class MultiLanguageImportDialog : MultiLanguageFileDialog
    {
        private readonly ComboBox m_StrategyComboBox = new ComboBox();

        // The characters the designer view writes for the export dialog's delimiters, so a file
        // exported with one imports with the same (the view writes no tab: Tab becomes a space).
        public MultiLanguageImportDialog(MultiLanguageResourceItemType multiLanguageResourceItemType)
            : base("MultiLanguageImportDialog", new[] { ',', ';', ' ', '|' }, new IImportModule[] { new TextImportModule(), new ExcelImportModule() })
        {
            var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceIde>();
            if (multiLanguageService != null)
            {
                ShowLanguages(multiLanguageService.Languages.Distinct().ToList());
            }

            m_StrategyComboBox.ItemsSource = new[] { MultiLanguageImportStrategy.ApplyKeys, MultiLanguageImportStrategy.ApplyReferenceText };
            m_StrategyComboBox.SelectedIndex = 0;
            AddChoice(m_StrategyComboBox);
        }

        public char Delimiter
        {
            get { return (char)DelimiterComboBox.SelectedItem; }
        }

        public MultiLanguageImportStrategy ImportStrategy
        {
            get { return (MultiLanguageImportStrategy)m_StrategyComboBox.SelectedItem; }
            set { m_StrategyComboBox.SelectedItem = value; }
        }

        public bool IsStrategySelectionAvailable
        {
            get { return m_StrategyComboBox.IsEnabled; }
            set { m_StrategyComboBox.IsEnabled = value; }
        }

        public IImportModule SelectedImportModule
        {
            get { return (IImportModule)ModuleComboBox.SelectedItem; }
        }
    }
}
