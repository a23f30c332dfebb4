/*
 * Pairs a message text with a MessageBoxImage icon value for later display; both are set once in
 * the constructor, and the private setters keep them from being changed from outside afterwards.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    public class ImageMessage
    {
        #region Fields

        private string message;
        private MessageBoxImage image;
        #endregion

        public ImageMessage(string message, MessageBoxImage image)
        {
            Message = message;
            Image = image;
        }

        #region Properties
        public string Message
        {
            get
            {
                return message;
            }
            private set
            {
                message = value;
            }
        }

        public MessageBoxImage Image
        {
            get
            {
                return image;
            }
            private set
            {
                image = value;
            }
        }
        #endregion
    }
}
