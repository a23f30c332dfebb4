/*
 * Makes a PdfViewerControl usable from script code: most members forward straight to the wrapped
 * control, so AdaptedObject must be set before any other member is called, or they hit a null
 * field. Loading works by assigning FileName and reading it back. A read-back value that differs
 * from the argument counts as a failed load.
 */
namespace Peldevio.ApplicationFramework.Controls.Script
{
	using System.ComponentModel;
	using Peldevio.ApplicationFramework.Controls.PdfViewer;


	public class PdfViewerControlAdapter : ElementAdapter
	{
		private PdfViewerControl m_PdfViewerControl;

		public override object AdaptedObject
		{
			get { return m_PdfViewerControl; }
			set
			{
				// A value of another type throws InvalidCastException here, before
				// base.AdaptedObject is updated.
				m_PdfViewerControl = (PdfViewerControl)value;
				base.AdaptedObject = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public string FileName
		{
			get { return m_PdfViewerControl.FileName; }
			set { m_PdfViewerControl.FileName = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool LoadPdfDocument(string fileName, int pageNumber)
		{
			FileName = fileName;
			// If the control kept a different name than the one given, the page jump is skipped
			// and false is returned.
			if (FileName != fileName)
				return false;
			// pageNumber is passed on unchanged, with no range check in this adapter.
			m_PdfViewerControl.GotoPage(pageNumber);
			return true;
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool LoadPdfDocument(string fileName)
		{
			FileName = fileName;
			// Same read-back check as the two-argument overload, without any page navigation.
			return FileName == fileName;
		}


		[EditorBrowsable(EditorBrowsableState.Always)]
		public void GotoFirstPage()
		{
			m_PdfViewerControl.GotoFirstPage();
		}


		[EditorBrowsable(EditorBrowsableState.Always)]
		public void GotoPreviousPage()
		{
			m_PdfViewerControl.GotoPreviousPage();
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public void GotoNextPage()
		{
			m_PdfViewerControl.GotoNextPage();
		}


		[EditorBrowsable(EditorBrowsableState.Always)]
		public void GotoLastPage()
		{
			m_PdfViewerControl.GotoLastPage();
		}


		[EditorBrowsable(EditorBrowsableState.Always)]
		public void ZoomIn()
		{
			m_PdfViewerControl.ZoomIn();
		}


		[EditorBrowsable(EditorBrowsableState.Always)]
		public void ZoomOut()
		{
			m_PdfViewerControl.ZoomOut();
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public void Zoom(double zoomFactorPercent)
		{
			m_PdfViewerControl.Zoom(zoomFactorPercent);
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public void FitToViewWidth()
		{
			m_PdfViewerControl.FitToViewWidth();
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public int ActivePageIndex => m_PdfViewerControl.ActivePageIndex;

		[EditorBrowsable(EditorBrowsableState.Always)]
		public int NumberOfPages => m_PdfViewerControl.NumberOfPages;
	}
}
