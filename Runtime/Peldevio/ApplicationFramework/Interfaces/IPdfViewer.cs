using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A PDF viewer of one platform: the document source, page navigation and zoom.
    /// </summary>
    public interface IPdfViewer
    {
        string FileName { get; set; }

        bool UseProjectFilesAsSource { get; set; }

        bool UseExternalCFcardAsSource { get; set; }

        int ActivePageIndex { get; }

        int NumberOfPages { get; }

        double CurrentZoomValue { get; set; }

        void GotoFirstPage();

        void GotoLastPage();

        void GotoNextPage();

        void GotoPreviousPage();

        void GotoPage(int index);

        void FitToViewWidth();

        bool LoadPdfDocument(string filename, int pageIndex);

        void Zoom(double zoomFactor);

        void ZoomIn();

        void ZoomOut();

        void BeginInit();

        void EndInit();

        void Dispose();

        bool UpdateTableOfContents(TreeView tocTreeView);
    }
}
