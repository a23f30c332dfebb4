using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	/// <summary>
	/// The import result window's layout (its XAML is not in the repository): the result icon and message of
	/// <see cref="ImportFinishedViewModel"/>, its error, warning and information counts, the log file with a
	/// button opening its folder, and the dialog's buttons.
	/// </summary>
	public partial class ImportFinishedWindow
	{
		private void InitializeComponent()
		{
			SetBinding(TitleProperty, new Binding(nameof(ImportFinishedViewModel.MainTitle)));
			Width = 480;
			SizeToContent = SizeToContent.Height;
			ShowInTaskbar = false;

			var panel = new StackPanel { Margin = new Thickness(8) };
			var icon = new Image { Width = 32, Height = 32, Margin = new Thickness(0, 0, 8, 0) };
			icon.SetBinding(Image.SourceProperty, new Binding(nameof(ImportFinishedViewModel.ConversionResultIcon)));
			var result = new StackPanel { Orientation = Orientation.Horizontal };
			result.Children.Add(icon);
			result.Children.Add(DialogButtons.BoundText(nameof(ImportFinishedViewModel.ConversionResultMessage)));
			panel.Children.Add(result);
			panel.Children.Add(DialogButtons.BoundText(nameof(ImportFinishedViewModel.NumberOfErrors)));
			panel.Children.Add(DialogButtons.BoundText(nameof(ImportFinishedViewModel.NumberOfWarnings)));
			panel.Children.Add(DialogButtons.BoundText(nameof(ImportFinishedViewModel.NumberOfInformations)));

			var openFolder = new System.Windows.Controls.Button { Content = "...", MinWidth = 30, Margin = new Thickness(2) };
			openFolder.SetBinding(System.Windows.Controls.Button.CommandProperty, new Binding(nameof(ImportFinishedViewModel.OpenLogFolderCommand)));
			var logRow = new DockPanel();
			DockPanel.SetDock(openFolder, Dock.Right);
			logRow.Children.Add(openFolder);
			logRow.Children.Add(DialogButtons.BoundText(nameof(ImportFinishedViewModel.LogFile)));
			panel.Children.Add(logRow);

			panel.Children.Add(DialogButtons.Create(this));
			Content = panel;
		}
	}
}
