using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// the class derives from UserControl and implements IDisposable pattern,  
    /// by carefully disposing all of the logical elements at the right places in the UI tree 
    /// for example, by unsubscribing from events which may result in memory leaks.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DisposableUserControl : UserControl, IDisposable
    {
        #region Fields

        private bool isAlreadyDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the control has already been disposed.
        /// </summary>
        private bool IsAlreadyDisposed
        {
            get
            {
                return isAlreadyDisposed;
            }
            set
            {
                isAlreadyDisposed = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dispose method as required by the <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
            // Passing true lets Dispose(bool) walk the logical tree. SuppressFinalize follows the
            // standard pattern even though this class declares no finalizer.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// the dispose pattern
        /// derived class which holds other unmanaged resources will override this
        /// and call it base Dispose(bool) method to let the base class release
        /// the unmanged resources properly.
        /// </summary>
        /// <param name="disposing">true if Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            //already disposed
            if (this.IsAlreadyDisposed)
            {
                // Repeated calls return here, so descendants are disposed at most once, however
                // many times Dispose is called.
                return;
            }

            //disposing all the user controls in the FE tree
            //so that they are able to unbind/unsubscribe all resources
            if (disposing)
            {
                // Descendants are disposed only on an explicit Dispose(true). On the disposing ==
                // false path, no other managed objects are touched.
                this.DisposeLogicalDescendants();
            }

            // The flag is set even when disposing is false, so a later Dispose(true) call does not
            // dispose the descendants.
            this.IsAlreadyDisposed = true;
        }

        #endregion 
    }
}
