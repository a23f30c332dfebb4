using System.Diagnostics;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
    /// <summary>
    /// The wait for a process's end as a task (the framework's own WaitForExitAsync is not in .NET Framework).
    /// </summary>
    internal static class ProcessExtensions
    {
        internal static Task WaitForExitAsync(this Process process)
        {
            return Task.Factory.StartNew(process.WaitForExit, TaskCreationOptions.LongRunning);
        }
    }
}
