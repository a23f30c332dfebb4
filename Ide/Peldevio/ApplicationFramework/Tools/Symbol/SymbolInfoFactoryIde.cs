/*
 * Builds symbol info objects from a file or from an open image stream. The public overload first
 * checks that the file exists. Component-library files become vector symbols built from their
 * loaded XAML. Any other file is opened read-only and passed as a stream to the internal overload.
 * That overload reads the width, height and transparency support, and for animated images adds one
 * frame entry per frame, keeping each frame's delay.
 */
using System.IO;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// Factory class to create SymbolInfo.
    /// </summary>
    public class SymbolInfoFactoryIde : SymbolInfoFactory
    {
        /// <inheritdoc />
        public virtual ISymbolInfo CreateSymbolInfo(string symbolName, string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(TextsIde.FileNotFound.GetTranslation(), fileName);
            }

            if (ComponentLibraryHelperIde.IsComponentLibraryFile(fileName))
            {
                return new VectorSymbolInfo(symbolName, fileName, ScreenObjectComponent.LoadXaml(fileName));
            }

            // FileShare.Read lets other readers open the file at the same time, and the using
            // block disposes the stream after the internal overload has built the symbol.
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return this.CreateSymbolInfo(symbolName, stream, fileName);
            }
        }

        internal ISymbolInfo CreateSymbolInfo(string symbolName, Stream imageStream, string fileName = "")
        {
            using (var imageInfo = new ImageInfo(imageStream))
            {
                ISymbolInfo symbol = new SymbolInfo(symbolName, fileName, imageInfo.Width, imageInfo.Height, imageInfo.SupportsTansparency);

                if (imageInfo.IsAnimated)
                {
                    // Frames are added in the order GetFrames yields them, so a non-animated image
                    // gets no frames from this step.
                    foreach (var frameInfo in AnimationHelper.GetFrames(imageStream, symbolName))
                    {
                        symbol.Frames.Add(new SymbolFrameInfo(frameInfo.Delay));
                    }
                }

                return symbol;
            }
        }
    }
}
