/*
 * Shows the wait cursor for the lifetime of an instance, both in Windows Forms through
 * Application.UseWaitCursor and in WPF through Mouse.OverrideCursor. Disposing sets UseWaitCursor
 * back to the value read at construction and clears OverrideCursor.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Use the using keyword to create a scope for an object with an IDisposable interface, it will automatically call Dispose.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly bool showingWaitCursorAlready;
        public WaitCursor()
        {
            showingWaitCursorAlready = Application.UseWaitCursor;
            ShowWaitCursor();
        }

        private void ShowWaitCursor()
        {
            // The assignment is repeated until the property reads back the requested value.
            while (!Application.UseWaitCursor)
            {
                Application.UseWaitCursor = true;
            }
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        }

        private void RestoreCursor()
        {
            while (Application.UseWaitCursor != showingWaitCursorAlready)
            {
                Application.UseWaitCursor = showingWaitCursorAlready;
            }
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                RestoreCursor();
            }
        }

        /// <summary>
        /// Because Dispose is implemented explicitly, it can only be called through an IDisposable
        /// reference, such as the one a using statement provides.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
