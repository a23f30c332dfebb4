/*
 * Two-step startup: Init followed by Run.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IStartup
    {
        void Init();
        void Run();
    }
}
