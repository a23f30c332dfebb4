using System.Windows.Forms;
using System.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
    /// <summary>
    /// Derived classes supply the document loading, paging, zoom rendering and table of contents;
    /// this base keeps the file name, source flags, zoom level and the initialization state.
    /// </summary>
    public abstract class PdfViewerBase : UserControl, IPdfViewer, ISupportInitialize
	{
        /// <summary>
        /// The filename of the opened document.
        /// </summary>
        protected string m_FileName;

        /// <summary>
        /// True when the initialization of the control has ended.
        /// </summary>
        protected bool m_Initialized;

        /// <summary>
        /// The current zoom value in percent of actual size.
        /// </summary>
        private double m_CurrentZoomValue = 50;

        /// <summary>
        /// These flags are only stored here; nothing in this class reads them when loading.
        /// </summary>
        private bool m_useProjectFilesAsSource;
        private bool m_useExternalCFcardAsSource;

        #region Abstract Members

        protected abstract bool LoadPdfDocument(string filename, int pageNumber);
        protected abstract void GotoPage(int pageIndex);
        protected abstract void FitToViewWidth();
        protected abstract void Zoom(double zoomFactor);
        protected abstract bool UpdateTableOfContents(TreeView tocTreeView);

        #region Abstract Properties

        protected abstract int ActivePageIndex { get; }
        protected abstract int NumberOfPages { get; }
        
        #endregion

        #endregion

        #region Public Properties

        protected virtual bool UseProjectFilesAsSource
        {
            get
            {                
                return m_useProjectFilesAsSource;
            }
            set 
            { 
                m_useProjectFilesAsSource = value;
            }
        }
        protected virtual bool UseExternalCFcardAsSource
        {
            get { return m_useExternalCFcardAsSource; }
            set { m_useExternalCFcardAsSource = value; }
        }
        protected virtual string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;

                // Loading only happens once EndInit has run and outside the designer, so a name
                // set during InitializeComponent is just stored here and EndInit loads it.
                if( m_Initialized && !PeldevioDesignerProperties.IsInDesignMode ) // do not load if Initializing
                    if(!LoadPdfDocument(m_FileName, 0))
                        m_FileName = "";                
            }
        }

        protected virtual void GotoFirstPage()
        {
            // Page numbers here start at 1 and the last page is NumberOfPages, while FileName
            // loads with page 0; how an index is interpreted is left to GotoPage.
            GotoPage(1);
        }

        protected virtual void GotoLastPage()
        {
            GotoPage(NumberOfPages);
        }

        protected virtual void GotoNextPage()
        {
            // No bound is checked here, so on the last page this asks for NumberOfPages + 1 and
            // the derived GotoPage must handle it.
            GotoPage(ActivePageIndex+1);
        }

        protected virtual void GotoPreviousPage()
        {
            // Likewise on the first page this asks for one page below it.
            GotoPage(ActivePageIndex-1);
        }
		
		protected void ZoomIn()
		{
            // Each step multiplies by 1.5 after clamping, e.g. 50 -> 75 -> 112.5; from 600 it
            // stops at 800, not 900.
            CurrentZoomValue *= 1.5;
            // The clamped value is passed on, so Zoom never receives a factor outside 15..800 from
            // ZoomIn or ZoomOut.
            Zoom(CurrentZoomValue);
		}
		
		protected void ZoomOut()
		{
            // Dividing by 1.5 is the inverse of ZoomIn only while no clamp was hit: 600 -> 800 ->
            // 533.3, not back to 600.
            CurrentZoomValue /= 1.5;
            Zoom(CurrentZoomValue);
		}		

		/// <summary>
        /// Begin inizialization of the control object
        /// </summary>
        protected virtual void BeginInit()
        {
            // Cleared so that file names assigned during setup are stored without loading.
            m_Initialized = false;
        }

        /// <summary>
        /// End the initialization of the control
        /// </summary>
        protected virtual void EndInit()
        {
            m_Initialized = true;
            if (!string.IsNullOrEmpty(m_FileName))
                FileName = m_FileName;
        }

        protected virtual double CurrentZoomValue
        {            
            get
            {                
                return m_CurrentZoomValue;
            }
            set
            {
                // The zoom is clamped to 15..800 percent; out-of-range values are pinned to the
                // nearest bound, not rejected.
                if (value < 15) m_CurrentZoomValue = 15;
                else
                    if (value > 800) m_CurrentZoomValue = 800;
                    else
                        m_CurrentZoomValue = value;
            }
        }

        /// <summary>
        /// The filename of the opened document.
        /// </summary>
        string IPdfViewer.FileName
        {
            get
            {
                return FileName;
            }
            set
            {
                FileName = value;
            }
        }        

        bool IPdfViewer.UseProjectFilesAsSource
        {
            get
            {
                return UseProjectFilesAsSource;
            }
            set
            {
                UseProjectFilesAsSource = value;
            }
        }

        bool IPdfViewer.UseExternalCFcardAsSource
        {
            get
            {
                return UseExternalCFcardAsSource;
            }
            set
            {
                UseExternalCFcardAsSource = value;
            }
        }

        /// <summary>
        /// Go to the first page.
        /// </summary>
        void IPdfViewer.GotoFirstPage()
        {
            GotoFirstPage();
        }

        /// <summary>
        /// Go to the last page.
        /// </summary>
        void IPdfViewer.GotoLastPage()
        {
            GotoLastPage();
        }

        /// <summary>
        /// Go to the next page.
        /// </summary>
        void IPdfViewer.GotoNextPage()
        {
            GotoNextPage();
        }

        /// <summary>
        /// Go to the previous page.
        /// </summary>
        void IPdfViewer.GotoPreviousPage()
        {
            GotoPreviousPage();
        }


        /// <summary>
        /// Go to a page.
        /// </summary>
        /// <param name="index">the page you want to go to</param>
        void IPdfViewer.GotoPage(int index)
        {
            GotoPage(index);
        }

        /// <summary>
        /// Gets the active page number
        /// </summary>
        int IPdfViewer.ActivePageIndex
        {
            get
            {
                return ActivePageIndex;
            }
        }

        /// <summary>
        /// Gets the amount of pages of the document
        /// </summary>
        int IPdfViewer.NumberOfPages
        {
            get
            {
                return NumberOfPages; 
            }
        }

        /// <summary>
        /// Gets and sets the current zoom value
        /// </summary>
        double IPdfViewer.CurrentZoomValue
        {
            get
            {
                return CurrentZoomValue;
            }
            set
            {
                // Setting the zoom through the interface only stores the clamped value; the view
                // is not rezoomed until Zoom, ZoomIn or ZoomOut is called.
                CurrentZoomValue = value;
            }
        }

        /// <summary>
        /// Fit content to the size of control
        /// </summary>
        void IPdfViewer.FitToViewWidth()
        {
            FitToViewWidth();
        }

        /// <summary>
        /// Loads the given pdf document.
        /// </summary>
        /// <param name="filename">document to load</param>
        /// <param name="pageIndex">page to open initialized with</param>
        /// <returns>True if successful</returns>
        bool IPdfViewer.LoadPdfDocument(string filename, int pageIndex)
        {
            return LoadPdfDocument(filename, pageIndex);
        }

        /// <summary>
        /// Zoom in/out
        /// </summary>
        /// <param name="zoomFactor">The factor to zoom. (percent of actual size. 100 means no zoom, 50 means half-size)</param>
        void IPdfViewer.Zoom(double zoomFactor)
        {
            Zoom(zoomFactor);
        }

        void IPdfViewer.ZoomIn()
        {
            ZoomIn();
        }

        void IPdfViewer.ZoomOut()
        {
            ZoomOut();
        }

        /// <summary>
        /// Begin inizialization of the control object
        /// </summary>
        void IPdfViewer.BeginInit()
        {
            BeginInit();
        }

        /// <summary>
        /// End the initialization of the control
        /// </summary>
        void IPdfViewer.EndInit()
        {
            EndInit();
        }

        /// <summary>
        /// Dispose the PDF viewer.
        /// </summary>
        void IPdfViewer.Dispose()
        {
            // Goes straight to the base class Dispose.
            base.Dispose();
        }
        
        /// <summary>
        /// Updates the Table of content
        /// </summary>
        /// <param name="tocTreeView">the tree view to fill</param>
        /// <returns>True if successful</returns>
        bool IPdfViewer.UpdateTableOfContents(TreeView tocTreeView)
        {
            return UpdateTableOfContents(tocTreeView);
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Both the designer-generated ISupportInitialize calls and the IPdfViewer calls go through
        /// the same virtual BeginInit and EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion
    }    
}
