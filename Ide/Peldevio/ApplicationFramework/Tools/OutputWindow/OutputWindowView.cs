using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    /// <summary>
    /// The output window's tool window content, written in code: its
    /// <see cref="OutputWindowViewModel"/>'s printed text, read-only, under a button that runs
    /// the view model's clear command.
    /// </summary>
    public class OutputWindowView : UserControl
    {
        public OutputWindowView(OutputWindowViewModel viewModel)
        {
            this.DataContext = viewModel;

            var clear = new Button { Content = "Clear", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(2) };
            clear.SetBinding(Button.CommandProperty, new Binding(nameof(OutputWindowViewModel.ClearCommand)));
            DockPanel.SetDock(clear, Dock.Top);

            var text = new TextBox
            {
                IsReadOnly = true,
                TextWrapping = TextWrapping.NoWrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            text.SetBinding(TextBox.TextProperty, new Binding(nameof(OutputWindowViewModel.OutputText)) { Mode = BindingMode.OneWay });

            var panel = new DockPanel();
            panel.Children.Add(clear);
            panel.Children.Add(text);
            this.Content = panel;
        }
    }
}
