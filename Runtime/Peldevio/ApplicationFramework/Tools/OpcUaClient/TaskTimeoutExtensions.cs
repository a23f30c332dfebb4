using System;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// Awaits a call to the OPC UA client service for at most a given time.
    /// </summary>
    internal static class TaskTimeoutExtensions
    {
        public static async Task<T> WithCancellation<T>(this Task<T> task, int timeoutMs)
        {
            if (await Task.WhenAny(task, Task.Delay(timeoutMs)).ConfigureAwait(false) != task)
                throw new TimeoutException();
            return await task.ConfigureAwait(false);
        }
    }
}
