/*
 * Layout handler with an Initialize call and an IsInitialized flag.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISubitemLayoutHandler
    {
        bool IsInitialized { get; }
        void Initialize();
    }
}
