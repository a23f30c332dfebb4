/*
 * Disposes an object, or, when it is an enumerable, each of its elements in turn, and logs any
 * exception as a warning instead of letting it reach the caller. DisposeDisposable and
 * DisposeDisposableItems call each other, so collections nested inside collections are walked
 * recursively.
 */
namespace System
{
    using Collections;
    using Collections.Generic;
    using Diagnostics.CodeAnalysis;
    using Linq;
    using log4net;

    /// <summary>
    /// Extension methods applied to objects implementing the <see cref="IDisposable"/> interface
    /// </summary>
    public static class IDisposableExtensions
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IDisposableExtensions));

        /// <summary>
        /// Attempts to dispose <paramref name="itemsToDispose"/>.
        /// </summary>
        /// <param name="itemsToDispose">The items to dispose.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception will be catched to avoid any problem during dispose. An error log will be written to the log file instead.")]
        public static void DisposeDisposable(this object itemsToDispose)
        {
            // Enumerables are checked before IDisposable, so a collection that is also disposable
            // has its elements disposed but is not disposed itself.
            var enumerable = itemsToDispose as IEnumerable;
            if (enumerable != null)
            {
                enumerable.DisposeDisposableItems();
                return;
            }

            try
            {
                var disposable = itemsToDispose as IDisposable;
                if (disposable == null)
                {
                    return;
                }

                disposable.Dispose();
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller continues after a failed Dispose; the
                // message carries the object's full type name.
                Logger.Warn("The object `{0}` produced an exception during disposal".InvariantFormat(itemsToDispose.GetType().FullName), ex);
            }
        }

        /// <summary>
        /// Attempts to dispose each element in the <paramref name="enumerable"/>.
        /// </summary>
        /// <param name="enumerable">The enumerable to dispose.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception will be catched to avoid any problem during dispose. An error log will be written to the log file instead.")]
        private static void DisposeDisposableItems(this IEnumerable enumerable)
        {
            if (enumerable == null)
            {
                return;
            }

            try
            {
                // The whole enumeration runs into a list before any element is disposed, so
                // disposing an element cannot disturb the iteration.
                var items = GetItems(enumerable);

                foreach (var item in items)
                {
                    // Each element goes back through DisposeDisposable, which catches its own
                    // Dispose failures, so one failing element does not stop the rest.
                    item.DisposeDisposable();
                }
            }
            catch (Exception ex)
            {
                // Only errors thrown while enumerating reach here, and they end the loop before
                // any element is disposed.
                Logger.Warn("The object `{0}` produced an exception during disposal".InvariantFormat(enumerable.GetType().FullName), ex);
            }
        }

        private static List<object> GetItems(IEnumerable enumerable)
        {
            return new List<object>(enumerable.Cast<object>());
        }
    }
}
