/*
 * A disposable editor with a name, display name and WPF container that is activated, with a
 * reactivation flag, deactivated and closed.
 */
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerEditor: IDisposable
    {
        string Name { get; }
        string DisplayName { get; }
        FrameworkElement Container { get; }
        void Activate(bool reactivation);
        void Deactivate();
        void Close();
    }
}
