/*
 * Exposes only the Click event of a toggle button.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IToggleButtonAdapter
    {
        event System.EventHandler Click;
    }
}
