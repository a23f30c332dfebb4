using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A native bitmap held by its handle, with the symbol it was loaded for. Age and the
    /// reference count let a cache drop bitmaps that are old and no longer used.
    /// </summary>
    public interface INativeBitmap : IDisposable
    {
        /// <summary>
        /// The image itself, for drawing with System.Drawing.
        /// </summary>
        System.Drawing.Bitmap Bitmap { get; }

        string FileName { get; }

        string SymbolName { get; }

        IntPtr GetHbitmap { get; }

        int Width { get; }

        int Height { get; }

        ISymbolInfoCF Information { get; }

        int Age { get; }

        /// <summary>
        /// True when no user holds a reference any more.
        /// </summary>
        bool Unreferenced { get; }

        /// <summary>
        /// Memory taken by the bitmap in bytes.
        /// </summary>
        int Size { get; }

        void IncreaseReferenceCount();

        /// <summary>
        /// Returns true when the last reference is gone.
        /// </summary>
        bool DecreaseReferenceCount();

        void IncreaseAge();

        void ResetAge();
    }
}
