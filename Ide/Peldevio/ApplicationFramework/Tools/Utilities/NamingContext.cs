/*
 * Tracks which names are already in use, with optional metadata per name, and hands out either a
 * fresh tracking context or one shared context that tracks nothing. Each CreateNamingContext call
 * returns its own NamingContext with an empty dictionary, so separate contexts never see each
 * other's names. Names are keyed through IgnoreCasingStringEqualityComparer, and allocating a name
 * the comparer already holds throws instead of overwriting it. After Dispose, AllocName, HasName
 * and a second Dispose all hit an assertion, while GetMetadata does not check disposal.
 * NoNamingContext accepts every allocation, reports no name as taken and returns default metadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Utilities
{
    public static class NamingContextFactory
    {
        /// <summary>
        /// Each call builds a new context whose name set starts empty; nothing is shared between
        /// the returned instances.
        /// </summary>
        public static INamingContext CreateNamingContext()
        {
            return new NamingContext();
        }

        /// <summary>
        /// Every read returns the same instance, so callers can compare against it or share it
        /// freely because it holds no state.
        /// </summary>
        public static INamingContext NoNamingContext
        {
            get
            {
                return _singleton.Value;
            }
        }

        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses thread-safe initialization, so concurrent
        /// first reads still create just one instance.
        /// </summary>
        private static readonly Lazy<INamingContext> _singleton = new Lazy<INamingContext>(() => new NeverHasAnyNamingContext());

        private class NamingContext :
            INamingContext, IDisposable
        {
            public NamingContext()
            {
                m_disposed = false;
                // The comparer passed here decides which two names count as the same key for
                // AllocName, HasName and GetMetadata.
                m_existingNames = new Dictionary<string, object>(new IgnoreCasingStringEqualityComparer());
            }

            #region INamingContext Members

            public void AllocName<T>(string neededName, T metaData)
            {
                AssertNotDisposed();
                // Dictionary.Add throws ArgumentException when the comparer finds the name already
                // present and ArgumentNullException for a null name, so a name can be allocated
                // only once.
                m_existingNames.Add(neededName, metaData);
            }

            public void AllocName(string neededName)
            {
                // Stores null as the metadata, so GetMetadata for this name returns null for a
                // reference type and fails to unbox for a value type.
                AllocName<Object>(neededName, null);
            }

            public bool HasName(string neededName)
            {
                AssertNotDisposed();
                return m_existingNames.ContainsKey(neededName);
            }

            #endregion // INamingContext Members

            #region IDisposable Members

            public void Dispose()
            {
                // Only sets the flag: stored names stay in the dictionary, and disposing a second
                // time asserts.
                AssertNotDisposed();
                m_disposed = true;
            }

            #endregion // IDisposable Members

            #region INamingContext Members

            [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
            public T GetMetadata<T>(string neededName)
            {
                // The indexer throws KeyNotFoundException for a name never allocated, and the cast
                // throws InvalidCastException when T does not match the stored object's type.
                return (T)m_existingNames[neededName];
            }

            #endregion

            #region privates

            private void AssertNotDisposed()
            {
                Assert.IsFalse(m_disposed, "The naming context has been disposed.");
            }

            private bool m_disposed;
            private readonly Dictionary<string, object> m_existingNames;

            #endregion
        }

        /// <summary>
        /// Null-object variant: every member is a no-op, so callers can use a context without
        /// checking for null.
        /// </summary>
        private class NeverHasAnyNamingContext :
            INamingContext, IDisposable
        {
            #region INamingContext Members

            public void AllocName<T>(string neededName, T metaData)
            {
                // Null naming context - no namespace tracking is desired
            }

            public void AllocName(string neededName)
            {
                // Null naming context - no namespace tracking is desired
            }

            public bool HasName(string neededName)
            {
                // Always false, so callers using this context never detect a name collision.
                return false;
            }

            public T GetMetadata<T>(string neededName)
            {
                return default(T);
            }

            #endregion // INamingContext Members

            #region IDisposable Members

            public void Dispose()
            {
                // Null naming context - no namespace tracking is desired
            }

            #endregion // IDisposable Members
        }
    };
}
