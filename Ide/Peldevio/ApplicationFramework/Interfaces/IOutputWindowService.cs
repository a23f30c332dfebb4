/*
 * Prints any number of strings to an output window and clears it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IOutputWindowService
    {
        void Print(params string[] message);
        void Clear();
    }
}
