/*
 * Runs a factory the first time Value is read, then keeps returning the cached result.
 * Double-checked locking is used: the volatile flag is tested without a lock, then again under a
 * monitor on the factory delegate, so the factory runs once even when several threads read at the
 * same time.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Core.Utilities.Assertion;

namespace Core.Utilities.Utilities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LazyCF<T>
    {
        private readonly Func<T> _valueFactory;
        private T _value;
        private volatile bool _isValueCreated;
        public LazyCF(Func<T> valueFactory)
        {
            Assert.IsNotNull(valueFactory);
            _valueFactory = valueFactory;
        }

        public T Value
        {
            get
            {
                if (!_isValueCreated)
                {
                    var monitorTarget = _valueFactory;
                    Monitor.Enter(monitorTarget);

                    try
                    {
                        if (!_isValueCreated)
                        {
                            // If the factory throws, the flag stays false and the next read runs
                            // the factory again.
                            _value = _valueFactory();
                            // The flag is set after the value is stored, so any reader that sees
                            // true also sees the value.
                            _isValueCreated = true;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(monitorTarget);
                    }


                }
                return _value;
            }
        }

        public bool IsValueCreated
        {
            get { return _isValueCreated; }
        }
    }
}
