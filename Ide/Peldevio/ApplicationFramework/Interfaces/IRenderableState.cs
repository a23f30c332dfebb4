/*
 * A renderable that can also render from a file path and lists its state names.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderableState : IRenderable
    {
        BitmapSource Render(string filePath);
        IList<string> StateNames { get; }
    }
}
