namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PortMode
    {
        rs422 = 0,
        rs485 = 1,
        rs232 = 2,
        Can = 3,
        /// <summary>
        /// Marks a port whose mode cannot be set.
        /// </summary>
        Nonconfigurable = 4
    }
}
