/*
 * Wraps a PDF viewer in a user control with a toolbar of optional panels for opening files, page
 * navigation, zooming, fit-to-width, jumping to a typed page number and a bookmark tree. The Show*
 * properties only store flags, and ApplyVisibility pushes them onto the panels. The initialized
 * flag, cleared by BeginInit and set by the constructor and EndInit, defers both visibility
 * updates and file loading until designer-style initialization has finished. Every toolbar action
 * disables the buttons, calls one method on the viewer and then enables them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dialogs;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Attributes;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	[ScriptAdapter(typeof(PdfViewerControlCFAdapter))]
	[CopyToOutput("PdfWrapperCE.dll")]
	public class PdfViewerControlCF : UserControl, INotifyPropertyChanged, ISupportInitialize, IDisposable
	{
		private bool showOpenButton;
		private bool showZoomButtons;
		private bool showGotoPage;
		private bool showNextPageButton;
		private bool showLastPageButton;
		private bool showFirstPageButton;
		/// <summary>
		/// Gate for ApplyVisibility and for forwarding FileName to the viewer; false while
		/// InitializeComponent runs and between BeginInit and EndInit.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Kept locally so a name assigned before EndInit can still be loaded there.
		/// </summary>
		private string fileName;
		private bool showFitToPageButton;
		private bool showPreviousPageButton;
		private bool showTableOfContents;
		private bool showBookMarks;
		/// <summary>
		/// Holds the PropertyChanged subscribers; only FileName raises a notification.
		/// </summary>
		private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
		private IContainer components;
		private OpenFileDialog openFileDialog;
		private Panel navigationButtonsPanel;
		private Panel fitToPagePanel;
		private ImageButton btnFit;
		private Panel lastPagePanel;
		private ImageButton btnLastPage;
		private Panel nextPagePanel;
		private ImageButton btnForwardPage;
		private Panel previousPagePanel;
		private ImageButton btnBackward;
		private Panel firstPagePanel;
		private ImageButton btnBack;
		private Panel openPanel;
		private ImageButton btnOpen;
		private Panel tocPanel;
		private ImageButton btnTOC;
		private Panel fillPanel;
		private PdfViewer pdfViewer;
		private Panel pdfViewerPanel;
		private Panel zoomPanel;
		private ImageButton btnZoomOut;
		private ImageButton btnZoomIn;
		private Panel gotoPagePanel;
		private Label lblGotoPage;
		private TextBox txtGotoPage;
		private Panel bookMarksPanel;
		private TreeView bookTreeView;

		public PdfViewerControlCF()
		{
			this.InitializeComponent();
			// The flags below are set through their fields, not their properties, so
			// ApplyVisibility does not run here. Panel visibility stays as loaded from resources
			// until EndInit or a Show* setter runs.
			base.BorderStyle = BorderStyle.Fixed3D;
			this.showZoomButtons = true;
			this.showGotoPage = true;
			this.showNextPageButton = true;
			this.showPreviousPageButton = true;
			this.showTableOfContents = true;
			this.showLastPageButton = true;
			this.showFirstPageButton = true;
			this.showOpenButton = true;
			this.showFitToPageButton = true;
			this.showBookMarks = false;
			this.notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
			// Set last, so later setter calls act at once when the control is used without
			// BeginInit/EndInit.
			this.initialized = true;
		}

		/// <summary>
		/// Reached through the explicit IDisposable.Dispose and releases the wrapped viewer.
		/// Dispose(bool) only releases components.
		/// </summary>
		protected virtual void CleanUp()
		{
			if (this.PdfViewer != null)
			{
				this.PdfViewer.Dispose();
			}
		}

		/// <summary>
		/// Exposes the concrete viewer through its interface. The toolbar handlers and the two
		/// source properties delegate to it.
		/// </summary>
		public IPdfViewer PdfViewer
		{
			get { return this.pdfViewer; }
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				// An unchanged value returns early, with no notification and no reload.
				if (this.fileName == value)
				{
					return;
				}
				
				this.fileName = value;
				if (this.initialized)
				{
					// The name reaches the viewer only when initialized, non-empty and longer than
					// four characters. For example "a.pdf" (5) is forwarded and ".pdf" (4) is not.
					// The change notification below fires either way.
					if (!string.IsNullOrEmpty(this.fileName))
					{
						if (this.fileName.Length > 4)
						{
							this.PdfViewer.FileName = this.fileName;;
						}
					}
				}
				this.notifyPropertyChangedHelper.FirePropertyChanged("FileName");
			}
		}

		public bool ShowFitToPageButton
		{
			get
			{
				return this.showFitToPageButton;
			}
			set
			{
				this.showFitToPageButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowOpenButton
		{
			get
			{
				return this.showOpenButton;
			}
			set
			{
				this.showOpenButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowFirstPageButton
		{
			get
			{
				return this.showFirstPageButton;
			}
			set
			{
				this.showFirstPageButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowLastPageButton
		{
			get
			{
				return this.showLastPageButton;
			}
			set
			{
				this.showLastPageButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowPreviousPageButton
		{
			get
			{
				return this.showPreviousPageButton;
			}
			set
			{
				this.showPreviousPageButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowNextPageButton
		{
			get
			{
				return this.showNextPageButton;
			}
			set
			{
				this.showNextPageButton = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowTableOfContents
		{
			get
			{
				return this.showTableOfContents;
			}
			set
			{
				this.showTableOfContents = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowZoomButtons
		{
			get
			{
				return this.showZoomButtons;
			}
			set
			{
				this.showZoomButtons = value;
				this.ApplyVisibility();
			}
		}

		public bool ShowGotoPage
		{
			get
			{
				return this.showGotoPage;
			}
			set
			{
				this.showGotoPage = value;
				this.ApplyVisibility();
			}
		}

		/// <summary>
		/// Pure pass-through with no local field, so reading it needs the viewer already created by
		/// InitializeComponent.
		/// </summary>
		public bool UseProjectFilesAsSource
		{
			get
			{
				return this.PdfViewer.UseProjectFilesAsSource;
			}
			set
			{
				this.PdfViewer.UseProjectFilesAsSource = value;
			}
		}

		public bool UseExternalCFcardAsSource
		{
			get
			{
				return this.PdfViewer.UseExternalCFcardAsSource;
			}
			set
			{
				this.PdfViewer.UseExternalCFcardAsSource = value;
			}
		}

		/// <summary>
		/// Unlike the other Show* flags, this one rebuilds or hides the bookmark panel straight
		/// away instead of calling ApplyVisibility.
		/// </summary>
		public bool ShowBookMarks
		{
			get
			{
				return this.showBookMarks;
			}
			set
			{
				this.showBookMarks = value;
				this.UpdateBookMarks();
			}
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			FileBrowser fileBrowser = new FileBrowser(MultiLanguageCFExtension.GetTranslation(TextsCF.FileBrowserOpenFile));
			// The project files folder is a root when project files are requested or the card is
			// not. With both flags false it is the only root; with only the card flag set, the
			// card is the only root; with both set, both are listed.
			if (this.UseProjectFilesAsSource || !this.UseExternalCFcardAsSource)
			{
				fileBrowser.RootFolders.Add(Path.Combine(PeldevioApplication.StartupPath, DirectoryConstants.ProjectFilesFolderName));
			}
			if (this.UseExternalCFcardAsSource)
			{
				fileBrowser.RootFolders.Add(Path.Combine(PeldevioApplication.StartupPath, TerminalHelper.ExternalStorageCardPath));
			}
			fileBrowser.Filters.AddRange(FileDialogFilters.PdfFilesCF);
			fileBrowser.ShowDialog();
			
			// A cancelled or empty selection leaves the current document and the toolbar state
			// untouched.
			if (string.IsNullOrEmpty(fileBrowser.SelectedFile))
			{
				return;
			}

			// Loads the file through the FileName setter and refreshes the bookmarks, with the
			// toolbar disabled while the viewer works.
			this.UpdateButtonsState(false);
			this.FileName = fileBrowser.SelectedFile;
			this.UpdateBookMarks();
			this.UpdateButtonsState(true);
			this.ApplyVisibility();
		}

		private void btnForwardPage_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.GotoNextPage();
			this.UpdateButtonsState(true);
		}

		private void btnLastPage_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.GotoLastPage();
			this.UpdateButtonsState(true);
		}

		private void btnBackward_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.GotoPreviousPage();
			this.UpdateButtonsState(true);
		}

		private void btnBack_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.GotoFirstPage();
			this.UpdateButtonsState(true);
		}

		private void btnZoomOut_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.ZoomOut();
			this.UpdateButtonsState(true);
		}

		private void btnZoomIn_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.ZoomIn();
			this.UpdateButtonsState(true);
		}

		private void btnFit_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			this.PdfViewer.FitToViewWidth();
			this.UpdateButtonsState(true);
		}

		private void btnTOC_MouseUp(object sender, EventArgs e)
		{
			this.UpdateButtonsState(false);
			// Toggles the field and then assigns it back through the property, because the setter
			// is what runs UpdateBookMarks.
			this.showBookMarks = !this.showBookMarks;
			this.ShowBookMarks = this.showBookMarks;
			this.UpdateButtonsState(true);
		}

		protected virtual void BeginInit()
		{
			// While false, FileName changes are only stored and ApplyVisibility does nothing,
			// until EndInit.
			this.initialized = false;
		}

		protected virtual void EndInit()
		{
			// Focus handlers for the page box are attached only here, so the on-screen keyboard
			// appears only after EndInit has run.
			this.initialized = true;
			((Control) this.txtGotoPage).GotFocus += this.textBoxPage_GotFocus;
			((Control) this.txtGotoPage).LostFocus += this.textBoxPage_LostFocus;
			this.ApplyVisibility();

			// Loads any name stored during initialization without the length check the FileName
			// setter applies.
			if (!string.IsNullOrEmpty(this.fileName))
			{
				this.PdfViewer.FileName = this.fileName;;
				this.UpdateBookMarks();
			}
		}

		private void txtGotoPage_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				try
				{
					// Convert.ToInt32 throws on non-numeric or overflowing text, and the catch
					// below swallows it. Zero and negative numbers are ignored.
					int pageNumber = Convert.ToInt32(((TextBox) this.txtGotoPage).Text);
					if (pageNumber > 0)
					{
						this.PdfViewer.GotoPage(pageNumber);
					}
				}
				catch (Exception)
				{
					// do nothing
				}
				finally
				{
					((TextBox) this.txtGotoPage).Text = string.Empty;
					// Moving focus away from the box raises its LostFocus, which hides the numeric
					// keyboard.
					this.btnOpen.Focus();
				}
			}
		}

		private void textBoxPage_GotFocus(object sender, EventArgs e)
		{
			((TextBox) this.txtGotoPage).Text = string.Empty;
			// Clearing on focus lets the user type a fresh page number.
			this.ShowKeyboard();
		}

		private void textBoxPage_LostFocus(object sender, EventArgs e)
		{
			HideKeyboard();
		}

		private void ShowKeyboard()
		{
			// Without a keyboard helper on the terminal, both keyboard methods do nothing.
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			
			if (keyboardHelper == null)
			{
				return;
			}
			keyboardHelper.ShowNumericKeyboard(((TextBox) this.txtGotoPage).ClientRectangle);
		}

		private static void HideKeyboard()
		{
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			
			if (keyboardHelper == null)
			{
				return;
			}
			keyboardHelper.HideKeyboard();
		}

		private void UpdateBookMarks()
		{
			// AfterSelect is detached while the viewer fills the tree, so selections made during
			// population do not trigger page jumps. The panel is shown only when the viewer
			// reports that it produced contents.
			if (this.showBookMarks)
			{
				((TreeView) this.bookTreeView).AfterSelect -= this.tocTreeView_AfterSelect;
				((Control) this.bookMarksPanel).Visible = this.PdfViewer.UpdateTableOfContents(this.bookTreeView); 
				((TreeView) this.bookTreeView).AfterSelect += this.tocTreeView_AfterSelect;
			}
			else
			{
				((Control) this.bookMarksPanel).Visible = false;
			}
		}

		private void ApplyVisibility()
		{
			// Skipped before initialization finishes; EndInit calls it again afterwards.
			if (!this.initialized)
			{
				return;
			}
			((Control) this.openPanel).Visible = this.showOpenButton;

			((Control) this.firstPagePanel).Visible = this.showFirstPageButton;
			((Control) this.nextPagePanel).Visible = this.showNextPageButton;
			((Control) this.previousPagePanel).Visible = this.showPreviousPageButton;
			((Control) this.zoomPanel).Visible = this.showZoomButtons;
			((Control) this.tocPanel).Visible = this.showTableOfContents;
			((Control) this.gotoPagePanel).Visible = this.showGotoPage;
			((Control) this.fitToPagePanel).Visible = this.showFitToPageButton;
			((Control) this.lastPagePanel).Visible = this.showLastPageButton;

			// The whole toolbar is hidden only when all nine flags are false. One visible button
			// keeps it shown.
			if (!(this.showOpenButton ||
			      this.showFirstPageButton ||
			      this.showNextPageButton ||
			      this.showPreviousPageButton ||
			      this.showZoomButtons ||
			      this.showFitToPageButton ||
			      this.showGotoPage ||
			      this.showTableOfContents ||
			      this.showLastPageButton))
			{
				((Control) this.navigationButtonsPanel).Visible = false;
			}
			else
			{
				((Control) this.navigationButtonsPanel).Visible = true;
			}
		}

		/// <summary>
		/// Covers every button and the page box, so a second action cannot start while the viewer
		/// is busy.
		/// </summary>
		private void UpdateButtonsState(bool state)
		{
			((Control) this.btnOpen).Enabled = state;
			((Control) this.btnForwardPage).Enabled = state;
			((Control) this.btnBackward).Enabled = state;
			((Control) this.btnZoomIn).Enabled = state;
			((Control) this.btnZoomOut).Enabled = state;
			((Control) this.btnFit).Enabled = state;
			((Control) this.btnLastPage).Enabled = state;
			((Control) this.btnBack).Enabled = state;
			((Control) this.btnTOC).Enabled = state;
			((Control) this.txtGotoPage).Enabled = state;
		}

		private void tocTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var bookmark = (PdfViewerCFBookmark)((TreeView) sender).SelectedNode.Tag;
			// Page values of zero or below are ignored. A positive value is shifted by one before
			// navigation, so a bookmark with Page 2 calls GotoPage(3).
			if (bookmark.Page > 0)
			{
				this.PdfViewer.GotoPage(bookmark.Page + 1);
			}
		}

		void ISupportInitialize.BeginInit()
		{
			this.BeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			this.EndInit();
		}

		void IDisposable.Dispose()
		{
			this.CleanUp();
		}

		/// <summary>
		/// Explicit interface event that forwards subscriptions to the helper created in the
		/// constructor.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				this.notifyPropertyChangedHelper.PropertyChanged += value;
			}
			remove
			{
				this.notifyPropertyChangedHelper.PropertyChanged -= value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree: nine toolbar panels plus fillPanel inside
		/// navigationButtonsPanel, the viewer inside pdfViewerPanel and the tree inside
		/// bookMarksPanel. Layout, images and texts come from the resources. Some buttons are wired
		/// to Click and others to MouseUp, all to handlers named _MouseUp.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PdfViewerControlCF));
			this.openFileDialog = new OpenFileDialog();
			this.navigationButtonsPanel = new Panel();
			this.tocPanel = new Panel();
			this.btnTOC = new ImageButton();
			this.fitToPagePanel = new Panel();
			this.btnFit = new ImageButton();
			this.gotoPagePanel = new Panel();
			this.lblGotoPage = new Label();
			this.txtGotoPage = new TextBox();
			this.zoomPanel = new Panel();
			this.btnZoomIn = new ImageButton();
			this.btnZoomOut = new ImageButton();
			this.lastPagePanel = new Panel();
			this.btnLastPage = new ImageButton();
			this.nextPagePanel = new Panel();
			this.btnForwardPage = new ImageButton();
			this.previousPagePanel = new Panel();
			this.btnBackward = new ImageButton();
			this.firstPagePanel = new Panel();
			this.btnBack = new ImageButton();
			this.openPanel = new Panel();
			this.btnOpen = new ImageButton();
			this.fillPanel = new Panel();
			this.pdfViewerPanel = new Panel();
			this.pdfViewer = new PdfViewer();
			this.bookMarksPanel = new Panel();
			this.bookTreeView = new TreeView();
			this.navigationButtonsPanel.SuspendLayout();
			this.tocPanel.SuspendLayout();
			this.fitToPagePanel.SuspendLayout();
			this.gotoPagePanel.SuspendLayout();
			this.zoomPanel.SuspendLayout();
			this.lastPagePanel.SuspendLayout();
			this.nextPagePanel.SuspendLayout();
			this.previousPagePanel.SuspendLayout();
			this.firstPagePanel.SuspendLayout();
			this.openPanel.SuspendLayout();
			this.pdfViewerPanel.SuspendLayout();
			((ISupportInitialize) this.pdfViewer).BeginInit();
			this.bookMarksPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog";
			// 
			// navigationButtonsPanel
			// 
			this.navigationButtonsPanel.Controls.Add(this.tocPanel);
			this.navigationButtonsPanel.Controls.Add(this.fitToPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.gotoPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.zoomPanel);
			this.navigationButtonsPanel.Controls.Add(this.lastPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.nextPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.previousPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.firstPagePanel);
			this.navigationButtonsPanel.Controls.Add(this.openPanel);
			this.navigationButtonsPanel.Controls.Add(this.fillPanel);
			resources.ApplyResources(this.navigationButtonsPanel, "navigationButtonsPanel");
			this.navigationButtonsPanel.Name = "navigationButtonsPanel";
			// 
			// tocPanel
			// 
			this.tocPanel.Controls.Add(this.btnTOC);
			resources.ApplyResources(this.tocPanel, "tocPanel");
			this.tocPanel.Name = "tocPanel";
			// 
			// btnTOC
			// 
			this.btnTOC.Image = (Bitmap) resources.GetObject("btnTOC.Image");
			resources.ApplyResources(this.btnTOC, "btnTOC");
			this.btnTOC.Name = "btnTOC";
			this.btnTOC.Click += this.btnTOC_MouseUp;
			// 
			// fitToPagePanel
			// 
			this.fitToPagePanel.Controls.Add(this.btnFit);
			resources.ApplyResources(this.fitToPagePanel, "fitToPagePanel");
			this.fitToPagePanel.Name = "fitToPagePanel";
			// 
			// btnFit
			// 
			this.btnFit.Image = (Bitmap) resources.GetObject("btnFit.Image");
			resources.ApplyResources(this.btnFit, "btnFit");
			this.btnFit.Name = "btnFit";
			this.btnFit.Click += this.btnFit_MouseUp;
			// 
			// gotoPagePanel
			// 
			this.gotoPagePanel.Controls.Add(this.lblGotoPage);
			this.gotoPagePanel.Controls.Add(this.txtGotoPage);
			resources.ApplyResources(this.gotoPagePanel, "gotoPagePanel");
			this.gotoPagePanel.Name = "gotoPagePanel";
			// 
			// lblGotoPage
			// 
			resources.ApplyResources(this.lblGotoPage, "lblGotoPage");
			this.lblGotoPage.Name = "lblGotoPage";
			// 
			// txtGotoPage
			// 
			resources.ApplyResources(this.txtGotoPage, "txtGotoPage");
			this.txtGotoPage.Name = "txtGotoPage";
			this.txtGotoPage.KeyDown += this.txtGotoPage_KeyDown;
			// 
			// zoomPanel
			// 
			this.zoomPanel.Controls.Add(this.btnZoomIn);
			this.zoomPanel.Controls.Add(this.btnZoomOut);
			resources.ApplyResources(this.zoomPanel, "zoomPanel");
			this.zoomPanel.Name = "zoomPanel";
			// 
			// btnZoomIn
			// 
			this.btnZoomIn.Image = (Bitmap) resources.GetObject("btnZoomIn.Image");
			resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
			this.btnZoomIn.Name = "btnZoomIn";
			this.btnZoomIn.MouseUp += this.btnZoomIn_MouseUp;
			// 
			// btnZoomOut
			// 
			this.btnZoomOut.Image = (Bitmap) resources.GetObject("btnZoomOut.Image");
			resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
			this.btnZoomOut.Name = "btnZoomOut";
			this.btnZoomOut.MouseUp += this.btnZoomOut_MouseUp;
			// 
			// lastPagePanel
			// 
			this.lastPagePanel.Controls.Add(this.btnLastPage);
			resources.ApplyResources(this.lastPagePanel, "lastPagePanel");
			this.lastPagePanel.Name = "lastPagePanel";
			// 
			// btnLastPage
			// 
			this.btnLastPage.Image = (Bitmap) resources.GetObject("btnLastPage.Image");
			resources.ApplyResources(this.btnLastPage, "btnLastPage");
			this.btnLastPage.Name = "btnLastPage";
			this.btnLastPage.Click += this.btnLastPage_MouseUp;
			// 
			// nextPagePanel
			// 
			this.nextPagePanel.Controls.Add(this.btnForwardPage);
			resources.ApplyResources(this.nextPagePanel, "nextPagePanel");
			this.nextPagePanel.Name = "nextPagePanel";
			// 
			// btnForwardPage
			// 
			this.btnForwardPage.Image = (Bitmap) resources.GetObject("btnForwardPage.Image");
			resources.ApplyResources(this.btnForwardPage, "btnForwardPage");
			this.btnForwardPage.Name = "btnForwardPage";
			this.btnForwardPage.MouseUp += this.btnForwardPage_MouseUp;
			// 
			// previousPagePanel
			// 
			this.previousPagePanel.Controls.Add(this.btnBackward);
			resources.ApplyResources(this.previousPagePanel, "previousPagePanel");
			this.previousPagePanel.Name = "previousPagePanel";
			// 
			// btnBackward
			// 
			this.btnBackward.Image = (Bitmap) resources.GetObject("btnBackward.Image");
			resources.ApplyResources(this.btnBackward, "btnBackward");
			this.btnBackward.Name = "btnBackward";
			this.btnBackward.MouseUp += this.btnBackward_MouseUp;
			// 
			// firstPagePanel
			// 
			this.firstPagePanel.Controls.Add(this.btnBack);
			resources.ApplyResources(this.firstPagePanel, "firstPagePanel");
			this.firstPagePanel.Name = "firstPagePanel";
			// 
			// btnBack
			// 
			this.btnBack.Image = (Bitmap) resources.GetObject("btnBack.Image");
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.Click += this.btnBack_MouseUp;
			// 
			// openPanel
			// 
			this.openPanel.Controls.Add(this.btnOpen);
			resources.ApplyResources(this.openPanel, "openPanel");
			this.openPanel.Name = "openPanel";
			// 
			// btnOpen
			// 
			this.btnOpen.Image = (Bitmap) resources.GetObject("btnOpen.Image");
			resources.ApplyResources(this.btnOpen, "btnOpen");
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Click += this.btnOpen_Click;
			// 
			// fillPanel
			// 
			resources.ApplyResources(this.fillPanel, "fillPanel");
			this.fillPanel.Name = "fillPanel";
			// 
			// pdfViewerPanel
			// 
			this.pdfViewerPanel.Controls.Add(this.pdfViewer);
			resources.ApplyResources(this.pdfViewerPanel, "pdfViewerPanel");
			this.pdfViewerPanel.Name = "pdfViewerPanel";
			// 
			// pdfViewer
			// 
			resources.ApplyResources(this.pdfViewer, "pdfViewer");
			this.pdfViewer.Name = "pdfViewer";
			// 
			// bookMarksPanel
			// 
			this.bookMarksPanel.Controls.Add(this.bookTreeView);
			resources.ApplyResources(this.bookMarksPanel, "bookMarksPanel");
			this.bookMarksPanel.Name = "bookMarksPanel";
			// 
			// bookTreeView
			// 
			resources.ApplyResources(this.bookTreeView, "bookTreeView");
			this.bookTreeView.Name = "bookTreeView";
			// 
			// PdfViewerControlCF
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.pdfViewerPanel);
			this.Controls.Add(this.bookMarksPanel);
			this.Controls.Add(this.navigationButtonsPanel);
			this.Name = "PdfViewerControlCF";
			resources.ApplyResources(this, "$this");
			this.navigationButtonsPanel.ResumeLayout(false);
			this.tocPanel.ResumeLayout(false);
			this.fitToPagePanel.ResumeLayout(false);
			this.gotoPagePanel.ResumeLayout(false);
			this.zoomPanel.ResumeLayout(false);
			this.lastPagePanel.ResumeLayout(false);
			this.nextPagePanel.ResumeLayout(false);
			this.previousPagePanel.ResumeLayout(false);
			this.firstPagePanel.ResumeLayout(false);
			this.openPanel.ResumeLayout(false);
			this.pdfViewerPanel.ResumeLayout(false);
			((ISupportInitialize) this.pdfViewer).EndInit();
			this.bookMarksPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
