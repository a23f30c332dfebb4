/*
 * Weak reference typed to T: Value returns Target as T, which is null once the target is
 * collected, and its setter throws ArgumentException on null.
 */
using System;
namespace Peldevio.ApplicationFramework.Common.Utilities;

public class TypedWeakReference<T> : WeakReference where T : class
{
    public T Value
    {
        get
        {
            return this.Target as T;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentException(cf.bwt("", 58521));
            }
            this.Target = value;
        }
    }
    public TypedWeakReference(T value)
        : base(value)
    {
    }
}
