/*
 * Cancelable event data carrying an object, plus a generic variant that returns the object already
 * typed.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ObjectEventArgs : CancelEventArgs
    {
        public ObjectEventArgs(object obj) : base()
        {
            Object = obj;
        }

        public object Object { get; }
    }

    public class ObjectEventArgs<T> : ObjectEventArgs where T : class
    {
        /// <summary>
        /// The as cast cannot fail for an instance built through this class, since its constructor
        /// takes a T; it yields null only when null was passed.
        /// </summary>
        public new T Object => base.Object as T;

	    public ObjectEventArgs(T obj) : base(obj) { }
    }
}
