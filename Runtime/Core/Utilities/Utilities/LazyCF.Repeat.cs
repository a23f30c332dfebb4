/*
 * Defers a factory delegate's result until Value is first read, then caches it. It uses
 * double-checked locking with the delegate itself as the lock object, so reads after creation skip
 * the lock.
 */
namespace Core.Utilities.Utilities
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    using Core.Utilities.Assertion;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class LazyCF<T>
    {
        private readonly Func<T> func;
        private T value;

        /// <summary>
        /// Volatile so a reader that sees true also sees the value stored before it.
        /// </summary>
        private volatile bool valueCreated;

        #region Constructors

        public LazyCF(Func<T> func)
        {
            Assert.IsNotNull(func, TextResources.DecodeString("", 60598));
            this.func = func;
        }

        #endregion

        #region Public Properties

        public T Value
        {
            get
            {
                var fdt = this.valueCreated;

                if (!fdt)
                {
                    Func<T> funcLock = this.func;
                    Monitor.Enter(funcLock);

                    try
                    {
                        // Checked again under the lock because another thread may have created the
                        // value while this one waited. If func throws, the flag stays false and
                        // the next read retries.
                        if (!this.valueCreated)
                        {
                            this.value = this.func();
                            this.valueCreated = true;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(funcLock);
                    }
                }

                return this.value;
            }
        }

        public bool IsValueCreated
        {
            get
            {
                return this.valueCreated;
            }
        }

        #endregion
    }
}
