/*
 * Holds the settable name of a screen owner.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenOwner
    {
        string ScreenOwnerName { get; set; }
    }
}
