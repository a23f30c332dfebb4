namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
	using Interfaces;

	public partial class ControllerSelectionScene
	{
		/// <summary>
		/// Selects the protocol of the stored driver: a GEN2 driver by its initialization string
		/// (its driver file), any other by its ProgId.
		/// </summary>
		private void SetDriversToGui(string driverId)
		{
			for (int i = 0; i < m_ProtocolListBox.Items.Count; i++)
			{
				IControllerProtocol protocol = m_ProtocolListBox.Items[i] as IControllerProtocol;
				if (protocol != null)
				{
					string protocolId = protocol.DriverFormat == Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat.GEN2
						? protocol.DriverInitializationString
						: protocol.ProgId;
					if (protocolId == driverId)
					{
						m_ProtocolListBox.SelectedItem = protocol;
						return;
					}
				}
			}
		}
	}
}
