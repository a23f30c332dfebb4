/*
 * Implements the WinCE x86 PDF viewer on top of the native PdfWrapperCE library. That library is
 * initialised once per type; each instance then initialises a viewer and creates a child host
 * window over its own handle. All navigation, zoom and page queries pass that window handle to the
 * native functions. Resize keeps the native window matched to the client area, and Dispose shuts
 * the native viewer down only once.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	/// <summary>
	/// PDF-Viewer Control for WinCE
	/// </summary>
	[PlatformFactory(typeof(PdfViewerWestTekCF), typeof(Interfaces.IPdfViewer))]
	[PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.WindowsCE,CpuArchitecture.X86)]
    [CopyToOutput("PdfWrapperCE.dll", false, false, CpuArchitecture.Any)]
	public class PdfViewerWestTekCF : PdfViewerCFBase
	{
		[DllImport("coredll.dll", SetLastError = true)]
		private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

		[DllImport("PdfWrapperCE.dll")]
		private static extern bool InitPdfLibrary();

		[DllImport("PdfWrapperCE.dll")]
		private static extern bool InitPdfViewer();

		[DllImport("PdfWrapperCE.dll")]
		private static extern IntPtr CreatePdfHostWindow(IntPtr parentHWnd, int x, int y, int width, int height, uint zoomMode);

		[DllImport("PdfWrapperCE.dll")]
		private static extern bool LoadPdfDocument(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string lpszFileName, [MarshalAs(UnmanagedType.LPWStr)] string lpPassword);

		[DllImport("PdfWrapperCE.dll")]
		private static extern void GotoPage(IntPtr hwnd, int pageIndex);

		[DllImport("PdfWrapperCE.dll")]
		private static extern void FitToViewWidth(IntPtr hwnd);

		[DllImport("PdfWrapperCE.dll")]
		private static extern void Zoom(IntPtr hwnd, double zoomFactor);

		[DllImport("PdfWrapperCE.dll")]
		private static extern int GetActivePageIndex(IntPtr hwnd);

		[DllImport("PdfWrapperCE.dll")]
		private static extern int GetNumberOfPages(IntPtr hwnd);

		[DllImport("PdfWrapperCE.dll")]
		private static extern void ExitPdfViewer(IntPtr hwnd);

		private IntPtr m_PdfHWnd = IntPtr.Zero;

		/// <summary>
		/// Runs once, before the first instance, so the library is initialised before any
		/// InitPdfViewer call.
		/// </summary>
		static PdfViewerWestTekCF()
		{
			WestTekPdfViewerWasInitted = InitPdfLibrary();
		}

		/// <summary>
		/// ctor for PdfViewer Control for WinCE
		/// </summary>
		public PdfViewerWestTekCF()
		{
			// The && short-circuits: if the library failed, InitPdfViewer is never called and the
			// flag stays false for all later instances.
			WestTekPdfViewerWasInitted = WestTekPdfViewerWasInitted && InitPdfViewer();

			CreateHwnd();
			Resize += new EventHandler(PdfViewerWestTekCF_Resize);
		}

		void PdfViewerWestTekCF_Resize(object sender, EventArgs e)
		{
			if (m_PdfHWnd == IntPtr.Zero) return;
			// Without this, the native child window would stay at its creation size while the
			// control is resized.
			MoveWindow(m_PdfHWnd, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Bottom, false);
		}

		private void CreateHwnd()
		{
            // When initialisation failed, m_PdfHWnd stays IntPtr.Zero and the Resize handler does
            // nothing.
            if (WestTekPdfViewerWasInitted == false)
            {
			    return;
            }
            
			// Reading Handle forces creation of the control's own window, which becomes the native
			// window's parent.
			m_PdfHWnd = CreatePdfHostWindow(Handle, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Bottom, 1000);
		}

        /// <summary>
        /// Shared by all instances: one failed InitPdfViewer also blocks window creation for later
        /// instances.
        /// </summary>
        private static bool WestTekPdfViewerWasInitted;
        
	    private bool DocumentWasLoaded { get; set; }

        private bool PdfCreated
	    {
	        get { return m_PdfHWnd != IntPtr.Zero; }
	    }

	    protected override void Dispose(bool disposing)
		{
            // m_BeingDisposed makes repeated Dispose calls skip the native shutdown and go
            // straight to the base.
            if (!m_BeingDisposed)
		    {
                var pdfViewerHandle = m_PdfHWnd;
                if(disposing == false)
                {
                    m_PdfHWnd = IntPtr.Zero;
                }
                else
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the handler added in the constructor.
                    Resize -= new EventHandler(PdfViewerWestTekCF_Resize);
                }
                ExitPdfViewer(pdfViewerHandle);
                m_BeingDisposed = true;
		    }
            base.Dispose(disposing);
        }
	    private bool m_BeingDisposed;


		protected override bool LoadPdfDocument(string filename, int pageNumber)
		{
			// The target comes from m_FileName, resolved through the source folders.
			var fullFilePath = CheckAndCorrectRuntimePath(m_FileName);
            var fileIsValid = VerifyValidFile(fullFilePath);
			if (!fileIsValid)
			{
				return false;
			}

            try
            {
                DocumentWasLoaded = LoadPdfDocument(m_PdfHWnd, fullFilePath, null);
            }
            catch (NotSupportedException)
            {
                MessageBox.Show(string.Format(TextsCF.FailedToLoadFile.GetTranslation(), m_FileName), TextsCF.ErrorLoadingFile.GetTranslation());
                return false;
            }
            if (DocumentWasLoaded == false)
			{
				return false;
			}

			// Zero keeps the viewer's initial page; any other value is passed on as a page index.
			if (pageNumber != 0)
			{
				GotoPage(pageNumber);
			}

			return DocumentWasLoaded;
		}

		protected override void GotoPage(int pageIndex)
		{
			GotoPage(m_PdfHWnd, pageIndex);
		}

		protected override void FitToViewWidth()
		{
			FitToViewWidth(m_PdfHWnd);
		}

		protected override void Zoom(double zoomFactor)
		{
			Zoom(m_PdfHWnd, zoomFactor);
		}


		/// <summary>
		/// No outline is read from this library, so the tree is left untouched and false is
		/// returned.
		/// </summary>
		protected override bool UpdateTableOfContents(TreeView tocTreeView)
		{
			return false;
		}

		protected override int ActivePageIndex
		{
			get { return GetActivePageIndex(m_PdfHWnd); }
		}

		protected override int NumberOfPages
		{
			get { return GetNumberOfPages(m_PdfHWnd); }
		}
	}
}
