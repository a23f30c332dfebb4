/*
 * Forwards typed-state work items to ThreadPoolHelperCF; the method is virtual, so subclasses can
 * override queuing.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public class ExtendedThreadPool
    {
        public virtual bool QueueUserWorkItem<T>(T state, Action<T> callback)
        {
            return ThreadPoolHelperCF.QueueUserWorkItem(state, callback);
        }
    }
}
