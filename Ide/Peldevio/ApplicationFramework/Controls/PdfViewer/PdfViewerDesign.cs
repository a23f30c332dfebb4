#if !CF
using Peldevio.ApplicationFramework.Common;
#endif
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI.PlatformFactory;
using System.Windows.Forms;


#if CF
namespace Peldevio.ApplicationFramework.Controls.PdfViewer
#else
namespace Peldevio.ApplicationFramework.Controls.PdfViewer
#endif
{
	[PlatformFactory(typeof(Peldevio.ApplicationFramework.Controls.PdfViewer.PdfViewerDesign), typeof(Peldevio.ApplicationFramework.Interfaces.IPdfViewer))]
	[PlatformFactoryDesignTimeUsage]
	public class PdfViewerDesign : PdfViewerBase
	{
		private System.ComponentModel.IContainer components;
		private RichTextBox m_richTextBox;


		public PdfViewerDesign()
		{
			InitializeComponent();
			BorderStyle = BorderStyle.FixedSingle;
		}

		protected override bool LoadPdfDocument(string filename, int pageNumber)
		{
			return true;
		}

		protected override void GotoPage(int pageIndex)
		{
		}


		protected override void FitToViewWidth()
		{
		}


		protected override void Zoom(double zoomFactor)
		{
		}

		protected override bool UpdateTableOfContents(TreeView tocTreeView)
		{
			return false;
		}

		protected override int ActivePageIndex => 0;

		protected override int NumberOfPages => 1;

		protected override string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}
		
		#region Component Designer generated code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_richTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// m_richTextBox
			// 
			this.m_richTextBox.Location = new System.Drawing.Point(0, 0);
			this.m_richTextBox.Name = "m_richTextBox";
			this.m_richTextBox.ReadOnly = true;
			this.m_richTextBox.Size = new System.Drawing.Size(400, 400);
			this.m_richTextBox.Dock = DockStyle.Fill;
			this.m_richTextBox.TabIndex = 0;
			this.m_richTextBox.TabStop = true;
			this.m_richTextBox.BorderStyle = BorderStyle.None;
			this.m_richTextBox.ScrollBars = RichTextBoxScrollBars.None;
			this.Controls.Add(this.m_richTextBox);
			// 
			// PdfViewerDesign
			// 
			this.Size = new System.Drawing.Size(400, 400);
			this.Name = "PdfViewerDesign";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
