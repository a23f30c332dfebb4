/*
 * Screen data for the clipboard: format name, screen name, thumbnail, additional files, settable
 * XAML and the name of the originating screen.
 */
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenDataObject
    {
        string ClipboardFormat { get; }
        string Name { get; }
        BitmapSource Thumbnail { get; }
        AdditionalFileInfoList AdditionalFiles { get; }
        string Xaml { get; set; }
        string OriginatingScreenName { get; }
    }
}
