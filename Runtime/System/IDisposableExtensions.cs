/*
 * Disposes an object or, for an enumerable, each of its items, descending into nested enumerables,
 * and logs failures as warnings instead of throwing. The object overload checks IEnumerable before
 * IDisposable, so a disposable collection has its items disposed but not itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using log4net;

namespace System
{
    public static class IDisposableExtensions
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(IDisposableExtensions));

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void DisposeDisposable(this IEnumerable enumerableList)
        {
            if (enumerableList == null)
                return;

            try
            {
                // Items are copied to a list first, so enumeration finishes before any item is
                // disposed.
                foreach (object item in ConvertToList(enumerableList))
                {
                    item.DisposeDisposable();
                }
            }
            catch (Exception exp)
            {
                // Each item's dispose errors are caught in the object overload, so this mainly
                // logs enumeration failures, which leave every item undisposed.
                Log.Warn(
                    "[{0}] threw an exception trying to close its inner collection."
                    .InvariantFormat(enumerableList.GetType().FullName), exp);
            }
        }

        private static List<object> ConvertToList(IEnumerable e)
        {
            return new List<object>(e.Cast<object>());
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void DisposeDisposable(this object itemsToDispose)
        {
            // Check if the nested object is enumerable
            IEnumerable enumerable = itemsToDispose as IEnumerable;
            if (enumerable != null)
            {
                DisposeDisposable(enumerable);
                return;
            }

            // Check if it's disposable
            try
            {
                // Objects that are neither enumerable nor disposable are left untouched.
                IDisposable obj = itemsToDispose as IDisposable;
                if (obj != null)
                    obj.Dispose();
            }
            catch (Exception exp)
            {
                Log.Warn(
                    "[{0}] threw an exception trying to dispose."
                    .InvariantFormat(itemsToDispose.GetType().FullName), exp);
            }
        }
    }
}
