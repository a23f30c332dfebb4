/*
 * Wraps a PDF library that uses integer handles for documents and pages.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides platform-specific functionality
    /// </summary>
    public interface IPdfViewerSDK
    {
        void InitLibrary(IntPtr processHandle);

        void DestroyLibrary();

        void UnlockDLL(string licenseId, string unlockCode);

        /// <summary>
        /// Returns an integer document handle; CloseDocument, GetPageCount, LoadPage and
        /// FillBookmarkToc take that handle as their document argument.
        /// </summary>
        int LoadDocument(string filePath, string password);

        int CloseDocument(int pdfDoc);

        int GetPageCount(int pdfDoc);

        /// <summary>
        /// Returns an integer page handle; GetPageWidth, GetPageHeight, RenderPage and ClosePage
        /// take that handle.
        /// </summary>
        int LoadPage(int pdfDoc, int pageIndex);

        double GetPageWidth(int pdfPage);

        double GetPageHeight(int pdfPage);

        /// <summary>
        /// Draws the page onto the device context given by hdc.
        /// </summary>
        void RenderPage(IntPtr hdc, int pdfPage, int startX, int startY, int sizeX, int sizeY, int rotate, int flags, int clientWidth, int clientHeight);

        int ClosePage(int pdfPage);

        int GetDeviceCapsEx(IntPtr handle, int index);

        IntPtr GetProcessHandleForLibrary();

        bool FillBookmarkToc(int document, TreeView tocTreeView);
    }
}
