/*
 * One method that takes a description string and writes a stack trace.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITestService
    {
        void WriteStackTrace(string description);
    }
}
