/*
 * Code-behind for the Summary user control, which only loads its markup.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views
{
	public partial class Summary : UserControl
	{
		public Summary()
		{
			InitializeComponent();
		}
	}
}
