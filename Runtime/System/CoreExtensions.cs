/*
 * Adds general extension helpers: null-safe event raising, a raising variant that calls back
 * between handlers, best-effort disposal of objects and collections, attribute lookup,
 * culture-specific formatting and adding a sequence to a collection. The two disposal overloads
 * recurse into each other. The object overload sends enumerables to the collection overload, which
 * passes each element back to the object overload, so nested collections are disposed all the way
 * down.
 */
namespace System
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using Core.Utilities.Assertion;

    using log4net;

    internal static class EventHandlerExtensions
    {
        public static void Fire<T>(this EventHandler<T> @event, object sender, T eventArgs)
            where T : EventArgs
        {
            // A null delegate means nobody subscribed, so raising does nothing instead of throwing
            // NullReferenceException.
            if (@event != null)
            {
                @event(sender, eventArgs);
            }
        }

        public static void Fire(this EventHandler @event, object sender, EventArgs eventArgs)
        {
            if (@event != null)
            {
                @event(sender, eventArgs);
            }
        }

        [DebuggerStepThrough]
        public static void FireWithBreaks(
            this EventHandler @event,
            object sender,
            EventArgs eventArgs,
            int startAfter,
            Action fdsActionSprungpunkt)
        {
            Assert.IsNotNull(fdsActionSprungpunkt, TextResources.DecodeString("", 59787));

            if (@event == null)
            {
                return;
            }

            var counter = 0;
            // Handlers are called one by one from the invocation list so the callback can run
            // between them.
            var delegates = @event.GetInvocationList();

            if (delegates.Length > startAfter)
            {
                foreach (EventHandler eventHandler in delegates)
                {
                    counter++;
                    eventHandler(sender, eventArgs);

                    // default(int) is 0, so the callback runs after every startAfter-th handler;
                    // with startAfter 2 and five handlers it runs after the second and fourth.
                    if (counter % startAfter == default(int))
                    {
                        fdsActionSprungpunkt();
                    }
                }

                return;
            }

            // With no more than startAfter handlers, the delegate is invoked in a single call and
            // the callback never runs.
            @event(sender, eventArgs);
        }
    }

    internal static class IDisposableExtensions
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(IDisposableExtensions));

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void DisposeDisposable(this IEnumerable enumerable)
        {
            if (enumerable == null)
            {
                return;
            }

            try
            {
                // The sequence is copied to a list first, so enumeration finishes before any
                // element is disposed. An enumeration failure is logged as a warning, not
                // rethrown. Per-element Dispose failures are caught in the object overload, so the
                // loop moves on.
                foreach (var element in GetAsList(enumerable))
                {
                    element.DisposeDisposable();
                }
            }
            catch (Exception fdsException)
            {
                LOG.Warn(
                    TextResources.DecodeString("", 62433).InvariantFormat(enumerable.GetType().FullName), fdsException);
            }
        }

        private static List<object> GetAsList(IEnumerable enumerable)
        {
            return new List<object>(from object i in enumerable select i);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void DisposeDisposable(this object maybeDisposable)
        {
            // Anything enumerable is treated as a collection: its elements are disposed, and the
            // object itself is not, even if it also implements IDisposable.
            var enumerable = maybeDisposable as IEnumerable;

            if (enumerable != null)
            {
                enumerable.DisposeDisposable();
                return;
            }

            try
            {
                var disposable = maybeDisposable as IDisposable;

                if (disposable == null)
                {
                    return;
                }

                disposable.Dispose();
            }
            catch (Exception exception)
            {
                // Dispose failures are logged with the runtime type name and swallowed.
                LOG.Warn(TextResources.DecodeString("", 59034).InvariantFormat(maybeDisposable.GetType().FullName), exception);
            }
        }

    }

    internal static class ObjectExtensions
    {
        public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this object attributeProvider)
        {
            object maybeType = attributeProvider;
            Assert.IsNotNull(maybeType, TextResources.DecodeString("", 60789));

            // A Type argument is inspected directly and any other object through its runtime type,
            // with inherited attributes included, so typeof(Foo) and a Foo instance give the same
            // result.
            return System.Linq.Enumerable.Cast<TAttribute>(((Type)(maybeType is Type ? maybeType : attributeProvider.GetType())).GetCustomAttributes(typeof(TAttribute), true));
        }
    }

    internal static class StringExtensions
    {
        /// <summary>
        /// Formats <paramref name="format"/> with <see cref="CultureInfo.CurrentCulture"/>.
        /// </summary>
        public static string CurrentCultureFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        public static string InvariantFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static string ToQuoted(this string input)
        {
            // Concatenation treats a null input as empty, so the result is then just the two
            // wrapping strings.
            return TextResources.DecodeString("", 62270) + input + TextResources.DecodeString("", 62270);
        }
    }
}

namespace System.Collections.Generic
{
    using System.Diagnostics;

    using Core.Utilities.Assertion;

    internal static class ICollectionExtensions
    {
        /// <summary>
        /// A null collection fails the assertion, and a read-only one throws before anything is
        /// added; a null source adds nothing. Elements go through the collection's own Add, so its
        /// duplicate rules apply, and if Add throws midway the earlier elements remain.
        /// </summary>
        [DebuggerStepThrough]
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> @enum)
        {
            ICollection<T> @this = collection;
            
            Assert.IsNotNull(@this, TextResources.DecodeString("", 60574));

            if (collection.IsReadOnly)
            {
                throw new ArgumentException(TextResources.DecodeString("", 57615));
            }

            if (@enum == null)
            {
                return;
            }

            foreach (var element in @enum)
            {
                collection.Add(element);
            }
        }
    }
}
