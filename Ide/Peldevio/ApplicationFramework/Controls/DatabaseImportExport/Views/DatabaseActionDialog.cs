using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views
{
    /// <summary>
    /// The window shared by the database import and export action dialogs: edits the
    /// <see cref="IDatabaseAction"/> settings held in its DataContext.
    /// </summary>
    public class DatabaseActionDialog : Window
    {
        private readonly StackPanel m_Panel = new StackPanel { Margin = new Thickness(8), Width = 320 };

        protected DatabaseActionDialog(bool export)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DataContext = new DatabaseActionSettings();

            AddTextBox("DatabaseName");
            AddTextBox("TableName");
            var directoryComboBox = new ComboBox { ItemsSource = Enum.GetValues(typeof(FileDirectory)) };
            directoryComboBox.SetBinding(Selector.SelectedItemProperty, new Binding("Directory"));
            AddRow("Directory", directoryComboBox);
            AddTextBox("FileName");
            AddTextBox("CsvPath");
            AddCheckBox("OverWrite");
            AddCheckBox("DelimitedWithComma");
            if (export)
            {
                AddCheckBox("ShowMilliseconds");
                AddCheckBox("OverwriteOlderFiles");
                AddCheckBox("GroupByDate");
                var encodingComboBox = new ComboBox { ItemsSource = new EncodingsListManager().EncodingsList, DisplayMemberPath = "Key", SelectedValuePath = "Value" };
                encodingComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("EncodingCodePage"));
                AddRow("EncodingCodePage", encodingComboBox);
            }

            var okButton = new Button { Content = "OK", IsDefault = true, Width = 75 };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            m_Panel.Children.Add(buttons);
            Content = m_Panel;
        }

        /// <summary>
        /// Whether the settings in the DataContext name a database and a file.
        /// </summary>
        public bool IsValid
        {
            get
            {
                var settings = DataContext as IDatabaseAction;
                return settings != null && new DatabaseActionDialogHelper().AreDialogSettingsValid(settings.DatabaseName, settings.FileName);
            }
        }

        private void AddTextBox(string propertyName)
        {
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new Binding(propertyName));
            AddRow(propertyName, textBox);
        }

        private void AddCheckBox(string propertyName)
        {
            var checkBox = new CheckBox { Content = propertyName };
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(propertyName));
            m_Panel.Children.Add(checkBox);
        }

        private void AddRow(string label, FrameworkElement editor)
        {
            m_Panel.Children.Add(new TextBlock { Text = label });
            m_Panel.Children.Add(editor);
        }
    }
}
