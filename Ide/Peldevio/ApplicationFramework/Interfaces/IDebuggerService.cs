/*
 * Exposes a single call to show the debugger, with no arguments or result.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDebuggerService
    {
        void ShowDebugger();
    }
}
