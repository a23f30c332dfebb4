/*
 * Code-behind for the plain WPF import log window, loading its markup.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	public partial class ImportLogWindow : Window
	{
		public ImportLogWindow()
		{
			InitializeComponent();
		}
	}
}
