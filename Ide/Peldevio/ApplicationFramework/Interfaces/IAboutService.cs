/*
 * Service contract for showing the application's about box.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAboutService
    {
        void ShowAboutBox();
    }
}
