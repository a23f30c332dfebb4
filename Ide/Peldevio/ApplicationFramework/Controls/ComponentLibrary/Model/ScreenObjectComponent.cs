using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.Compression;
using Peldevio.Compression.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// Reads a component library file (a zip archive): the component's XAML and its stored preview
    /// image. The archive's XAML entry and its PNG entry are taken; no code names them otherwise.
    /// </summary>
    public static class ScreenObjectComponent
    {
        private const string XamlExtension = ".xaml";
        private const string ThumbnailExtension = ".png";

        public static string LoadXaml(string fileName)
        {
            using (IZipArchive archive = ZipArchive.Open(fileName, null))
            using (var reader = new StreamReader(GetEntry(archive, fileName, XamlExtension).GetStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public static BitmapSource LoadThumbnail(string fileName)
        {
            using (IZipArchive archive = ZipArchive.Open(fileName, null))
            using (var stream = new MemoryStream())
            {
                // The bitmap is decoded from a copy, so it stays valid once the archive is closed.
                using (Stream entryStream = GetEntry(archive, fileName, ThumbnailExtension).GetStream())
                {
                    entryStream.CopyTo(stream);
                }
                stream.Position = 0L;
                return BitmapHelper.CreateBitmapSourceFromStream(stream, BitmapCacheOption.OnLoad);
            }
        }

        private static IZipEntry GetEntry(IZipArchive archive, string fileName, string extension)
        {
            IZipEntry entry = archive.GetEntries().FirstOrDefault(e => string.Equals(Path.GetExtension(e.Name), extension, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                throw new FileFormatException(new Uri(Path.GetFullPath(fileName)), extension);
            }
            return entry;
        }
    }
}
