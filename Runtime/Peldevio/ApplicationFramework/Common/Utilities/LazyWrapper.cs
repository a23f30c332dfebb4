/*
 * Exposes a LazyCF<T> through ILazy<T>. Both members are explicit implementations, so they can be
 * reached only through an ILazy<T> reference.
 */
using System;
using Core.Api.Utilities;
using Core.Utilities.Utilities;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Wrapper for LazyCF
    /// </summary>
    public sealed class LazyWrapper<T> : ILazy<T>
    {
        private readonly LazyCF<T> lazy;

        public LazyWrapper(Func<T> func)
        {
            lazy = new LazyCF<T>(func);
        }

        T ILazy<T>.Value { get { return lazy.Value; } }

        bool ILazy<T>.IsValueCreated { get { return lazy.IsValueCreated; } }
    }
}
