/*
 * Contract for showing a message box and returning which button was pressed.
 */
using System.Windows;

namespace ValleNia.Services
{
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string message, string title, MessageBoxButton button, MessageBoxImage image);
    }
}
