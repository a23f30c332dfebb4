// Stand-in for OpenNETCF.Threading.NamedMutex: a system-wide named mutex, on the desktop a System.Threading.Mutex.
using System;
using System.Threading;

namespace OpenNETCF.Threading
{
    public class NamedMutex : IDisposable
    {
        private readonly Mutex mutex;

        /// <summary>Opens the mutex of that name, or creates it; <paramref name="createdNew"/> tells which.</summary>
        public NamedMutex(bool initiallyOwned, string name, out bool createdNew)
        {
            // Backslashes are reserved in desktop mutex names (and a CE path is full of them).
            mutex = new Mutex(initiallyOwned, name == null ? null : name.Replace('\\', '/'), out createdNew);
        }

        public void Dispose()
        {
            mutex.Dispose();
        }
    }
}
