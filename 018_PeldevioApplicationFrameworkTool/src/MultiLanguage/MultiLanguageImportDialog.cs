using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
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
    public class MultiLanguageImportDialog : Window
    {
        private readonly TextBox m_PathTextBox = new TextBox();
        private readonly ListBox m_LanguagesListBox = new ListBox { SelectionMode = SelectionMode.Multiple, DisplayMemberPath = "Name", Height = 150 };
        private readonly ComboBox m_DelimiterComboBox = new ComboBox();
        private readonly ComboBox m_StrategyComboBox = new ComboBox();
        private readonly ComboBox m_ModuleComboBox = new ComboBox();

        public MultiLanguageImportDialog(MultiLanguageResourceItemType multiLanguageResourceItemType)
        {
            Title = "MultiLanguageImportDialog";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceIde>();
            if (multiLanguageService != null)
            {
                m_LanguagesListBox.ItemsSource = multiLanguageService.Languages.Distinct().ToList();
                m_LanguagesListBox.SelectAll();
            }

            // The characters the designer view writes for the export dialog's delimiters, so a file
            // exported with one imports with the same (the view writes no tab: Tab becomes a space).
            m_DelimiterComboBox.ItemsSource = new[] { ',', ';', ' ', '|' };
            m_DelimiterComboBox.SelectedIndex = 0;
            m_StrategyComboBox.ItemsSource = new[] { MultiLanguageImportStrategy.ApplyKeys, MultiLanguageImportStrategy.ApplyReferenceText };
            m_StrategyComboBox.SelectedIndex = 0;
            m_ModuleComboBox.ItemsSource = new IImportModule[] { new TextImportModule(), new ExcelImportModule() };
            m_ModuleComboBox.DisplayMemberPath = "FileExtension";
            m_ModuleComboBox.SelectedIndex = 0;

            var okButton = new Button { Content = "OK", IsDefault = true, Width = 75 };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75 };

            var panel = new StackPanel { Margin = new Thickness(8), Width = 300 };
            panel.Children.Add(m_PathTextBox);
            panel.Children.Add(m_LanguagesListBox);
            panel.Children.Add(m_DelimiterComboBox);
            panel.Children.Add(m_StrategyComboBox);
            panel.Children.Add(m_ModuleComboBox);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string SelectedPath
        {
            get { return m_PathTextBox.Text; }
            set { m_PathTextBox.Text = value; }
        }

        public IEnumerable<ILanguageInfo> SelectedLanguages
        {
            get { return m_LanguagesListBox.SelectedItems.Cast<ILanguageInfo>().ToList(); }
        }

        public char Delimiter
        {
            get { return (char)m_DelimiterComboBox.SelectedItem; }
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
            get { return (IImportModule)m_ModuleComboBox.SelectedItem; }
        }
    }
}
