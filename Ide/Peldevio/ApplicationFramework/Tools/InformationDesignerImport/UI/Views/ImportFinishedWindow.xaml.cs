/*
 * Code-behind for the import-finished HarrisWindow, which only loads its XAML markup.
 */
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	public partial class ImportFinishedWindow : HarrisWindow
	{
		public ImportFinishedWindow()
		{
			InitializeComponent();
		}
	}
}
