/*
 * Describes a controller by read-only brand and protocol names and settable image paths.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IController
    {
        string BrandName { get; }
        string ProtocolName { get; }
        string ImageSource { get; set; }
        string BrandImageSource { get; set; }
    }
}
