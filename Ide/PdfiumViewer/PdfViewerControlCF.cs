namespace PdfiumViewer
{
    public sealed class PdfViewerControlCF
    {
    }

    public sealed class PdfViewerControlAdapter
    {

    }

    public sealed class PdfRenderer : System.Windows.Forms.Control
    {

        PdfViewerZoomMode zoomMode;
        public PdfViewerZoomMode ZoomMode { get => zoomMode; set => zoomMode = value; }

        int page;
        public int Page { get => page; set => page = value; }

        double zoom;
        public double Zoom { get => zoom; set => zoom = value; }

        public void Load(PdfDocument doc)
        {
        }
    }

    public sealed class PdfDocument
    {
        /// <summary>
        /// Never assigned, so PageCount is always 0 and page loops run zero times.
        /// </summary>
        readonly int count_;
        public int PageCount => count_;

        /// <summary>
        /// Both overloads ignore their argument and never read the stream or path.
        /// </summary>
        public static PdfDocument Load(System.IO.Stream s) => new PdfDocument();
        public static PdfDocument Load(string s) => new PdfDocument();

        public void Render(int pageNumber, float DpiX, float DpiY, PdfRenderFlags flags)
        {
        }

        public System.Drawing.Printing.PrintDocument CreatePrintDocument(PdfPrintMode mode) => new System.Drawing.Printing.PrintDocument();
        /// <summary>
        /// Always returns an empty list, whatever text and flags are passed.
        /// </summary>
        public PdfMatches Search(string text, bool a, bool b) => new PdfMatches();

        /// <summary>
        /// Never assigned, so Bookmarks is null; callers must check before enumerating.
        /// </summary>
        readonly System.Collections.Generic.IEnumerable<PdfBookmark> bookmark_;
        public System.Collections.Generic.IEnumerable<PdfBookmark> Bookmarks => bookmark_;

        public void Dispose()
        {

        }
    }

    public sealed class PdfMatches : System.Collections.Generic.List<PdfMatch>
    {
        /// <summary>
        /// Exposes the list itself, not a copy, so changes to the list show through Items.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PdfMatch> Items => this;
    }
    public sealed class PdfMatch
    {
        int page;
        public int Page { get => page; set => page = value; }
    }
    public sealed class PdfBookmark
    {
        string title;
        public string Title { get => title; set => title = value; }
        int pageIndex;
        public int PageIndex { get => pageIndex; set => pageIndex = value; }

        /// <summary>
        /// Never assigned, so Children is null rather than an empty collection.
        /// </summary>
        readonly PdfBookmarkCollection child_;
        public PdfBookmarkCollection Children => child_;
    }
    public sealed class PdfBookmarkCollection : System.Collections.Generic.List<PdfBookmark>
    {
    }

    public enum PdfPrintMode
    {
        ShrinkToMargin,
        AdjustForMargin,
    }
    public enum PdfRenderFlags
    {
        Transparent,
        CorrectFromDpi,
    }
    public enum PdfViewerZoomMode
    {
        FitWidth,
        FitHeight,
    }
}
