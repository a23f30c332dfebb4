/*
 * Exposes a designer's host together with the WPF element that displays it.
 */
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerWindow
    {
        IDesignerHost DesignerHost { get; }

        System.Windows.FrameworkElement DesignerView { get; }
    }
}
