namespace Core.Component.Engine.Design
{
    using System.ComponentModel.Design;
    using System.Windows;

    /// <summary>
    /// Interface definition <see cref="IDesignerWindow"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This interface contains members for a window that can display an <see cref="IDesignerHost"/>.
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    public interface IDesignerWindow
    {
        /// <summary>
        /// Gets the designer host.
        /// </summary>
        /// <value>The designer host.</value>
        IDesignerHost DesignerHost { get; }
        /// <summary>
        /// Gets the designer view.
        /// </summary>
        /// <value>The designer view.</value>
        FrameworkElement DesignerView { get; }

    }
}
