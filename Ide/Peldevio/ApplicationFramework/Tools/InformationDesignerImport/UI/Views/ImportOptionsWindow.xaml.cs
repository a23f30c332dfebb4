/*
 * Code-behind for the import options HarrisWindow, which only loads its XAML markup.
 */
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	public partial class ImportOptionsWindow : HarrisWindow
	{
		public ImportOptionsWindow()
		{
			InitializeComponent();
		}
	}
}
