namespace Core.Component.Api.Design
{
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// Interface definition <see cref="IPeldevioDesignerHost"/>
    /// </summary>
    public interface IPeldevioDesignerHost : IDesignerHost
    {
        /// <summary>
        /// Gets the root designer.
        /// </summary>
        /// <value>The root designer.</value>
        IRootDesigner RootDesigner { get; }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <typeparam name="T">A typed service reference</typeparam>
        /// <returns>A typed service reference</returns>
        T GetService<T>() where T : class;

        /// <summary>
        /// Sets the dirty flag that indicates a change to the design document.
        /// </summary>
        void SetDirty();

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Gets a value indicating whether this instance is view loaded.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is view loaded; otherwise, <c>false</c>.
        /// </value>
        bool IsViewLoaded { get; }

        /// <summary>
        /// Loads the view.
        /// </summary>
        /// <returns>A value that indicates whether the view has been loaded.</returns>
        bool LoadView();

        /// <summary>
        /// Occurs when [load view complete].
        /// </summary>
        event EventHandler LoadViewComplete;

        /// <summary>
        /// Occurs when [designer saved].
        /// </summary>
        event EventHandler DesignerSaved;

        /// <summary>
        /// Occurs when [saving designer].
        /// </summary>
        event EventHandler SavingDesigner;

        /// <summary>
        /// Occurs when [designer created].
        /// </summary>
        event EventHandler DesignerCreated;

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        bool IsDisposed { get; }

    }
}
