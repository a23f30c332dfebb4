using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	/// <summary>
	/// The confirm and left buttons of the import dialogs, bound to their <see cref="HarrisDialogViewModel"/>'s
	/// commands and texts; the window closes when the view model is closed (the dialog result it gives is the
	/// window's result).
	/// </summary>
	internal static class DialogButtons
	{
		/// <summary>
		/// A wrapping text bound one way to the view model's property of the given name.
		/// </summary>
		public static TextBlock BoundText(string path)
		{
			var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 2) };
			text.SetBinding(TextBlock.TextProperty, new Binding(path) { Mode = BindingMode.OneWay });
			return text;
		}

		public static Panel Create(Window window)
		{
			var confirm = new System.Windows.Controls.Button { IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
			confirm.SetBinding(ContentControl.ContentProperty, new Binding(nameof(HarrisDialogViewModel.OKText)));
			confirm.SetBinding(System.Windows.Controls.Button.CommandProperty, new Binding(nameof(DialogBaseViewModel.ConfirmCommand)));
			var left = new System.Windows.Controls.Button { MinWidth = 75, Margin = new Thickness(4) };
			left.SetBinding(ContentControl.ContentProperty, new Binding(nameof(HarrisDialogViewModel.CancelText)));
			left.SetBinding(System.Windows.Controls.Button.CommandProperty, new Binding(nameof(DialogBaseViewModel.LeftCommand)));
			var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			buttons.Children.Add(confirm);
			buttons.Children.Add(left);

			window.DataContextChanged += (sender, e) =>
			{
				if (e.NewValue is DialogBaseViewModel viewModel)
				{
					((INotifyPropertyChanged)viewModel).PropertyChanged += (s, args) => CloseWhenClosed(window, viewModel, args);
				}
			};
			return buttons;
		}

		private static void CloseWhenClosed(Window window, DialogBaseViewModel viewModel, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == nameof(DialogBaseViewModel.IsClosed) && viewModel.IsClosed && window.IsVisible)
			{
				window.Close();
			}
		}
	}
}
