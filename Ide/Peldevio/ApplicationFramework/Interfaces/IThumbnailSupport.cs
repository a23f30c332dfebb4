using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A root designer that can draw a thumbnail picture of what it designs (the project item's preview).
    /// </summary>
    public interface IThumbnailSupport
    {
        Image CreateThumbnail(int width, int height);
    }
}
