using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Media.Imaging;
using Core.Api.DI;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Interfaces.Controls;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.BitmapGeneration
{
    /// <summary>
    /// Provides the bitmap encoder factory service.
    /// </summary>
    [PeldevioTool]
    public class BitmapGenerationTool : ToolBaseIde
    {
        /// <summary>
        /// Register the services this tool provides with the container.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterService<IBitmapEncoderFactory>(new BitmapEncoderFactory());
        }
    }

    internal sealed class BitmapEncoderFactory : IBitmapEncoderFactory
    {
        public IBitmapFileEncoder GetEncoder(Interfaces.Runtime.GraphicsQualityMode quality, BitmapSource bitmapSource)
        {
            // Every quality mode except Low gets lossless PNG; Low gets a 16-bit RGB565 bitmap.
            if (quality != Interfaces.Runtime.GraphicsQualityMode.Low)
            {
                return new PngFileEncoder
                {
                    UnderlyingBitmapImage = bitmapSource
                };
            }

            return new Rgb565BmpFileEncoder
            {
                BitmapSource = bitmapSource
            };
        }

        /// <summary>
        /// Same quality rule as GetEncoder, but this returns the plain WPF encoder without a file
        /// wrapper.
        /// </summary>
        public BitmapEncoder GetBitmapEncoder(Interfaces.Runtime.GraphicsQualityMode quality)
        {
            if (quality != Interfaces.Runtime.GraphicsQualityMode.Low)
                return new PngBitmapEncoder();

            return new BmpBitmapEncoder();
        }
    }

    /// <summary>
    /// Encodes a BitmapSource to a PNG file
    /// </summary>
    internal sealed class PngFileEncoder : IBitmapFileEncoder
    {
        /// <summary>
        /// The bitmap to encode. Set this before using WriteToFile
        /// </summary>
        public BitmapSource UnderlyingBitmapImage { get; set; }

        /// <summary>
        /// Writes out a image file from <see cref="UnderlyingBitmapImage"/>
        /// </summary>
        /// <param name="imagePath"></param>
        void IBitmapFileEncoder.Save(string fileName) => WriteToFile(fileName);

        public void WriteToFile(string imagePath)
        {
            BitmapEncoder encoder = new PngBitmapEncoder();

            // UnderlyingBitmapImage must be set before this call; the frame is created from it.
            encoder.Frames.Add(BitmapFrame.Create(UnderlyingBitmapImage));

            using Stream bmpStream = System.IO.File.OpenWrite(imagePath);

            // OpenWrite does not truncate the file, so writing over a longer existing file leaves
            // its old trailing bytes after the new PNG data.
            encoder.Save(bmpStream);
        }
    }
}
