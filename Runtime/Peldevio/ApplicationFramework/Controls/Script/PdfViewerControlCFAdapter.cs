/*
 * Exposes a PDF viewer control to scripts through a set of properties and methods. Each member
 * passes its call to the wrapped PdfViewerControlCF or to its inner PdfViewer, so the adapter has
 * to get its object before any other member is used.
 */
using Peldevio.ApplicationFramework.Controls.PdfViewer;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class PdfViewerControlCFAdapter : WindowsControlCFAdapter
    {
        private PdfViewerControlCF m_PdfViewerControlCF;

        public override object AdaptedObject
        {
            get
            {
                return base.AdaptedObject;
            }
            set
            {
                // The cast throws InvalidCastException for any object that is not a
                // PdfViewerControlCF, so an adapter can only wrap that control.
                m_PdfViewerControlCF = (PdfViewerControlCF)value;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string FileName
        {
            get
            {
                return m_PdfViewerControlCF.FileName;
            }
            set
            {
                m_PdfViewerControlCF.FileName = value;
            }
        }

        /// <summary>
        /// Loads the file and moves to pageNumber only when FileName reads back equal to the
        /// requested name afterwards. If the control keeps another name, false is returned and the
        /// page is left unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool LoadPdfDocument(string fileName, int pageNumber)
        {
            FileName = fileName;
            if (FileName == fileName)
            {
                m_PdfViewerControlCF.PdfViewer.GotoPage(pageNumber);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Success is judged by whether the assigned name reads back unchanged from the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool LoadPdfDocument(string fileName)
        {
            FileName = fileName;
            return FileName == fileName;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GotoFirstPage()
        {
            m_PdfViewerControlCF.PdfViewer.GotoFirstPage();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GotoPreviousPage()
        {
            m_PdfViewerControlCF.PdfViewer.GotoPreviousPage();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GotoNextPage()
        {
            m_PdfViewerControlCF.PdfViewer.GotoNextPage();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GotoLastPage()
        {
            m_PdfViewerControlCF.PdfViewer.GotoLastPage();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void GotoPage(int page)
        {
            m_PdfViewerControlCF.PdfViewer.GotoPage(page);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ZoomIn()
        {
            m_PdfViewerControlCF.PdfViewer.ZoomIn();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ZoomOut()
        {
            m_PdfViewerControlCF.PdfViewer.ZoomOut();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void FitToViewWidth()
        {
            m_PdfViewerControlCF.PdfViewer.FitToViewWidth();
        }

        /// <summary>
        /// Read-only, taken straight from the inner viewer each time.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int ActivePageIndex
        {
            get
            {
                return m_PdfViewerControlCF.PdfViewer.ActivePageIndex;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool ShowBookMarks
        {
            get { return m_PdfViewerControlCF.ShowBookMarks; }
            set { m_PdfViewerControlCF.ShowBookMarks = value; }
        }
        /// <summary>
        /// Read-only page count reported by the inner viewer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int NumberOfPages
        {
            get { return m_PdfViewerControlCF.PdfViewer.NumberOfPages; }
        }
    }
}
