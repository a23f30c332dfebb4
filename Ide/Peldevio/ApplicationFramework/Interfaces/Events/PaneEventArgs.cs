using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Custom EventArgs for Window Pane events.
    /// </summary>
    public class PaneEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Window Pane being activated.
        /// </summary>
        public IPane Pane { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaneEventArgs"/> class.
        /// </summary>
        /// <param name="pane"></param>
        public PaneEventArgs(IPane pane)
        {
            // The private setter fixes the pane at construction, so every handler sees the same
            // pane.
            this.Pane = pane;
        }
    }
}
