using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Symbol information
    /// </summary>
    public interface ISymbolInfo : ISymbolInfoCF
    {
        #region Properties

        /// <summary>
        /// Get a new stream of the symbol file.
        /// </summary>
        Stream SymbolStream { get; }

        /// <summary>
        /// Gets the first image of the symbol.
        /// </summary>
        /// <value>The image.</value>
        BitmapSource Symbol { get; }

        /// <summary>
        /// if present, get the transparent version of the image.
        /// </summary>
        /// <value>The image.</value>
        BitmapSource TransparentSymbol { get; }

        /// <summary>
        /// Gets the vector symbol.
        /// </summary>
        FrameworkElement VectorSymbol { get; }

        /// <summary>
        /// Checks whether a symbol is a vector symbol.
        /// </summary>
        bool IsVectorSymbol { get; }

        #endregion Properties
    }
}
