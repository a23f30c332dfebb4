/*
 * Form that shows and edits one driver configuration string, whose DriverConfiguration property
 * reads and writes its text box directly.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public partial class DriverConfigurationDialog : Form
	{
		public DriverConfigurationDialog()
		{
			InitializeComponent();
		}

		public string DriverConfiguration
		{
			get
			{
				return this.driverConfigurationTextBox.Text;
			}

			set
			{
				this.driverConfigurationTextBox.Text = value;
			}
		}
	}
}
