namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The service provides information for wether all serial ports need to be reserved.
    /// </summary>
    public interface ISerialPortReservationService
    {
        /// <summary>
        /// Returns <c>true</c> if all serial ports need to get reserved, otherwise <c>false</c>.
        /// </summary>
        /// <returns></returns>
        bool RequiresAllSerialPortsReservation();
    }
}
