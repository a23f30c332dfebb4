namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    public partial class ControllerManager
    {
        /// <summary>
        /// Reads the installed drivers from the driver manager into m_allDriversInfos.
        /// </summary>
        private void BrowseForODPInstalled()
        {
            m_allDriversInfos = new OPCDriverManager.DriverManager().GetDrivers();
        }
    }
}
