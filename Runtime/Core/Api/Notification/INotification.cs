using System.Drawing;

namespace Core.Api.Notification
{
    /// <summary>
    /// A message, with an optional bitmap, shown by the <see cref="INotifierService"/>.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// The text shown.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// The bitmap shown before the text, or null.
        /// </summary>
        Bitmap Bitmap { get; set; }

        /// <summary>
        /// The size the notification takes.
        /// </summary>
        Size Size { get; set; }

        /// <summary>
        /// Whether the size follows the text.
        /// </summary>
        bool AutomaticResizing { get; set; }

        /// <summary>
        /// Draws the notification into the given rectangle.
        /// </summary>
        void OnPaint(Graphics graphics, RectangleF rectangle, Font font, Brush brush);
    }
}
