/*
 * Disposing resets a per-thread boolean flag, which starts as false on every thread, to false.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using System;
    using System.Threading;

    public class BlockRecursionScope : IDisposable
    {
        private static readonly ThreadLocal<bool> NotUsing = new ThreadLocal<bool>(() => false);

        void IDisposable.Dispose()
        {
            NotUsing.Value = false;
        }
    }
}
