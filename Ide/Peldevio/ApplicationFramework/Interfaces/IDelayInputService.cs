/*
 * Starts the service and attaches or detaches popup windows to it.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDelayInputService
    {
        void Start();
        void HookupPopup(Window popupWindow);
        void UnhookPopup(Window popupWindow);
    }
}
