using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	/// <summary>
	/// The import options dialog's layout (its XAML is not in the repository): the titles, one check box per
	/// option of <see cref="ImportOptionsViewModel"/> (captioned by the option's name, as no text names it),
	/// the recipe folder with its browse button, and the OK/Cancel buttons of the dialog view model.
	/// The window closes once the view model is closed.
	/// </summary>
	public partial class ImportOptionsWindow
	{
		private void InitializeComponent()
		{
			SetBinding(TitleProperty, new Binding(nameof(ImportOptionsViewModel.MainTitle)));
			Width = 480;
			SizeToContent = SizeToContent.Height;
			ShowInTaskbar = false;

			var panel = new StackPanel { Margin = new Thickness(8) };
			panel.Children.Add(DialogButtons.BoundText(nameof(ImportOptionsViewModel.SubTitle)));
			panel.Children.Add(DialogButtons.BoundText(nameof(ImportOptionsViewModel.SubSubTitle)));

			var allOptions = OptionBox(nameof(ImportOptionsViewModel.AllOptions), null);
			var partOfTotal = DialogButtons.BoundText(nameof(ImportOptionsViewModel.PartOfTotal));
			var allOptionsRow = new StackPanel { Orientation = Orientation.Horizontal };
			allOptionsRow.Children.Add(allOptions);
			allOptionsRow.Children.Add(partOfTotal);
			panel.Children.Add(allOptionsRow);
			panel.Children.Add(OptionBox(nameof(ImportOptionsViewModel.ColorConversion), null));
			panel.Children.Add(OptionBox(nameof(ImportOptionsViewModel.ResizeAllImages), nameof(ImportOptionsViewModel.EnableResizeAllImagesOption)));
			panel.Children.Add(OptionBox(nameof(ImportOptionsViewModel.ResizeContentToNewTerminal), nameof(ImportOptionsViewModel.EnableResizeProjectOption)));
			panel.Children.Add(OptionBox(nameof(ImportOptionsViewModel.LockAspectRatioWhenResizing), nameof(ImportOptionsViewModel.EnableLockAspectRatioOption)));
			panel.Children.Add(OptionBox(nameof(ImportOptionsViewModel.ImportRecipe), null));

			var folder = new TextBox { MinWidth = 300, Margin = new Thickness(20, 2, 4, 2) };
			folder.SetBinding(TextBox.TextProperty, new Binding(nameof(ImportOptionsViewModel.RecipeFolder)) { Mode = BindingMode.TwoWay });
			folder.SetBinding(IsEnabledProperty, new Binding(nameof(ImportOptionsViewModel.EnableBrowseRecipeFolder)));
			var browse = new System.Windows.Controls.Button { Content = "...", MinWidth = 30, Margin = new Thickness(2) };
			browse.SetBinding(System.Windows.Controls.Button.CommandProperty, new Binding(nameof(ImportOptionsViewModel.BrowseRecipeFolderCommand)));
			browse.SetBinding(IsEnabledProperty, new Binding(nameof(ImportOptionsViewModel.EnableBrowseRecipeFolder)));
			var folderRow = new DockPanel();
			DockPanel.SetDock(browse, Dock.Right);
			folderRow.Children.Add(browse);
			folderRow.Children.Add(folder);
			panel.Children.Add(folderRow);

			panel.Children.Add(DialogButtons.Create(this));
			Content = panel;
		}

		private static CheckBox OptionBox(string optionPath, string enabledPath)
		{
			var box = new CheckBox { Content = optionPath, Margin = new Thickness(0, 2, 4, 2) };
			box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(optionPath) { Mode = BindingMode.TwoWay });
			if (enabledPath != null)
			{
				box.SetBinding(IsEnabledProperty, new Binding(enabledPath));
			}
			return box;
		}
	}
}
