/*
 * A named symbol with stretch and transparency flags and a settable width and height, plus
 * ResetSize and Refresh methods.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbol
    {
        bool Stretch { get; set; }
        string SymbolName { get; set; }

        bool Transparent { get; set; }

        double SymbolWidth { get; set; }
        double SymbolHeight { get; set; }

        void ResetSize();

        void Refresh();
    }
}
