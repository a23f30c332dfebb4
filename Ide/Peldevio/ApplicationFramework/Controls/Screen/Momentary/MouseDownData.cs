namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    #region Using directives

    using System.Windows;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// Context of a mouse down event.
    /// </summary>
    internal class MouseDownData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MouseDownData"/> class.
        /// </summary>
        /// <param name="mouseDevice">The mouse device.</param>
        /// <param name="source">The source.</param>
        public MouseDownData(MouseDevice mouseDevice, UIElement source)
        {
            // Captures the device that pressed so a synthetic release can be raised on the same
            // device later.
            this.MouseDevice = mouseDevice;
            // The element that receives the synthetic release events when the screen switches
            // during a hold.
            this.Source = source;
        }

        /// <summary>
        /// Gets or sets the mouse device.
        /// </summary>
        /// <value>
        /// The mouse device.
        /// </value>
        public MouseDevice MouseDevice { get; private set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public UIElement Source { get; private set; }
    }
}
