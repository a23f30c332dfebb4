using System.IO;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Tools.Symbol;

namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    /// <summary>
    /// Manages the zip files containing renderable controls to facilitate the lookup for controls.
    /// </summary>
    public class RenderableControlServiceCF : IRenderableControlService
    {
        #region Constants
        public const string ZipFileName = "RenderableControls.zip";

        private const string ZipPassword = "RenderableControls.xml";
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderableControlServiceCF"/>.
        /// </summary>
        public RenderableControlServiceCF()
        {
            compressedBitmaps = new LazyCF<ICompressedBitmaps>(() => new CompressedBitmaps());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the symbols in the zip files for faster retrieval and reduced memory impact
        /// </summary>
        void IRenderableControlService.Load()
        {
            LoadSymbolsFromZip();
        }

        /// <summary>
        /// Get the symbol from the internal zip file repository
        /// </summary>
        /// <param name="symbolName">Symbol name to retrieve</param>
        /// <returns>Symbol bitmap in the zip file repository</returns>
        INativeBitmap IRenderableControlService.GetSymbol(string symbolName)
        {
            return GetSymbolFromInternalZipFile(symbolName);
        }

        /// <summary>
        /// Close the bitmap and release the resources used
        /// </summary>
        /// <param name="compressedBitmap">bitmap to be closed</param>
        void IRenderableControlService.CloseSymbol(INativeBitmap compressedBitmap)
        {
            CloseCompressedBitmapInZip(compressedBitmap);
        }

        /// <summary>
        /// Loads the symbols in the zip files for faster retrieval and reduced memory impact
        /// </summary>
        private void LoadSymbolsFromZip()
        {
            var zipFilePath = Path.Combine(PeldevioApplication.StartupPath, "Symbol\\ImageLibrary.zip");

            compressedBitmaps.Value.Load(zipFilePath, ZipPassword);
        }

        private INativeBitmap GetSymbolFromInternalZipFile(string symbolName)
        {
            return compressedBitmaps.Value.UnzipBitmap(symbolName + ".bmp_files" + GraphicsQualitySuffix);
        }

        private void CloseCompressedBitmapInZip(INativeBitmap compressedBitmap)
        {
            compressedBitmaps.Value.CloseBitmap(compressedBitmap);
        }

        // Returns the sub-zip name for the required graphics quality level.
        private static string GraphicsQualitySuffix
        {
            get
            {
                return ((ISettings)GlobalsBase.Instance).ProjectSettings.GraphicsQualityMode != GraphicsQualityMode.LowQuality ? "64.zip" : "32.zip";
            }
        }
        #endregion

        #region Class data
        private readonly LazyCF<ICompressedBitmaps> compressedBitmaps;
        #endregion
    }
}
