namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    public interface ISerialPortReservationService
    {
        /// <returns>true if all serial ports have to be reserved</returns>
        bool RequiresAllSerialPortsReservation();
    }
}
