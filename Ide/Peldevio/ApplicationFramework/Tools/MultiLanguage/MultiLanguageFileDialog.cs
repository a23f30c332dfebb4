using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// What the language designer's import and export windows share: the file, the languages, the
    /// column delimiter and the module (text or Excel) that reads or writes the file, the first of
    /// each list chosen. A window adds its own choices after the delimiter.
    /// </summary>
    public abstract class MultiLanguageFileDialog : Window
    {
        private readonly TextBox m_PathTextBox = new TextBox();
        private readonly StackPanel m_Panel = new StackPanel { Margin = new Thickness(8), Width = 300 };
        private int m_ChoiceIndex;

        protected MultiLanguageFileDialog(string title, IEnumerable delimiters, IEnumerable modules)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DelimiterComboBox.ItemsSource = delimiters;
            DelimiterComboBox.SelectedIndex = 0;
            ModuleComboBox.ItemsSource = modules;
            ModuleComboBox.DisplayMemberPath = "FileExtension";
            ModuleComboBox.SelectedIndex = 0;

            var okButton = new Button { Content = "OK", IsDefault = true, Width = 75 };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75 };

            m_Panel.Children.Add(m_PathTextBox);
            m_Panel.Children.Add(LanguagesListBox);
            m_Panel.Children.Add(DelimiterComboBox);
            m_ChoiceIndex = m_Panel.Children.Count;
            m_Panel.Children.Add(ModuleComboBox);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            m_Panel.Children.Add(buttons);
            Content = m_Panel;
        }

        protected ListBox LanguagesListBox { get; } = new ListBox { SelectionMode = SelectionMode.Multiple, DisplayMemberPath = "Name", Height = 150 };

        protected ComboBox DelimiterComboBox { get; } = new ComboBox();

        protected ComboBox ModuleComboBox { get; } = new ComboBox();

        public string SelectedPath
        {
            get { return m_PathTextBox.Text; }
            set { m_PathTextBox.Text = value; }
        }

        public IEnumerable<ILanguageInfo> SelectedLanguages
        {
            get { return LanguagesListBox.SelectedItems.Cast<ILanguageInfo>().ToList(); }
        }

        /// <summary>
        /// Shows the languages, all of them chosen.
        /// </summary>
        protected void ShowLanguages(IList<ILanguageInfo> languages)
        {
            LanguagesListBox.ItemsSource = languages;
            LanguagesListBox.SelectAll();
        }

        /// <summary>
        /// Adds a choice of the window's own after the delimiter.
        /// </summary>
        protected void AddChoice(UIElement choice)
        {
            m_Panel.Children.Insert(m_ChoiceIndex++, choice);
        }
    }
}
