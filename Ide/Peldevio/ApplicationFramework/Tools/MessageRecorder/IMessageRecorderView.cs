using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    /// <summary>
    /// Interface for the message recorder view.
    /// </summary>
    public interface IMessageRecorderView
    {
        /// <summary>
        /// Gets/Sets the collection of image messages.
        /// </summary>
        /// <value>
        /// The image messages.
        /// </value>
        IList<ImageMessage> ImageMessages { get; set; }

        /// <summary>
        /// Shows the messages.
        /// </summary>
        /// <param name="caption">The caption.</param>
        void ShowMessages(string caption);
    }
}
