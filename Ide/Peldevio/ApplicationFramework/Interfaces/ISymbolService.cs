using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides functions for managing and accessing the symbol (graphics) library.
    /// </summary>
    public interface ISymbolService : ISymbolServiceCF
    {
        #region Methods

        /// <summary>
        /// Gets the first image of the symbol from the library.
        /// </summary>
        /// <param name="symbolName">Name of the symbol.</param>
        /// <param name="transparent">For symbols with a lasso don't return the lasso itself, but the transparent image itself. Has no effect for other symbol types.</param>
        /// <returns>The image of the symbol</returns>
        BitmapSource GetSymbolFx(string symbolName, bool transparent = false);

        /// <summary>
        /// Opens a symbol from the library and gets a readable data stream.
        /// </summary>
        /// <param name="symbolName">Name of the symbol</param>
        /// <returns>Readable data stream of the symbol</returns>
        Stream GetSymbolStream(string symbolName);

        /// <summary>
        /// Gets a vector symbol from the library.
        /// </summary>
        /// <param name="symbolName">Name of the symbol</param>
        /// <returns>The vector symbol</returns>
        FrameworkElement GetVectorSymbol(string symbolName);

        #endregion

        /// <summary>
        /// Get an image that will be used when there is nothing selected in a symbol picker control.
        /// </summary>
        BitmapSource DefaultImageFx { get; }
    }
}
