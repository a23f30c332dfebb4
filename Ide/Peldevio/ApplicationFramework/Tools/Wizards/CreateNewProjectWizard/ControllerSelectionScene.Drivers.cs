namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    using Interfaces;
    using Interfaces.Constants;

    public partial class ControllerSelectionScene
    {
        /// <summary>
        /// Selects the protocol of the chosen brand whose key (a GEN2 driver's initialization
        /// string, else its ProgId) is the given one.
        /// </summary>
        private void SetDriversToGui(string driverKey)
        {
            foreach (var item in m_ProtocolListBox.Items)
            {
                var protocol = item as IControllerProtocol;
                if (protocol != null && ((protocol.DriverFormat == DriverFormat.GEN2) ? protocol.DriverInitializationString : protocol.ProgId) == driverKey)
                {
                    m_ProtocolListBox.SelectedItem = protocol;
                    return;
                }
            }
        }
    }
}
