using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Dockable tool window with an icon.
    /// </summary>
    public interface IToolWindow : IWindow
    {
        ImageSource ImageSource { get; }
    }
}
