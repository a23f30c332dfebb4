namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project's terminal LEDs.
    /// </summary>
    public interface ILedManager
    {
    }
}
