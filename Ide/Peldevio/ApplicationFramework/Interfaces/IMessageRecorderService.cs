/*
 * Collects messages, each with a MessageBoxImage, under a caption given to Begin, ending with
 * EndAndShow or Cancel; MessageCount gives how many were added.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMessageRecorderService
    {
        void Begin(string caption);
        void Cancel();
        void EndAndShow();
        void AddMessage(string message, MessageBoxImage messageBoxImage);
        int MessageCount { get; }
    }
}
