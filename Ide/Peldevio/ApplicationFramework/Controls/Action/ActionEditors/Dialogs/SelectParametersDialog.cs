using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Action.ActionEditors.Dialogs
{
    using Grid = System.Windows.Controls.Grid;

    /// <summary>
    /// Lets the user give the values of a script function's parameters: one text box per parameter,
    /// OK writes each text, converted to the parameter's type, into the parameter's Value.
    /// </summary>
    public class SelectParametersDialog : Window
    {
        private readonly List<KeyValuePair<IActionParameterInfo, TextBox>> m_Rows = new List<KeyValuePair<IActionParameterInfo, TextBox>>();

        public SelectParametersDialog(IEnumerable<IActionParameterInfo> parameterInfos)
        {
            Title = "Parameters";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            Owner = System.Windows.Application.Current?.MainWindow;

            var grid = new Grid { Margin = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            foreach (IActionParameterInfo parameterInfo in parameterInfos.ToList())
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var label = new System.Windows.Controls.Label { Content = parameterInfo.ParameterName };
                var textBox = new TextBox { Text = parameterInfo.Value?.ToString() ?? string.Empty, Margin = new Thickness(2) };
                Grid.SetRow(label, grid.RowDefinitions.Count - 1);
                Grid.SetRow(textBox, grid.RowDefinitions.Count - 1);
                Grid.SetColumn(textBox, 1);
                grid.Children.Add(label);
                grid.Children.Add(textBox);
                m_Rows.Add(new KeyValuePair<IActionParameterInfo, TextBox>(parameterInfo, textBox));
            }

            var okButton = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(2) };
            okButton.Click += (sender, e) => OnOk();
            var cancelButton = new System.Windows.Controls.Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(2) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(buttons, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(buttons, 2);
            grid.Children.Add(buttons);
            Content = grid;
        }

        private void OnOk()
        {
            foreach (KeyValuePair<IActionParameterInfo, TextBox> row in m_Rows)
            {
                TypeConverter converter = row.Key.ParameterType == null ? null : TypeDescriptor.GetConverter(row.Key.ParameterType);
                try
                {
                    row.Key.Value = converter != null && converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromString(row.Value.Text) : row.Value.Text;
                }
                catch (System.Exception exception) when (exception is System.FormatException || exception.InnerException is System.FormatException)
                {
                    MessageBox.Show(this, exception.Message, Title);
                    row.Value.Focus();
                    return;
                }
            }
            DialogResult = true;
        }
    }
}
