using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// The language designer's export window: the file to write, the languages to export, the
    /// column delimiter and the module (text or Excel) that writes the file.
    /// </summary>
    public class MultiLanguageExportDialog : Window
    {
        private readonly TextBox m_PathTextBox = new TextBox();
        private readonly ListBox m_LanguagesListBox = new ListBox { SelectionMode = SelectionMode.Multiple, DisplayMemberPath = "Name", Height = 150 };
        private readonly ComboBox m_DelimiterComboBox = new ComboBox();
        private readonly ComboBox m_ModuleComboBox = new ComboBox();

        public MultiLanguageExportDialog()
        {
            Title = "MultiLanguageExportDialog";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The delimiters the designer view writes as themselves (it writes Tab as a space).
            m_DelimiterComboBox.ItemsSource = new[] { Delimiters.Comma, Delimiters.SemiColon, Delimiters.Space, Delimiters.Pipe };
            m_DelimiterComboBox.SelectedItem = Delimiters.Comma;
            m_ModuleComboBox.ItemsSource = new IExportModule[] { new TextExportModule(), new ExcelExportModule() };
            m_ModuleComboBox.DisplayMemberPath = "FileExtension";
            m_ModuleComboBox.SelectedIndex = 0;

            var okButton = new Button { Content = "OK", IsDefault = true, Width = 75 };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75 };

            var panel = new StackPanel { Margin = new Thickness(8), Width = 300 };
            panel.Children.Add(m_PathTextBox);
            panel.Children.Add(m_LanguagesListBox);
            panel.Children.Add(m_DelimiterComboBox);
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

        public IList<ILanguageInfo> Languages
        {
            get { return (IList<ILanguageInfo>)m_LanguagesListBox.ItemsSource; }
            set
            {
                m_LanguagesListBox.ItemsSource = value;
                m_LanguagesListBox.SelectAll();
            }
        }

        public IEnumerable<ILanguageInfo> SelectedLanguages
        {
            get { return m_LanguagesListBox.SelectedItems.Cast<ILanguageInfo>().ToList(); }
        }

        public Delimiters Delimiter
        {
            get { return (Delimiters)m_DelimiterComboBox.SelectedItem; }
        }

        public IExportModule SelectedExportModule
        {
            get { return (IExportModule)m_ModuleComboBox.SelectedItem; }
        }
    }
}
