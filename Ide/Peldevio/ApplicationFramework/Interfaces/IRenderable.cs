/*
 * Declares one method that renders the implementer to a WPF BitmapSource.
 */
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderable
    {
        BitmapSource Render();
    }
}
