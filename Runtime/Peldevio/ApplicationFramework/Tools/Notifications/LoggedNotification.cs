/*
 * Implements a notification that writes its message to the log instead of drawing anything, so
 * notifications work with nobody at the screen. Only Message has behaviour; the other interface
 * members either store values or do nothing.
 */
using System.Drawing;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
    /// <summary>
    /// A notification derived from <see cref="Core.Api.Notification.INotification"/>, which
    /// is logged instead of showing a window.
    /// This is to allow unattended operation.
    /// </summary>
    public class LoggedNotification : NotifyPropertyChangedCF, Core.Api.Notification.INotification
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LoggedNotification));
        private string _message;

        #region implementing INotification

        Size Core.Api.Notification.INotification.Size { get; set; }

        Bitmap Core.Api.Notification.INotification.Bitmap { get; set; }

        string Core.Api.Notification.INotification.Message
        {
            get { return _message; }
            set
            {
                // Assigning the same text again returns here, so the message is neither logged
                // twice nor reported as changed.
                if (_message == value)
                {
                    return;
                }
                _message = value;
                // A null or empty message is still stored and still raises the change event, but
                // it writes no log line.
                if (!string.IsNullOrEmpty(_message))
                {
                    logger.Info("Notification: " + _message);
                }
                this.FirePropertyChanged("Message");
            }
        }

        bool Core.Api.Notification.INotification.AutomaticResizing { get; set; }

        /// <summary>
        /// Painting does nothing because there is no window to draw into.
        /// </summary>
        void Core.Api.Notification.INotification.OnPaint(System.Drawing.Graphics graphics, System.Drawing.RectangleF rectangle, System.Drawing.Font font, System.Drawing.Brush brush)
        {
        }

        #endregion
    }
}
