/*
 * Implements the message box contract by passing all four arguments straight to the WPF
 * MessageBox.
 */
using System.Windows;

namespace ValleNia.Services
{
    internal class MessageBoxService : IMessageBoxService
    {
        public MessageBoxResult Show(string message, string title, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, title, button, image);
        }
    }
}
