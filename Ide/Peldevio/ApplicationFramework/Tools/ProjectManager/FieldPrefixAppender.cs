/*
 * Adds a field prefix to the names of a list of framework elements for the lifetime of a
 * disposable scope, and strips it again on disposal; each Group's items are renamed recursively.
 * The constructor suspends property-changed notifications on an optional container before
 * renaming. Dispose strips the prefixes before resuming notifications, so each Begin is matched by
 * one End. A static helper strips prefixes at once inside its own Begin/End pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// IDispose based class that uses the RAII pattern to add a prefix to the Name field of all FrameworkElements in a list.
    /// If the elements are Groups with child elements, then it will also add the prefix to to all of the Group's child elements.
    /// </summary>
    public class FieldPrefixAppender : IDisposable
    {
        bool disposed = false;
        readonly IList<FrameworkElement> elementsWithPrefixes;
        readonly ISuppressPropertyChanged suppressablePropertyChangedContainer;

        /// <summary>
        /// Callers wrap the returned object in a using block; the names regain their unprefixed
        /// form only when Dispose is called explicitly.
        /// </summary>
        public static IDisposable TogglePrefixOnElements(IList<FrameworkElement> elements, ISuppressPropertyChanged suppressableObject)
        {
            return new FieldPrefixAppender(elements, suppressableObject, AppendState.AddRemove);
        }

        public static void RemovePrefixFromElements(IList<FrameworkElement> elements, ISuppressPropertyChanged suppressableObject)
        {
            // A null container skips suppression, and the names are still changed.
            if (suppressableObject != null) { suppressableObject.Begin(); }
            RemovePrefixFromElements(elements);
            if (suppressableObject != null) { suppressableObject.End(); }
        }

        ~FieldPrefixAppender() => Dispose(false);

        protected FieldPrefixAppender(IList<FrameworkElement> elements, ISuppressPropertyChanged suppressablePropertyChangedContainer, AppendState appendState)
        {
            elementsWithPrefixes = elements;
            this.suppressablePropertyChangedContainer = suppressablePropertyChangedContainer;

            // Disable property change notifications
            Suppress(true);

            // With Remove the names are left alone here, but Dispose still strips prefixes from
            // them.
            if (appendState != AppendState.Remove)
            {
                AddPrefixToElements(elementsWithPrefixes);
            }
        }

        protected void AddPrefixToElements(IEnumerable elements)
        {
            if (elements == null) { return; }
            // The foreach casts every item to FrameworkElement, so any other item in the list or
            // in a Group's items throws InvalidCastException.
            foreach (FrameworkElement element in elements)
            {
                element.Name = CodeGenerationHelper.AddFieldPrefix(element.Name);
                if (!(element is Group group)) continue;
                AddPrefixToElements(group.Items);
            }
        }

        #region IDisposable Support

        protected enum AppendState { AddRemove, Remove }

        static void RemovePrefixFromElements(IEnumerable elements)
        {
            if (elements == null) { return; }
            foreach (FrameworkElement element in elements)
            {
                element.Name = CodeGenerationHelper.RemoveFieldPrefix(element.Name);
                if (!(element is Group group)) continue;
                RemovePrefixFromElements(group.Items);
            }
        }

        private void Suppress(bool suppress)
        {
            if (suppressablePropertyChangedContainer == null)
            {
                return;
            }

            if (suppress)
            {
                suppressablePropertyChangedContainer.Begin();
            }
            else
            {
                suppressablePropertyChangedContainer.End();
            }
        }

        /// <summary>
        /// A finalizer call (disposing false) only marks the object disposed, so names and
        /// notifications stay as they were; the flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Prefixes are stripped while notifications are still suppressed, so the renames
                // raise no change events before End runs.
                RemovePrefixFromElements(elementsWithPrefixes);

                // Re-enable property change notifications
                Suppress(false);
            }

            disposed = true;
        }

        /// <summary>
        /// Dispose is implemented explicitly, so it is reached through the IDisposable that the
        /// factory returns; the finalizer is then skipped because cleanup is done.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
