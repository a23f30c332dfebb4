using System.ComponentModel;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	public class PdfViewer : PdfViewerBase
	{
	    private readonly IPdfViewer m_PdfViewerImplementation;

	    public PdfViewer()
		{
			InitializeComponent();

			m_PdfViewerImplementation = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IPdfViewer>();
			var ctrl = m_PdfViewerImplementation as Control;
			Assert.IsNotNull(ctrl, "The PdfViewer implementation is not a Control");

			// Since the PdfViewer is a container that wraps other objects, it is important that we add the PdfViewer Content
			// controls. If not adding here, the PdfViewer designer had to have every property that is in the Interface class
			// because the IDE doesn't know where do the properties come from. With this approach, we give flexibility and
			// ease of development. Just to create a new platform and one has not to bother with the IDE
			panelForPdfViewerControl.Controls.Add(ctrl);

			// Just to be sure the control is docked inside the Panel
			ctrl.Dock = DockStyle.Fill;
		}

        #region IPdfViewer interface implementation

        protected override string FileName
        {
            get { return m_PdfViewerImplementation.FileName; }
            set { m_PdfViewerImplementation.FileName = value; }
        }

        protected override bool UseProjectFilesAsSource
        {
            get { return m_PdfViewerImplementation.UseProjectFilesAsSource; }
            set { m_PdfViewerImplementation.UseProjectFilesAsSource = value; }
        }

        protected override bool UseExternalCFcardAsSource
        {
            get { return m_PdfViewerImplementation.UseExternalCFcardAsSource; }
            set { m_PdfViewerImplementation.UseExternalCFcardAsSource = value; } 
        }

        protected override void GotoFirstPage()
        {
            m_PdfViewerImplementation.GotoFirstPage();
        }

        protected override void GotoLastPage()
        {
            m_PdfViewerImplementation.GotoLastPage();
        }

        protected override void GotoNextPage()
        {
            m_PdfViewerImplementation.GotoNextPage();
        }

        protected override void GotoPreviousPage()
        {
            m_PdfViewerImplementation.GotoPreviousPage();
        }

        protected override void GotoPage(int pageIndex)
        {
            m_PdfViewerImplementation.GotoPage(pageIndex);
        }

        protected override void FitToViewWidth()
        {
            m_PdfViewerImplementation.FitToViewWidth();
        }

        protected override int NumberOfPages
        {
            get { return m_PdfViewerImplementation.NumberOfPages; }
        }

        protected override int ActivePageIndex
        {
            get { return m_PdfViewerImplementation.ActivePageIndex; }
        }

        protected override bool LoadPdfDocument(string filename, int pageNumber)
        {
            return m_PdfViewerImplementation.LoadPdfDocument(filename, pageNumber);
        }

        protected override void Zoom(double zoomFactorPercent)
        {
            m_PdfViewerImplementation.Zoom(zoomFactorPercent);
        }

        protected override void BeginInit()
        {
            m_PdfViewerImplementation.BeginInit();
        }

        protected override void EndInit()
        {
            m_PdfViewerImplementation.EndInit();
        }

        protected override bool UpdateTableOfContents(TreeView tocTreeView)
        {
            return m_PdfViewerImplementation.UpdateTableOfContents(tocTreeView);
        }

        #endregion

        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing == false)
            {
                return;
            }
            if (components != null)
            {
                components.Dispose();
            }
        }

        #endregion

        #region Windows Form Designer properties and methods

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Panel panelForPdfViewerControl;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panelForPdfViewerControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelForPdfViewerControl
            // 
            this.panelForPdfViewerControl.Dock = DockStyle.Fill;
            this.panelForPdfViewerControl.Location = new System.Drawing.Point(0, 0);
            this.panelForPdfViewerControl.Name = "panelForPdfViewerControl";
            this.panelForPdfViewerControl.Size = new System.Drawing.Size(458, 382);
            // 
            // PdfViewerCF
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelForPdfViewerControl);
            this.Name = "PdfViewerCF";
            this.Size = new System.Drawing.Size(458, 382);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
