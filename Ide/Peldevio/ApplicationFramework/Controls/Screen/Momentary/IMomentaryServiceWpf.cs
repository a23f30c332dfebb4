/*
 * Declares a WPF service contract for registering and unregistering dependency objects, plus a
 * hook for screen switching.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    public interface IMomentaryServiceWpf
    {
        void Register(DependencyObject dependencyObject);

        void Unregister(DependencyObject dependencyObject);

        void HandleSwitchingScreen();
    }
}
