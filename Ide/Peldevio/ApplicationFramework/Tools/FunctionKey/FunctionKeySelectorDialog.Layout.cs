using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    /// <summary>
    /// The selector dialog's layout (its XAML is not in the repository): one check box per offered key of
    /// <see cref="FunctionKeySelectorViewModel.FunctionKeyViewModels"/>, ticked through
    /// <see cref="FunctionKeyViewModel.IsSelected"/>; the OK and cancel buttons come from the dialog window's template.
    /// </summary>
    public partial class FunctionKeySelectorDialog
    {
        private void InitializeComponent()
        {
            Width = 240;
            Height = 320;

            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(FunctionKeyViewModel.IsSelected)) { Mode = BindingMode.TwoWay });
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding(nameof(FunctionKeyViewModel.Key)));

            var keys = new ListBox { ItemTemplate = new DataTemplate { VisualTree = checkBox }, Margin = new Thickness(4) };
            keys.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(FunctionKeySelectorViewModel.FunctionKeyViewModels)));
            Content = keys;
        }
    }
}

