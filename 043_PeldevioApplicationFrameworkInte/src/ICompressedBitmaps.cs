using System;
using System.Drawing;
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Open the zip before unzipping; close each bitmap and then the file. Draw overloads add a
    /// source rectangle, a clip rectangle and a transparent colour.
    /// </summary>
    public interface ICompressedBitmaps
    {
        bool OpenZipFile(string zipFileName);
        void CloseZipFile();

        INativeBitmap UnzipBitmap(string symbolFileName);
        void CloseBitmap(INativeBitmap bitmap);
    
        bool IsTransparent(string symbolFileName);
        Stream UnzipFile(string fileName);
        void Load(string fullSymbolPath, string xmlFileName);
    }
}
