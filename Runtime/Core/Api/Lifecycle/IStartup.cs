/*
 * Declares a startup contract made of two parameterless calls, Init and Run.
 */
namespace Core.Api.Lifecycle
{
    public interface IStartup
    {
        void Init();

        void Run();
    }
}
