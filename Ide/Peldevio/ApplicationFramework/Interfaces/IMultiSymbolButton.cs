using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The image placement of a button that shows symbols.
    /// </summary>
    public interface IMultiSymbolButton : ISymbol
    {
        double ImageWidth { get; set; }

        double ImageHeight { get; set; }

        Thickness ImageMargin { get; set; }
    }
}
