using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Interfaces.Runtime;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Gives the file encoder that writes a rendered bitmap in the form a graphics quality mode asks for.
    /// </summary>
    public interface IBitmapEncoderFactory
    {
        IBitmapFileEncoder GetEncoder(GraphicsQualityMode quality, BitmapSource bitmapSource);
    }

    /// <summary>
    /// Writes one bitmap to an image file.
    /// </summary>
    public interface IBitmapFileEncoder
    {
        void Save(string fileName);
    }
}
