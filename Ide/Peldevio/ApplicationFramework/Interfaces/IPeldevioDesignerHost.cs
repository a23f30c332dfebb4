using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Designer host with explicit view loading; LoadViewComplete fires only after LoadView has
    /// succeeded.
    /// </summary>
    public interface IPeldevioDesignerHost : IDesignerHost, IServiceContainer, IServiceProvider
    {
        void Deactivate();
        void SetDirty();
        bool IsDisposed { get; }
        IDesignerBase RootDesigner { get; }
        T GetService<T>() where T : class;
        bool IsViewLoaded { get; }
        bool LoadView();

        /// <summary>
        /// Event is fired after successful completion of LoadView method (when view is loaded).
        /// </summary>
        event EventHandler LoadViewComplete;
    }
}
