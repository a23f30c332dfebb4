namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using log4net;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Common.MultiLanguage;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Core.Api.DI.PlatformFactory;
	using Core.Api.Platform;
	using Core.Api.ProjectOutput;
	using System.ComponentModel;

	/// <summary>
	/// Provides compact implementation of <see cref="PdfViewerCFBase" />.
	/// </summary>
	[PlatformFactory(typeof(PdfViewerCF), typeof(IPdfViewer))]
	[PlatformFactoryUsage(TargetPlatform.CompactFramework, CpuArchitecture.X86 | CpuArchitecture.ArmV4I)]
	[CopyToOutput(@"PdfWrapperCE.dll", false, false, CpuArchitecture.All)]
	public sealed class PdfViewerCF : PdfViewerCFBase
	{
		/// <summary>
		/// Constant for default zoom factor.
		/// </summary>
		private const double zoomFactorDefault = 50.0;
				
		/// <summary>
		/// Maintains the number of pdf control instances.
		/// </summary>
		private static int numberOfInstances = 0;

		/// <summary>
		/// Device Context - screen resolution for Width
		/// </summary>
		private const int LOGPIXELSX = 88;

		/// <summary>
		/// Device Context - screen resolution for Height
		/// </summary>
		private const int LOGPIXELSY = 90;

		/// <summary>
		/// Logger for this control.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(PdfViewerCF));

		/// <summary>
		/// Maintains the handle for the wrapper corresponding to this instance.
		/// </summary>
		private int hwndDocment = 0;

		/// <summary>
		/// Maintains the instance of PdfSDKCF.
		/// </summary>
		private IntPtr ptrToPdfSDKCFInstance;

		/// <summary>
		/// Interface for drawing on the picture box.
		/// </summary>
		private readonly Graphics graphics;
		
		/// <summary>
		/// Handle to the current bitmap in the wrapper.
		/// </summary>
		private int hBitmap;

		/// <summary>
		/// Horizontal offset value.
		/// </summary>
		private int offsetX;

		/// <summary>
		/// Vertical offset value.
		/// </summary>
		private int offsetY;

		/// <summary>
		/// Page width as reported by the sdk.
		/// </summary>
		private double pdfPageWidth;

		/// <summary>
		/// Page height as reported by the sdk.
		/// </summary>
		private double pdfPageHeight;
		
		/// <summary>
		/// Horizontal pdf document value.
		/// </summary>
		private double pdfBitmapWidth;

		/// <summary>
		/// Vertical pdf document value.
		/// </summary>
		private double pdfBitmapHeight;

		/// <summary>
		/// Stores the screen manager.
		/// </summary>
		private IScreenManager screenManager;
		
		/// <summary>
		/// Backcolor - white brush.
		/// </summary>
		private readonly SolidBrush whiteBrush;
		
		/// <summary>
		/// Unavailable backcolor - gray brush.
		/// </summary>
		private readonly SolidBrush grayBrush;

		/// <summary>
		/// Instance of pdf sdk.
		/// </summary>
		private PdfViewerSDKCF pdfSdkCF;

		#region " WindowsForms Designer "

		/// <summary>
		/// Stores the current page index.
		/// </summary>
		private int page;
		
		/// <summary>
		/// Stores count of pdf pages.
		/// </summary>
		private int pageCount;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.HScrollBar hScrollBar;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.VScrollBar vScrollBar;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxPdf;

		/// <summary>	
		///  default constructor
		/// </summary>
		public PdfViewerCF()
		{
			//This call is required by the Windows Forms Designer.
			this.InitializeComponent();

			m_Initialized = true;
			this.hwndDocment = 0;
			this.ptrToPdfSDKCFInstance = IntPtr.Zero;

			//Load the SDK
			this.LoadPDFViewerResources();

			this.graphics = null;
			this.hBitmap = 0;
			this.offsetX = 0;
			this.offsetY = 0;
			this.pdfPageWidth = 0.0;
			this.pdfPageHeight = 0.0;
			this.pdfBitmapWidth = 0.0;
			this.pdfBitmapHeight = 0.0;
			this.whiteBrush = new SolidBrush(Color.White);
			this.grayBrush = new SolidBrush(Color.Gray);
			this.graphics = this.pictureBoxPdf.CreateGraphics();
			this.pictureBoxPdf.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureBox1_Paint);
			this.vScrollBar.Minimum = 0;
			this.hScrollBar.Minimum = 0;
			this.pageCount = 0;
			this.page = 0;
			this.BorderStyle = BorderStyle.Fixed3D;
			this.CurrentZoomValue = zoomFactorDefault;
		}

		/// <summary>
		/// Creates the sdk instance and initializes the sdk for the first pdf control instance.
		/// </summary>
		private void LoadPDFViewerResources()
		{
			try
			{
				this.pdfSdkCF = new PdfViewerSDKCF();
				this.ptrToPdfSDKCFInstance = this.pdfSdkCF.CreateInstance();
				if (numberOfInstances == 0)
				{
					this.pdfSdkCF.InitIdentitySDK(this.ptrToPdfSDKCFInstance);
				}

				numberOfInstances++;
			}
			catch (Exception)
			{
				log.Error(Peldevio.ApplicationFramework.Resources.Constants.FailedLoadResourceFile + Peldevio.ApplicationFramework.Resources.Constants.PdfWrapperCfMessage);
			}
		}

		/// <summary>
		/// Releases the sdk instance and releases the sdk when the last pdf control instance goes.
		/// </summary>
		private void ReleasePDFViewerResources()
		{
			try
			{
				if (numberOfInstances > 0)
				{
					numberOfInstances--;
				}

				if (numberOfInstances == 0 && this.pdfSdkCF != null)
				{
					this.pdfSdkCF.ReleaseIdentitySDK();
				}

				this.ptrToPdfSDKCFInstance = IntPtr.Zero;
				this.pdfSdkCF = null;
			}
			catch (Exception)
			{
				log.Error(Peldevio.ApplicationFramework.Resources.Constants.FailedUnloadResourceFile + Peldevio.ApplicationFramework.Resources.Constants.PdfWrapperCfMessage);
			}
		}

		#region Properties

		/// <summary>
		/// Gets the instance of the screenmanager
		/// </summary>
		private IScreenManager scrnMgr
		{
			get
			{
				if (screenManager == null)
				{
					screenManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IScreenManager>();
				}

				return screenManager;
			}
		}
		#endregion

		/// <summary>
		/// Releases the resources used by the control and maintains the number of pdf instances as well
		/// </summary>
		/// <see cref="PdfViewerCFBase.Dispose"/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.graphics.Dispose();
				this.pictureBoxPdf.Paint -= new System.Windows.Forms.PaintEventHandler(this.PictureBox1_Paint);

				if (components != null)
				{
					components.Dispose();
				}
			}

			//Release the instance of the sdk
			this.ReleaseAllUnManagedResources();
			this.ReleasePDFViewerResources();
			base.Dispose(disposing);
		}
		#endregion		

		#region " Events "
		/// <summary>
		/// Draws the picture box control.
		/// </summary>
		/// <param name="e">Paint eventargs</param>
		private void DrawPictureBox(PaintEventArgs e)
		{
			// Initiliaze brushcolor
			if (this.hBitmap == 0)
			{
				//Draw on the drawing surface by calling FillRectangle
				e.Graphics.FillRectangle(this.grayBrush, 0, 0, this.pictureBoxPdf.ClientSize.Width,
					this.pictureBoxPdf.ClientSize.Height);
			}
			else
			{
				//Draw on the drawing surface by calling FillRectangle
				e.Graphics.FillRectangle(this.whiteBrush, 0, 0, this.pictureBoxPdf.ClientSize.Width,
					this.pictureBoxPdf.ClientSize.Height);
			}
		}

		/// <summary>
		/// Paint event for the picture box.
		/// </summary>
		/// <param name="sender">Default parameter</param>
		/// <param name="e">Paint Event Args</param>
		private void PictureBox1_Paint(object sender, PaintEventArgs e)
		{
			//Call the drawpicturebox method to draw the control
			this.DrawPictureBox(e);
			this.Draw(e.Graphics);
		}


		/// <summary>
		/// Computes the page bitmap dimensions in pixels as per the screen resolution.
		/// </summary>
		/// <param name="bitmapHandle">Handle to the page bitmap.</param>
		private void PdfPageToBitmap(int bitmapHandle)
		{
			int width = 0;
			int height = 0;

			if (bitmapHandle == 0)
			{
				return;
			}

			//We need a handle to the current graphics object to call 
			//functions in Win32 GDI.
			if (this.graphics == null)
			{
				return;
			}

			IntPtr hDC = this.graphics.GetHdc();

			this.pdfPageWidth = this.pdfSdkCF.GetPageWidth(bitmapHandle);
			this.pdfPageHeight = this.pdfSdkCF.GetPageHeight(bitmapHandle);

			//Get the screen resolution - needed for the conversions of page
			//dimensions into pixels. Calculated as per the screen resolution
			width = this.pdfSdkCF.GetDeviceCapability(hDC, LOGPIXELSX);
			height = this.pdfSdkCF.GetDeviceCapability(hDC, LOGPIXELSY);

			//Convert the bitmap page width into pixels with screen
			//resolution information - else the drawing will put all the content in a small 
			//area - (~size of one pixel in higher resolution screens)
			this.pdfBitmapWidth = (this.pdfPageWidth / 72.0) * width + 0.5;

			//Same as above - convert the bitmap page height into pixels
			this.pdfBitmapHeight = (this.pdfPageHeight / 72.0) * height + 0.5;

			this.graphics.ReleaseHdc(hDC);
		}

		/// <summary>
		/// Sets the scroll bars maximum and minimum properties
		/// </summary>
		private void SetScrollBarProperties()
		{
			this.hScrollBar.Maximum = (int)(pdfBitmapWidth * CurrentZoomFactor);
			this.vScrollBar.Maximum = (int)(pdfBitmapHeight * CurrentZoomFactor);
			this.ResizeScrollBars();
			if (this.hScrollBar.Maximum - this.pictureBoxPdf.ClientSize.Width > 0)
			{
				this.hScrollBar.Maximum = this.hScrollBar.Maximum - this.pictureBoxPdf.ClientSize.Width;
			}

			if (this.vScrollBar.Visible)
			{
				this.hScrollBar.Maximum = this.hScrollBar.Maximum + this.vScrollBar.Width;
			}

			this.hScrollBar.LargeChange = this.hScrollBar.Maximum / 10;
			this.hScrollBar.SmallChange = this.hScrollBar.Maximum / 20;
			this.hScrollBar.Maximum = this.hScrollBar.Maximum + this.hScrollBar.LargeChange;

			if (this.vScrollBar.Maximum - this.pictureBoxPdf.ClientSize.Height > 0)
			{
				this.vScrollBar.Maximum = this.vScrollBar.Maximum - this.pictureBoxPdf.ClientSize.Height;
			}

			if (this.hScrollBar.Visible)
			{
				this.vScrollBar.Maximum = this.vScrollBar.Maximum + this.hScrollBar.Height;
			}

			this.vScrollBar.LargeChange = this.vScrollBar.Maximum / 10;
			this.vScrollBar.SmallChange = this.vScrollBar.Maximum / 20;
			this.vScrollBar.Maximum = this.vScrollBar.Maximum + this.vScrollBar.LargeChange;
		}

		/// <summary>
		/// Fit to picture box - set scroll bars as needed.
		/// All scroll bar value changes are shifted to 
		/// OnScroll method
		/// Sets visible property.
		/// Resizes the scrollbars.
		/// </summary>
		private void ResizeScrollBars()
		{
			System.Drawing.Size clientSize = this.pictureBoxPdf.ClientSize;
			if (clientSize.Width < this.hScrollBar.Maximum)
			{
				this.hScrollBar.Visible = true;
			}
			else
			{
				this.hScrollBar.Visible = false;
				this.offsetX = 0;
			}

			clientSize = this.vScrollBar.ClientSize;
			if (clientSize.Height < this.vScrollBar.Maximum)
			{
				this.vScrollBar.Visible = true;
			}
			else
			{
				this.vScrollBar.Visible = false;
				this.offsetY = 0;
			}
		}

		/// <summary>
		/// Evaluates the zoom in correct terms.
		/// </summary>
		private double CurrentZoomFactor
		{
			get
			{
				return ( this.CurrentZoomValue / 100.0);
			}
			set
			{
				this.CurrentZoomValue = value * 100.0;
			}
		}

		/// <summary>
		/// Zooms in the contents by the specified zoom factor.
		/// </summary>
		/// <param name="zoomFactor"> </param>
		private void ZoomPage(double zoomFactor)
		{
			//Set the zoomfactor from the static variable everytime
			this.CurrentZoomFactor = zoomFactor;

			//Set the scrollbar properties now onwards
			this.SetScrollBarProperties();

			//Invalidate rectangle
			this.pictureBoxPdf.Invalidate();			
		}

		/// <summary>
		/// Draws bitmap image to the picture control screen.
		/// </summary>
		/// <param name="gFore">Graphic Context</param>
		private void Draw(Graphics gFore)
		{
			//verify if canvas is initialised
			if (gFore == null)
			{
				return;
			}

			//If the page is not loaded there is nothing to draw
			if (this.hBitmap == 0)
			{
				return;
			}

			//Point to convert to screen co-ordinates from picture box
			Point pt = new Point(this.pictureBoxPdf.Left, this.pictureBoxPdf.Top);
			double paintResScale;

			//Convert from picturebox co-ordinates to screen coordinates
			Point screenPt = this.PointToScreen(pt);

			System.Drawing.Size clientSize = pictureBoxPdf.ClientSize;
			int tempX = screenPt.X + clientSize.Width / 2;
			System.Drawing.Size clientSize1 = pictureBoxPdf.ClientSize;
			int tempY = screenPt.Y + clientSize1.Height / 2;

			//Set the hourglass
			this.scrnMgr.ShowHourglassNoDelay(tempX, tempY);

			//We need a handle to the current graphics object to call Win32 GDI BitBlt
			IntPtr hDCFore = gFore.GetHdc();

			// Get the resolution as per the screen - So that we can convert the 
			// resolution independent offsets and other dimensions approriately 
			paintResScale = this.CurrentZoomFactor;

			//Native code to draw bitmap on the drawing surface
			this.pdfSdkCF.PrintGraphs(hDCFore, this.hBitmap, this.offsetX, this.offsetY,
				(int)(this.pdfBitmapWidth * paintResScale),
				(int)(this.pdfBitmapHeight * paintResScale), 0, 0, this.pictureBoxPdf.ClientSize.Width, this.pictureBoxPdf.ClientSize.Height);

			//Hide the hourglass for the active screen
			this.scrnMgr.HideHourglass(this.scrnMgr.ActiveScreen);

			//Release the handle to the drawing context
			gFore.ReleaseHdc(hDCFore);
		}

		/// <summary>
		/// Frees up the resources that were created from Native code
		/// </summary>
		private void ReleaseAllUnManagedResources()
		{
			try
			{
				if (this.hBitmap != 0)
				{
					this.pdfSdkCF.DeleteObject(this.hBitmap);
					this.hBitmap = 0;
				}

				if (this.hwndDocment != 0)
				{
					this.pdfSdkCF.ReleasePdfPageCache(this.hwndDocment);
					this.hwndDocment = 0;
				}

				this.ResetView();
			}
			catch (Exception)
			{
				log.Error(Peldevio.ApplicationFramework.Resources.Constants.FailedUnloadResourceFile + Peldevio.ApplicationFramework.Resources.Constants.PdfWrapperCfMessage);
			}
		}

		/// <summary>
		/// Shifts the view to the top left corner and resets the scroll bars.
		/// </summary>
		private void ResetScrollPosition()
		{
			this.offsetX = 0;
			this.offsetY = 0;
			this.hScrollBar.Value = 0;
			this.vScrollBar.Value = 0;
		}

		/// <summary>
		/// Restores the default zoom and scroll position.
		/// </summary>
		private void ResetView()
		{
			this.CurrentZoomValue = zoomFactorDefault;
			this.ResetScrollPosition();
			this.pictureBoxPdf.Invalidate();
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.pictureBoxPdf = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// hScrollBar
			// 
			this.hScrollBar.Dock = DockStyle.Bottom;
			this.hScrollBar.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);

			// 
			// vScrollBar
			// 
			this.vScrollBar.Dock = DockStyle.Right;
			this.vScrollBar.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);

			// 
			// pictureBoxPdf
			// 
			this.pictureBoxPdf.Dock = DockStyle.Fill;
			// 
			// PDFViewerCF
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Size = new System.Drawing.Size(458, 382);
			this.Controls.Add(this.pictureBoxPdf);
			this.Controls.Add(this.hScrollBar);
			this.Controls.Add(this.vScrollBar);
			this.Name = "PDFViewerCF";
			// 
			// hScrollBar
			// 
			this.hScrollBar.Location = new System.Drawing.Point(0, 358);
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Size = new System.Drawing.Size(434, 24);
			this.hScrollBar.TabIndex = 3;
			// 
			// vScrollBar
			// 
			this.vScrollBar.Location = new System.Drawing.Point(434, 0);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(24, 382);
			this.vScrollBar.TabIndex = 1;
			// 
			// pictureBoxPdf
			// 
			this.pictureBoxPdf.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPdf.Name = "pictureBoxPdf";
			this.pictureBoxPdf.Size = new System.Drawing.Size(434, 358);

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Handles the ValueChanged event of the ScrollBar to 
		/// ensure that the scrolling happens as per the fit to
		/// arrangement
		/// </summary>
		/// <param name="sender">Default parameter</param>
		/// <param name="e">Paint Event Args</param>
		private void ScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.hScrollBar.Visible == true)
			{
				// We need to set -ve offsets since the scroll bars 
				// are calibrated from left to right
				this.offsetX = - this.hScrollBar.Value;
			}

			if (this.vScrollBar.Visible == true)
			{
				// We need to set -ve offsets since the scroll bars 
				// are calibrated from top to bottom
				this.offsetY = - this.vScrollBar.Value;
			}

			this.pictureBoxPdf.Invalidate();
		}
		#endregion

		#region overridden properties and methods

		/// <summary>
		/// Opens the file
		/// </summary>
		protected override string FileName
		{
			get
			{
				return base.FileName;
			}
			set
			{				
				//Assigning the variable after ensuring filenames are all lower case
				base.FileName = value.ToLower();
			}
		}

		/// <summary>
		/// Goes to the mentioned page
		/// </summary>
		/// <see cref="PdfViewerCFBase.GotoPage" />
		override protected void GotoPage(int pageIndex)
		{
			// Not zero-based
			this.GoToPage(pageIndex - 1);
		}

		/// <summary>
		/// Retrieves the active page index
		/// </summary>
		protected override int ActivePageIndex
		{
			get
			{
				//Not zero-based
				return ( this.page + 1 );
			}
		}

		/// <summary>
		/// Retrieves the number of pages
		/// </summary>
		/// <see cref="PdfViewerCFBase.NumberOfPages"/>
		protected override int NumberOfPages
		{
			get
			{
				return this.pageCount;
			}
		}

		/// <summary>
		/// Navigation of pages
		/// </summary>
		/// <param name="page">Page number</param>
		private void GoToPage(int page)
		{
			int currentPage;

			if (this.hwndDocment == 0)
			{
				return;
			}

			if (page > (this.pageCount - 1))
			{
				currentPage = (this.pageCount - 1);
			}
			else if (page < 0)
			{
				currentPage = 0;
			}
			else
			{
				currentPage = page;
			}

			if (this.page == currentPage)
			{
				return;
			}

			this.page = currentPage;

			if (this.hBitmap > 0)
			{
				this.pdfSdkCF.DeleteObject(this.hBitmap);
			}

			this.hBitmap = this.pdfSdkCF.GetPdfData(this.hwndDocment, this.page);

			this.PdfPageToBitmap(this.hBitmap);

			//Shift the window to the top left corner when a new page is loaded - as per default behaviour
			this.ResetScrollPosition();
			this.SetScrollBarProperties();
			this.pictureBoxPdf.Invalidate();
		}
		
		/// <summary>
		/// Sets the FitToViewWidth value
		/// </summary>
		protected override void FitToViewWidth()
		{
			if (this.hwndDocment == 0)
			{
				return;
			}
			
			this.ZoomPage(this.FitWidth());
		}

		/// <summary>
		/// Computes the fit width percentage
		/// </summary>
		/// <returns> zoom factor for fit to width</returns>
		private double FitWidth()
		{
			double zoomFactor = 0.0;

			this.offsetX = 0;
			System.Drawing.Size clientSize = this.pictureBoxPdf.ClientSize;
			zoomFactor = clientSize.Width / this.pdfBitmapWidth;
			this.CurrentZoomValue = zoomFactor * 100.0;
			return zoomFactor;
		}

		/// <summary>
		/// Handles the Resize event
		/// </summary>
		/// <param name="e">Paint event args</param>
		protected override void OnResize(EventArgs e)
		{            
			this.SetScrollBarProperties();
			base.OnResize(e);
		}

		/// <summary>
		/// Loads the pdf file specified.
		/// Resets the current property to the page specified once load succeeds
		/// </summary>
		/// <param name="filename">filename</param>
		/// <param name="pageNumber">Page number to display</param>
		/// <returns>True for success, false otherwise</returns>
		/// <see cref="PdfViewerCFBase"/>
		protected override bool LoadPdfDocument(string filename, int pageNumber)
		{
			//release resources
			this.ReleaseAllUnManagedResources();

			//set the filename
			m_FileName = filename;
			this.page = 0;

			if (string.IsNullOrEmpty(filename))
			{
				this.pictureBoxPdf.Invalidate();
				return false;
			}
			
			string finalAbsPath = this.CheckAndCorrectRuntimePath(m_FileName);
			
			if (!this.VerifyValidFile(finalAbsPath))
			{
				this.pictureBoxPdf.Invalidate();
				return false;
			}
			
			try
			{
				//Load the file
				this.hwndDocment = this.pdfSdkCF.LoadPdfFile(finalAbsPath, string.Empty);
				if (this.hwndDocment == 0)
				{
					MessageBox.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.FailedToLoadFile), finalAbsPath), MultiLanguageCFExtension.GetTranslation(TextsCF.ErrorLoadingFile));
					return false;
				}
				//Get the pages
				this.pageCount = this.pdfSdkCF.GetPages(this.hwndDocment);

				// Check whether pagenumber is valid
				pageNumber = pageNumber > this.pageCount ? 0 : pageNumber;

				//once you load a document the page must be displayed by default - do this explicitly
				this.hBitmap = this.pdfSdkCF.GetPdfData(this.hwndDocment, pageNumber);

				//if error
				if (this.hBitmap == 0)
				{
					MessageBox.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.FailedToLoadFile), finalAbsPath), MultiLanguageCFExtension.GetTranslation(TextsCF.ErrorLoadingFile));
					return false;
				}

				// Store the pageNumber
				this.page = pageNumber;

				// Convert the bitmap to display
				this.PdfPageToBitmap(this.hBitmap);
				
				// Reset the zoom
				this.CurrentZoomFactor = this.FitWidth();

				//Set the scroll bar properties
				this.SetScrollBarProperties();

				this.pictureBoxPdf.Invalidate();
			}
			catch(Exception e)
			{
				MessageBox.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.FailedToLoadFile), e.Message), MultiLanguageCFExtension.GetTranslation(TextsCF.ErrorLoadingFile));
			}

			return true;
		}
		
		/// <summary>
		/// Zooms in the contents by the given zoom percentage value
		/// </summary>
		/// <param name="zoomFactorPercent"> Zoom value in percentage</param>
		/// <see cref="PdfViewerCFBase.Zoom" />
		protected override void Zoom(double zoomFactorPercent)
		{
			if (this.hwndDocment == 0)
			{
				return;
			}

			this.CurrentZoomValue = zoomFactorPercent;
			this.ZoomPage(this.CurrentZoomFactor);
		}
    
		/// <summary>
		/// Updates the table of contents
		/// </summary>
		/// <param name="tocTreeView">tocTreeView to be passed</param>
		/// <see cref="PdfViewerCFBase.UpdateTableOfContents"/>
		protected override bool UpdateTableOfContents(TreeView tocTreeView)
		{
			if (this.hwndDocment == 0)
			{
				return false;
			}	

			//Intiate the actual loading of the TOC - not possible to pass a treeview interface on the .Net side
			return this.pdfSdkCF.GetTocData(this.hwndDocment, tocTreeView);
		}

		#endregion
	}
}
