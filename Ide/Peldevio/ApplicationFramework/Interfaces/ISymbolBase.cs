/*
 * Defines an image alignment enum and the properties of a symbol: its name, read-only size, image
 * alignment and transparency.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum ImageAlignment
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        Fill = 4
    }

    public interface ISymbolBase
    {
        string SymbolName { get; set; }

        double SymbolHeight { get; }

        double SymbolWidth { get; }

        ImageAlignment ImageAlignment { get; set; }

        bool SymbolTransparent { get; set; }
    }
}
