namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// Represent an item that can be drawn. Has properties for Visible, Enabled, and a IScreen Owner that is a IScreen.
    /// </summary>
    public interface IDrawingPrimitive : IBindableComponent, IScreenOwner
    {
        /// <summary>
        /// Gets or sets the visible state of a control. Non visible controls can still receive function execution.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the widget will accept inputs.
        /// </summary>
        bool Enabled { get; set; }
    }
}
