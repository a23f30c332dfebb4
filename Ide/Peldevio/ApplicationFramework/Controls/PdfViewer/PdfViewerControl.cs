using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Variations;
using Core.Controls.Api.Visualization;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using PdfiumViewer;
using log4net;
using Peldevio.ApplicationFramework.Controls.Script;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	/// <summary>
	/// PDF viewer object.
	/// </summary>
	[ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.PdfViewerControlDesigner, ControlsIde")]
	[HelpID("MISSING")]
	[SupportsSaveVariation(false)]
	[ControlMetadata(typeof(PdfViewerControl), DefaultWidth = 470d, DefaultHeight = 300d, DisplayName = "PDFViewerObject", ImageName = "PDFViewer", GroupName = "ObjectsGalleryGroupNameMediaControls")]
	[TemplatePart(Name = "PART_PdfViewer", Type = typeof(WindowsFormsHost))]
	[TemplatePart(Name = "PART_GotoPageTextBox", Type = typeof(Controls.TextBox))]
	[TemplatePart(Name = "PART_SearchTextBox", Type = typeof(Controls.TextBox))]
	[VNextGap(true, true)]
	[CopyToOutput("pdfium.dll", false, true, Core.Api.DI.PlatformFactory.CpuArchitecture.All)]
	[RibbonDefaultContext("General")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Media.PdfViewerSettingsViewModel, ControlsIde", SortOrder = 2)]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Media.BrowseFoldersViewModel, ControlsIde", SortOrder = 1)]
	[DefaultProperty("FileName")]
	[MappedCFType(typeof(PdfViewerControlCF))]
	[MappedCFProperty("Visibility", "Visible")]
	[MappedCFEvent("MouseEnter", "MouseEnter")]
	[MappedCFEvent("MouseLeave", "MouseLeave")]
	[MappedCFEvent("MouseUp", "MouseUp")]
	[MappedCFEvent("MouseDown", "MouseDown")]
	[NonRotatable]
	[ScriptAdapter(typeof(Script.PdfViewerControlAdapter))]
	public class PdfViewerControl : System.Windows.Controls.Control, INotifyPropertyChanged, IPdfViewer, IDisposable
	{
		/// <summary>
		/// Gets the logging instance.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof (PdfViewerControl));

		#region Dependency Properties

		/// <summary>
		/// DependencyProperty for FileName
		/// </summary>
		public static readonly DependencyProperty FileNameProperty;

		/// <summary>
		/// DependencyProperty for IsOpenActivated
		/// </summary>
		public static readonly DependencyProperty IsOpenActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsFirstPageActivated
		/// </summary>
		public static readonly DependencyProperty IsFirstPageActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsPreviousPageActivated
		/// </summary>
		public static readonly DependencyProperty IsPreviousPageActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsNextPageActivated
		/// </summary>
		public static readonly DependencyProperty IsNextPageActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsLastPageActivated
		/// </summary>
		public static readonly DependencyProperty IsLastPageActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsZoomInActivated
		/// </summary>
		public static readonly DependencyProperty IsZoomInActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsZoomOutActivated
		/// </summary>
		public static readonly DependencyProperty IsZoomOutActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsGotoPageActivated
		/// </summary>
		public static readonly DependencyProperty IsGotoPageActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsFitToScreenActivated
		/// </summary>
		public static readonly DependencyProperty IsFitToScreenActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsTableOfContentsActivated
		/// </summary>
		public static readonly DependencyProperty IsTableOfContentsActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsPrintActivated
		/// </summary>
		public static readonly DependencyProperty IsPrintActivatedProperty;

		/// <summary>
		/// DependencyProperty for IsSearchActivated
		/// </summary>
		public static readonly DependencyProperty IsSearchActivatedProperty;

		/// <summary>
		/// DependencyProperty to enable or disable to use project files as source for the PDF file.
		/// </summary>
		public static readonly DependencyProperty UseProjectFilesAsSourceProperty;

		/// <summary>
		/// DependencyProperty to enable or disable to use external CF card as source for the PDF file.
		/// </summary>
		public static readonly DependencyProperty UseExternalCFcardAsSourceProperty;

		/// <summary>
		/// Helper
		/// </summary>
		private readonly PropertyChangeHelpers.NotifyPropertyChangedHelperCF propertyChangedHelper;

		#endregion

		#region Fields

		/// <summary>
		/// Stores the system DPI in x-direction.
		/// </summary>
		private static readonly float resolutionX;

		/// <summary>
		/// Stores the system DPI in y-direction.
		/// </summary>
		private static readonly float resolutionY;

		/// <summary>
		/// PdfRenderer instance.
		/// </summary>
		private readonly PdfRenderer viewer = new PdfRenderer();

		/// <summary>
		/// PdfDocument instance.
		/// </summary>
		private PdfDocument document;

		/// <summary>
		/// Interoperability class for allowing Windows Forms controls to be hosted in Windows Presentation Foundation applications.
		/// </summary>
		private WindowsFormsHost host;

		/// <summary>
		/// The TreeView for displaying the bookmarks.
		/// </summary>
		private TreeView tocTreeView;

		/// <summary>
		/// The ColumnDefinition used for the table of contents.
		/// </summary>
		private ColumnDefinition tocColumn;

		/// <summary>
		/// Saved width of the ColumnDefinition for the table of contents.
		/// </summary>
		private double savedTocWidth;

		/// <summary>
		/// Indicates whether the user wants to use the Open button.
		/// </summary>
		private bool isOpenAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the FirstPage button.
		/// </summary>
		private bool isGoToFirstPageAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the PreviousPage button.
		/// </summary>
		private bool isGoToPreviousPageAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the NextPage button.
		/// </summary>
		private bool isGoToNextPageAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the LastPage button.
		/// </summary>
		private bool isGoToLastPageAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the Zoom buttons.
		/// </summary>
		private bool isZoomAvailable;

		/// <summary>
		/// Indicates whether the user wants to use the GotoPage button.
		/// </summary>
		private bool isGotoPageAvailable;

		/// <summary>
		/// Indicates whether the user wants to use this TableOfContents button.
		/// </summary>
		private bool isTableOfContentsAvailable;

		/// <summary>
		/// Indicates whether the user wants to use this Print button.
		/// </summary>
		private bool isPrintAvailable;

		/// <summary>
		/// Indicates whether the user wants to use this Search button.
		/// </summary>
		private bool isSearchAvailable;

		/// <summary>
		/// Indicates whether the user wants to use this FitToScreen button.
		/// </summary>
		private bool isFitToScreenAvailable;

		/// <summary>
		/// Container for goto page text box
		/// </summary>
		private System.Windows.Controls.TextBox gotoPageTextBox;

		/// <summary>
		/// Container for search text box
		/// </summary>
		private System.Windows.Controls.TextBox searchTextBox;

		/// <summary>
		/// Current zoom value
		/// </summary>
		private double currentZoomValue;

		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Static constructor for dependency properties.
		/// </summary>
		static PdfViewerControl()
		{
			FrameworkPropertyMetadata metadata;

			// LayoutTransform gets a coercion callback that returns its input unchanged, so the
			// owner registration does not alter the value.
			System.Windows.FrameworkElement.LayoutTransformProperty.AddOwner(typeof(PdfViewerControl), new FrameworkPropertyMetadata(null, null, OnCoerceLayoutTransform));

			// Set DefaultStyleKeyProperty to the type to inherit the style from the generic.xaml file
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PdfViewerControl), new FrameworkPropertyMetadata(typeof(PdfViewerControl)));

			// The file name binds two-way by default, so the change made in OnApplyTemplate and by
			// the Open dialog flows back to the bound source.
			metadata = new FrameworkPropertyMetadata(string.Empty, OnFileNameChanged);
			metadata.BindsTwoWayByDefault = true;
			FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsOpenActivated);
			IsOpenActivatedProperty = DependencyProperty.Register("IsOpenActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsFirstPageActivated);
			IsFirstPageActivatedProperty = DependencyProperty.Register("IsFirstPageActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsPreviousPageActivated);
			IsPreviousPageActivatedProperty = DependencyProperty.Register("IsPreviousPageActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsNextPageActivated);
			IsNextPageActivatedProperty = DependencyProperty.Register("IsNextPageActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsLastPageActivated);
			IsLastPageActivatedProperty = DependencyProperty.Register("IsLastPageActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsGotoPageActivated);
			IsGotoPageActivatedProperty = DependencyProperty.Register("IsGotoPageActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsZoomInActivated);
			IsZoomInActivatedProperty = DependencyProperty.Register("IsZoomInActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsZoomOutActivated);
			IsZoomOutActivatedProperty = DependencyProperty.Register("IsZoomOutActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsFitToScreenActivated);
			IsFitToScreenActivatedProperty = DependencyProperty.Register("IsFitToScreenActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsTableOfContentsActivated);
			IsTableOfContentsActivatedProperty = DependencyProperty.Register("IsTableOfContentsActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsPrintActivated);
			IsPrintActivatedProperty = DependencyProperty.Register("IsPrintActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(false, OnIsSearchActivated);
			IsSearchActivatedProperty = DependencyProperty.Register("IsSearchActivated", typeof(bool), typeof(PdfViewerControl), metadata);

			metadata = new FrameworkPropertyMetadata(true);
			// These source flags share their definitions with the media player. The CF card flag
			// also reuses the media player's coercion, so both controls apply the same rule to it.
			UseProjectFilesAsSourceProperty = Media.MediaPlayer.UseProjectFilesAsSourceProperty.AddOwner(typeof(PdfViewerControl), metadata);
			metadata = new FrameworkPropertyMetadata(false, null, Media.MediaPlayer.OnCoerceUseExternalCFcardAsSource);
			UseExternalCFcardAsSourceProperty = Media.MediaPlayer.UseExternalCFcardAsSourceProperty.AddOwner(typeof(PdfViewerControl), metadata);

			// Graphics for the null window handle gives the desktop DPI. It is read once per
			// process and used for every render call.
			using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
			{
				resolutionX = graphics.DpiX;
				resolutionY = graphics.DpiY;
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PdfViewerControl()
		{
			propertyChangedHelper = new PropertyChangeHelpers.NotifyPropertyChangedHelperCF(this);

			// Search and print availability start from the target support check and not from true.
			// The same check is applied again inside their setters.
			IsSearchAvailable = IsPrintAndSearchSupported;

			IsOpenAvailable = true;
			IsGoToFirstPageAvailable = true;
			IsGoToPreviousPageAvailable = true;
			IsGoToNextPageAvailable = true;
			IsGoToLastPageAvailable = true;
			IsZoomAvailable = true;
			IsGotoPageAvailable = true;
			IsTableOfContentsAvailable = true;
			IsPrintAvailable = IsPrintAndSearchSupported;
			IsFitToScreenAvailable = true;

			AddHandler(KeyDownEvent, new KeyEventHandler(HandleKeyDown));
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~PdfViewerControl()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets whether printing and searching are supported by the current target.
		/// </summary>
		private static bool IsPrintAndSearchSupported
		{
			get
			{
				// At run time printing and searching are always reported as supported. Only in the
				// designer is the selected target consulted, and Windows CE targets are excluded.
				// With no target service, it returns false.
				if (!PeldevioDesignerProperties.IsInDesignMode)
				{
					return true;
				}

				ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();

				if (targetService != null)
				{
					return targetService.CurrentTarget.Id != TargetPlatform.WindowsCE;
				}

				return false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Managed resources are released only on an explicit Dispose. The finalizer path does
			// nothing, so the document, renderer and host are not touched from the finalizer
			// thread.
			if (!disposing)
				return;

			if (document != null)
			{
				document.Dispose();
			}

			if (viewer != null)
			{
				((Component) viewer).Dispose();
			}

			if (host != null)
			{
				host.Dispose();
			}

			// Clean up
			if(tocTreeView == null)
				return;

			// The handler is detached before the reference is dropped, so the tree no longer calls
			// back into this control.
			tocTreeView.SelectedItemChanged -= tocTreeView_SelectedItemChanged;
			tocTreeView = null;
		}
		#endregion

		#region IPdfViewer

		/// <inheritdoc />
		public bool UpdateTableOfContents(System.Windows.Forms.TreeView tocTreeView)
		{
			// The tree passed in is not used. The template's WPF tree is cleared and reloaded from
			// the current document instead.
			this.tocTreeView.Items.Clear();
			LoadTableOfContents();
			return true;
		}

		/// <summary>
		/// Shows the standard keyboard for the operator station.
		/// </summary>
		private void ShowStandardKeyboardOperatorStation()
		{
			IKeyboardHelper nscKeyboard = KeyboardHelperFactory.KeyboardHelper;
			if (nscKeyboard == null)
			{
				return;
			}

			nscKeyboard.ShowFullKeyboard(GetScreenArea(searchTextBox));
		}

		/// <summary>
		/// Shows the numeric keyboard.
		/// </summary>
		private void ShowNumericKeyboard()
		{
			IKeyboardHelper nscKeyboard = KeyboardHelperFactory.KeyboardHelper;
			if (nscKeyboard == null)
			{
				return;
			}

			nscKeyboard.ShowNumericKeyboard(GetScreenArea(gotoPageTextBox));
		}

		/// <summary>
		/// Hides the keyboard.
		/// </summary>
		private static void HideKeyboard()
		{
			IKeyboardHelper keyboard = KeyboardHelperFactory.KeyboardHelper;
			if (keyboard == null)
			{
				return;
			}

			keyboard.HideKeyboard();
		}

		/// <summary>
		/// Area if touched should open touch keyboard
		/// </summary>
		/// <returns><see cref="Rectangle"/></returns>
		private Rectangle GetScreenArea(System.Windows.Controls.Control control)
		{
			Rectangle area = new Rectangle();

			// The keyboard area starts at this control's top-left corner on screen and takes its
			// size from the given text box. Coordinates are truncated to whole pixels.
			var pdfViewer = PointToScreen(new Point(0, 0));
			var size = new Size((int) control.ActualWidth, (int) control.ActualHeight);
			area.X = (int) pdfViewer.X;
			area.Y = (int) pdfViewer.Y;
			area.Width = size.Width;
			area.Height = size.Height;

			return area;
		}


		/// <summary>
		/// Handles the KeyDown events of the control.
		/// </summary>
		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			HandleKey(e);
		}

		/// <summary>
		/// Handles the given key by initiating the to its shortcut mapped button's action,
		/// if there is some.
		/// </summary>
		/// <param name="e">The key event which should be handled.</param>
		private void HandleKey(KeyEventArgs e)
		{
			// Shortcuts apply only when Control is the sole modifier. Ctrl+Shift+Home, for
			// example, falls into the other branch and does nothing, because that branch reacts
			// only to the Left and Right keys.
			if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
			{
				switch (e.Key)
				{
					// ctrl+Home = first page
					case Key.Home:
						GotoFirstPage();
						break;
					// ctrl+End = last page
					case Key.End:
						GotoLastPage();
						break;
					// ctrl+0 = fit to screen
					case Key.D0:
					// The digit row and the numeric keypad zero are both mapped to fit-to-screen.
					case Key.NumPad0:
						if (IsPortrait)
						{
							FitToViewHeight();
						}
						else
						{
							FitToViewWidth();
						}
						break;
					// ctrl+F = search
					case Key.F:
						// Ctrl+F only moves focus to the search box. The focus handlers then show
						// the touch keyboard.
						searchTextBox.Focus();
						break;
					// ctrl+O = open
					case Key.O:
						Open();
						break;
					// ctrl+P = print
					case Key.P:
						Print();
						break;
					// ctrl + PLUS = zoom in
					case Key.Add:
					case Key.OemPlus:
						ZoomIn();
						break;
					// ctrl+Minus = zoom out
					case Key.Subtract:
					case Key.OemMinus:
						ZoomOut();
						break;
				}
			}
			else
			{
				if (e.Key == Key.Right)
				{
					GotoNextPage();
				}
				else if (e.Key == Key.Left)
				{
					GotoPreviousPage();
				}
			}
		}

		/// <summary>
		/// Determines whether the portrait option is set.
		/// </summary>
		private bool IsPortrait
		{
			get
			{
				if (viewer != null && viewer.ZoomMode == PdfViewerZoomMode.FitWidth)
				{
					// Portrait is assumed when the viewer is in fit-width mode at zoom 1. The
					// fit-to-screen shortcut then switches to fit height; every other state
					// switches to fit width. This makes repeated presses toggle between the two
					// modes.
					return (Math.Abs(viewer.Zoom - 1) < 0.0001);
				}

				return false;
			}
		}

		/// <summary>
		/// Go to the specified page.
		/// </summary>
		/// <param name="page">The page number of the new page.</param>
		[Browsable(true)]
		public void GotoPage(int page)
		{
			if (document == null)
				return;

			// The page parameter is one-based, as typed by the operator, and the viewer page is
			// zero-based. Values below 1 are clamped to the first page, so 0 or -3 both show page
			// index 0.
			viewer.Page = Math.Max(0, page - 1);
		}

		/// <summary>
		/// Gets the index of the currently displayed page.
		/// </summary>
		/// <remarks>
		/// Zero-based index of the currently displayed page.
		/// </remarks>
		[Browsable(false)]
		public int ActivePageIndex
		{
			get
			{
				// This is zero-based, so a caller showing it to the operator should add 1.
				return (viewer == null) ? 0 : viewer.Page;
			}
		}

		/// <summary>
		/// Gets the number of pages.
		/// </summary>
		[Browsable(false)]
		public int NumberOfPages
		{
			get
			{
				// Zero here means no document is loaded.
				return (document == null) ? 0 : document.PageCount;
			}
		}

		/// <summary>
		/// Sets or gets the current zoom value.
		/// </summary>
		[Browsable(false)]
		public double CurrentZoomValue
		{
			get { return currentZoomValue; }
			set { currentZoomValue = value; }
		}

		/// <summary>
		/// Go to the first page.
		/// </summary>
		[Browsable(true)]
		public void GotoFirstPage()
		{
			if (document == null)
				return;

			viewer.Page = 0;
		}

		/// <summary>
		/// Go to the previous page.
		/// </summary>
		[Browsable(true)]
		public void GotoPreviousPage()
		{
			if (document == null)
				return;

			viewer.Page--;
		}

		/// <summary>
		/// Go to the next page.
		/// </summary>
		[Browsable(true)]
		public void GotoNextPage()
		{
			if (document == null)
				return;

			viewer.Page++;
		}

		/// <summary>
		/// Go to the last page.
		/// </summary>
		[Browsable(true)]
		public void GotoLastPage()
		{
			if (document == null)
				return;

			viewer.Page = document.PageCount;
		}

		/// <summary>
		/// Zoom to fit the width of the screen.
		/// </summary>
		[Browsable(true)]
		public void FitToViewWidth()
		{
			if (document == null)
				return;

			// The page is saved before the zoom reset and restored after it, so the operator stays
			// on the same page. Here the page is restored before the mode changes, whereas
			// FitToViewHeight changes the mode first.
			var currentPage = viewer.Page;
			viewer.Zoom = 1;
			viewer.Page = currentPage;
			viewer.ZoomMode = PdfViewerZoomMode.FitWidth;
		}

		/// <summary>
		/// Zoom to fit the height of the screen.
		/// </summary>
		[Browsable(true)]
		public void FitToViewHeight()
		{
			if (document == null)
				return;

			// The page is saved and written back after the zoom and mode change, keeping the same
			// page in view.
			var currentPage = viewer.Page;
			viewer.Zoom = 1;
			viewer.ZoomMode = PdfViewerZoomMode.FitHeight;
			viewer.Page = currentPage;
		}

		/// <summary>
		/// Loads a PDF document from the specified filename.
		/// </summary>
		/// <param name="filename">The filename of file to load.</param>
		/// <param name="pageNumber">The number of the page to set.</param>
		/// <returns><c>false</c> if no filename is given; otherwise, <c>true</c>.</returns>
		public bool LoadPdfDocument(string filename, int pageNumber)
		{
			if (string.IsNullOrEmpty(filename))
				return false;
			var doc = LoadDocument(filename);

			// Load document
			SetDocument(doc, pageNumber);

			// Load table of contents when available
			LoadTableOfContents();

			return true;
		}

		/// <summary>
		/// Attempts to load a PDF document from any source. This can be a local or
		/// network file, or the Web.
		/// </summary>
		/// <param name="fileName">The filename of file to load.</param>
		/// <returns>A PDF document, null otherwise.</returns>
		private PdfDocument LoadDocument(string fileName)
		{
			// Web sources are downloaded fully into memory and loaded from a stream. Download and
			// argument errors return null, which hides the viewer the same way as a missing file.
			// Other exceptions from loading the data are not caught here.
			if (fileName.StartsWith("http://") || fileName.StartsWith("https://"))
			{
				try
				{
					using (WebClient webClient = new WebClient())
					{
						return PdfDocument.Load(new MemoryStream(webClient.DownloadData(fileName)));
					}
				}
				catch (ArgumentNullException)
				{
					return null;
				}
				catch (WebException)
				{
					return null;
				}
				catch (NotSupportedException)
				{
					return null;
				}
			}

			string nonRootFilename;

			// check if it's an absolute path
			if (fileName.IndexOf(":", StringComparison.OrdinalIgnoreCase) == -1)
				// file path
				if (fileName.IndexOf(@"\", StringComparison.OrdinalIgnoreCase) == -1)
					// otherwise the document will be searched in the project files dir
					nonRootFilename = Path.Combine(PeldevioApplication.StartupPath, Common.Constants.DirectoryConstants.OutputFolderName, fileName);
				else
					nonRootFilename = Path.Combine(PeldevioApplication.StartupPath, fileName);
			else
				nonRootFilename = fileName;

			// A missing file yields null rather than an exception, so SetDocument hides the viewer
			// instead of failing.
			if (!File.Exists(nonRootFilename))
				return null;
			try
			{
				StringBuilder sb = new StringBuilder(2048);

				// The path is expanded to its long form into a buffer of 2048 characters before
				// PdfiumViewer opens it. A return of zero means the call failed, and that case
				// falls through to returning null.
				uint res = NativeMethods.GetLongPathName(nonRootFilename, sb, (uint) sb.Capacity);
				if (res != 0)
				{
					return PdfDocument.Load(sb.ToString());
				}
			}

			catch (Exception)
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// Sets the specified PDF document.
		/// </summary>
		/// <param name="doc">The PDF document to set.</param>
		/// <param name="pageNumber">The page number to set.</param>
		private void SetDocument(PdfDocument doc, int pageNumber)
		{
			// Cleanup
			if (document != null)
			{
				document.Dispose();
			}

			document = doc;
			// Update GUI
			if (document == null)
			{
				viewer.Visible = false;
				return;
			}

			viewer.Visible = true;

			// The renderer is loaded with the new document before zoom and page are reset. This
			// way each newly loaded file starts at zoom 1 and page 0.
			viewer.Load(document);
			viewer.Zoom = 1;
			viewer.Page = 0;


			// The requested page is rendered once at the system DPI read in the static
			// constructor. The viewer itself is left on page zero and then switched to fit-height
			// mode.
			document.Render(pageNumber, resolutionX, resolutionY, PdfRenderFlags.CorrectFromDpi);
			viewer.ZoomMode = PdfViewerZoomMode.FitHeight;
		}

		/// <summary>
		/// Zoom by the specified zoom factor relative to the current zoom level.
		/// </summary>
		/// <param name="zoomFactor">The new zoom factor.</param>
		public void Zoom(double zoomFactor)
		{
			if (document == null)
				return;

			// Despite the summary, the factor is assigned as the absolute zoom and is not
			// multiplied with the current one.
			viewer.Zoom = zoomFactor;
		}

		/// <summary>
		/// Zoom in by a fixed factor.
		/// </summary>
		[Browsable(true)]
		public void ZoomIn()
		{
			if (document == null)
				return;

			// Each step multiplies the zoom by 1.25, so two steps from 1 give 1.5625. ZoomOut
			// divides by the same factor, so an in-then-out pair returns to the starting zoom
			// apart from rounding.
			viewer.Zoom *= 1.25;
		}

		/// <summary>
		/// Zoom out by a fixed factor.
		/// </summary>
		[Browsable(true)]
		public void ZoomOut()
		{
			if (document == null)
				return;

			viewer.Zoom /= 1.25;
		}

		/// <summary>
		/// Both dispose entry points run the same managed cleanup and suppress the finalizer.
		/// </summary>
		void IPdfViewer.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Page actions

		/// <inheritdoc />
		[Browsable(false)]
		public new virtual Brush Foreground
		{
			get
			{
				return base.Foreground;
			}
			set
			{
				base.Foreground = value;
			}
		}

		/// <summary>
		/// Print the PDF document.
		/// </summary>
		private void Print()
		{
			try
			{
				// The print document adjusts each page for the printer margins. The dialog lets
				// the operator choose a page range. Any failure, including having no document
				// loaded, is logged and not thrown.
				PrintDocument document = this.document.CreatePrintDocument(PdfPrintMode.AdjustForMargin);
				System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog()
				{
					AllowSomePages = true,
					UseEXDialog = true,
					Document = document
				};

				if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					document.Print();
				}
			}
			catch (Exception ex)
			{
				log.Error("Printing failed.", ex);
			}
		}

		/// <summary>
		/// Search this PDF document.
		/// </summary>
		private void Search()
		{
			if (searchTextBox.Text.IsNullOrEmpty())
			{
				return;
			}

			if (document == null || tocTreeView == null)
			{
				return;
			}

			// The two false arguments are passed straight to the PdfiumViewer search call, one per
			// search option it accepts.
			var matches = document.Search(searchTextBox.Text, false, false);
			// Search results replace the bookmarks in the same tree, so the table of contents is
			// lost until it is reloaded.
			tocTreeView.Items.Clear();
			TreeViewItem treeViewItem = new TreeViewItem()
			{
				Header = Texts.PdfViewerSearchResultsRootItem.GetTranslation(),
				IsExpanded = true
			};
			string pdfViewerSearchResultItem = Texts.PdfViewerSearchResultItem.GetTranslation();
			// Only the first hit on each page is kept, so the side tree lists each page at most
			// once. For example, hits on pages 2, 2 and 5 give two entries. Match pages are
			// zero-based, hence the +1 in the header text.
			foreach (PdfMatch match in matches.Items.GroupBy(m => m.Page, (key, enumerable) => enumerable.First()))
			{
				string header = string.Format(pdfViewerSearchResultItem, match.Page + 1);
				TreeViewItem item = new TreeViewItem()
				{
					Header = header,
					Tag = match.Page
				};

				treeViewItem.Items.Add(item);
			}

			tocTreeView.Items.Add(treeViewItem);
			tocTreeView.Visibility = Visibility.Visible;
			ShowTocTreeView();
		}

		/// <summary>
		/// Opens a file dialog for choosing a PDF file to open.
		/// </summary>
		private void Open()
		{
			System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
			ofd.Filter = Common.Constants.FileDialogFilters.PdfFiles.Value;
			ofd.InitialDirectory = Path.Combine(PeldevioApplication.StartupPath, Common.Constants.DirectoryConstants.OutputFolderName);

			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				FileName = ofd.FileName;
			}
		}

		/// <summary>
		/// OnFilenameChanged
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var file = e.NewValue as string;

			if (string.IsNullOrEmpty(file))
				return;

			var ctr = d as PdfViewerControl;
			ctr.LoadPdfDocument(file, 0);
		}

		/// <summary>
		/// Called when the 'IsOpenActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsOpenActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Each trigger acts only on the change to true. A trigger therefore needs to be reset
			// to false before it can fire again.
			if (!((bool) e.NewValue))
				return;

			// This callback is only registered for this control type, so the cast always yields
			// this control.
			var ctr = d as PdfViewerControl;
			ctr.Open();
		}

		/// <summary>
		/// Called when the 'IsFirstPageActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsFirstPageActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.GotoFirstPage();
		}

		/// <summary>
		/// Called when the 'IsPreviousPageActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsPreviousPageActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.GotoPreviousPage();
		}

		/// <summary>
		/// Called when the 'IsNextPageActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsNextPageActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.GotoNextPage();
		}

		/// <summary>
		/// Called when the 'IsLastPageActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsLastPageActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.GotoLastPage();
		}

		/// <summary>
		/// Called when the 'IsGotoActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsGotoPageActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			// This trigger always goes to page 1 and does not read the page entry box.
			ctr.GotoPage(1);
		}

		/// <summary>
		/// Called when the 'IsZoomInActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsZoomInActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.ZoomIn();
		}

		/// <summary>
		/// Called when the 'IsZoomOutActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsZoomOutActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			ctr.ZoomOut();
		}

		/// <summary>
		/// Called when the 'IsFitToScreenActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsFitToScreenActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			if (ctr.IsPortrait)
			{
				ctr.FitToViewHeight();
			}
			else
			{
				ctr.FitToViewWidth();
			}
		}

		/// <summary>
		/// Called when the 'IsTocActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsTableOfContentsActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			var ctr = d as PdfViewerControl;
			// The trigger toggles the tree. When it is shown, the bookmarks are reloaded; when it
			// is hidden, its items are cleared. Search results are discarded by hiding it.
			if (ctr.tocTreeView.Visibility == Visibility.Collapsed)
			{
				ctr.tocTreeView.Visibility = Visibility.Visible;
				// The column width is restored before the bookmarks are loaded, so that the tree
				// has room for them.
				ctr.ShowTocTreeView();
				ctr.LoadTableOfContents();
			}
			else
			{
				ctr.tocTreeView.Visibility = Visibility.Collapsed;
				ctr.HideTocTreeView();
				ctr.tocTreeView.Items.Clear();
			}
		}

		/// <summary>
		/// Called when the 'IsPrintActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsPrintActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			PdfViewerControl pdfViewer = (PdfViewerControl) d;
			pdfViewer.Print();
		}

		/// <summary>
		/// Called when the 'IsSearchActivated' property is changed.
		/// </summary>
		/// <param name="d">Affected dependency object.</param>
		/// <param name="e">Argument for change.</param>
		private static void OnIsSearchActivated(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!((bool) e.NewValue))
				return;

			PdfViewerControl pdfViewer = (PdfViewerControl) d;
			pdfViewer.Search();
		}
		#endregion

		#region Show/Hide Table of Contents

		/// <summary>
		/// Shows the TableOfContents TreeView.
		/// </summary>
		private void ShowTocTreeView()
		{
			// The width is restored only after a hide has saved a positive width. Before the first
			// hide, the column keeps its template width.
			if (savedTocWidth > 0)
			{
				tocColumn.Width = new GridLength(savedTocWidth);
			}
		}

		/// <summary>
		/// Hides the TableOfContents TreeView.
		/// </summary>
		private void HideTocTreeView()
		{
			// The actual width is saved before the column collapses to zero, so a column resized
			// by the operator reopens at that size.
			savedTocWidth = tocColumn.ActualWidth;
			tocColumn.Width = new GridLength(0);
		}
		#endregion

		#region TOC handling

		#region Bookmarks

		/// <summary>
		/// Extracts a tree from the given bookmark collection, and adds it to the 
		/// given tree node.
		/// </summary>
		/// <param name="bookmarkCollection">The PDF bookmark collection.</param>
		/// <param name="rootItem">The root of the tree to add the extracted bookmarks to.</param>
		/// <returns>An updated tree collection.</returns>
		private TreeViewItem Tree(PdfBookmarkCollection bookmarkCollection, TreeViewItem rootItem)
		{
			// Bookmarks are added recursively, so nested PDF bookmarks keep their nesting in the
			// tree. Each node's tag is the bookmark's zero-based page index.
			foreach (PdfBookmark pdfBookmark in bookmarkCollection)
			{
				// Create a new tree node for this bookmark
				TreeViewItem item = new TreeViewItem()
				{
					Header = pdfBookmark.Title,
					Tag = pdfBookmark.PageIndex
				};
				// Add any child bookmarks
				rootItem.Items.Add(Tree(pdfBookmark.Children, item));
			}

			return rootItem;
		}

		/// <summary>
		/// Loads the table of contents if any.
		/// </summary>
		private void LoadTableOfContents()
		{
			// A missing document or missing template tree makes this a no-op. This lets
			// LoadPdfDocument call it before the template has been applied.
			if (document == null || tocTreeView == null)
				return;

			// Existing items are cleared first, so loading again never duplicates bookmarks.
			tocTreeView.Items.Clear();

			foreach (PdfBookmark pdfBookmark in document.Bookmarks)
			{
				// Create a new tree node for this bookmark
				TreeViewItem rootItem = new TreeViewItem()
				{
					Header = pdfBookmark.Title,
					Tag = pdfBookmark.PageIndex
				};
				// Add the bookmark tree to the root item
				tocTreeView.Items.Add(Tree(pdfBookmark.Children, rootItem));
			}
		}

		#endregion

		#endregion

		#region TemplatePart

		/// <summary>
		/// Called when the template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Get child objects
			gotoPageTextBox = GetTemplateChild("PART_GotoPageTextBox") as System.Windows.Controls.TextBox;
			host = GetTemplateChild("PART_PdfViewer") as WindowsFormsHost;
			tocTreeView = GetTemplateChild("PART_TocTreeView") as TreeView;
			searchTextBox = GetTemplateChild("PART_SearchTextBox") as System.Windows.Controls.TextBox;
			tocColumn = GetTemplateChild("PART_TocColumn") as ColumnDefinition;

			// Without the text boxes and the host, none of the handlers are wired. The renderer is
			// then never placed in the host.
			if (gotoPageTextBox == null || host == null || searchTextBox == null)
				return;

			// Initialize Host
			host.Child = viewer;
			// In the designer, the host's visibility is left as the template sets it, no input
			// handlers are attached, and the file name is not rewritten.
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				host.Visibility = Visibility.Visible;

				gotoPageTextBox.GotFocus += GotoPageTextBox_OnGotFocus;
				searchTextBox.GotFocus += SearchTextBox_OnGotFocus;
				// Both getting keyboard focus and a double click select the whole search text, so
				// a new term replaces the old one.
				searchTextBox.GotKeyboardFocus += SearchTextBox_SelectAll;
				gotoPageTextBox.LostFocus += GotoPageTextBox_OnLostFocus;
				searchTextBox.LostFocus += SearchTextBox_OnLostFocus;
				gotoPageTextBox.KeyDown += GotoPageTextBox_KeyDown;
				searchTextBox.KeyDown += SearchTextBox_KeyDown;
				searchTextBox.MouseDoubleClick += SearchTextBox_SelectAll;
				searchTextBox.PreviewMouseLeftButtonDown += searchTextBox_PreviewMouseLeftButtonDown;

				var filenameTail = Path.GetFileName(FileName);
				// Outside design mode the file name is rewritten to the output folder relative to
				// the start directory, keeping only the file name part. Setting it raises the
				// change callback, so the document loads again from that path. A name like
				// C:\Docs\manual.pdf becomes .\Output\manual.pdf.
				FileName = @".\Output\" + filenameTail;
			}

			// The tree is optional in the template. Without it, bookmarks and search results have
			// nowhere to appear.
			if (tocTreeView == null)
				return;

			tocTreeView.SelectedItemChanged += tocTreeView_SelectedItemChanged;
		}

		/// <summary>
		/// Handles the GotFocus event of the GotoPageTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void GotoPageTextBox_OnGotFocus(object sender, EventArgs e)
		{
			// The page box is emptied on each focus, so the operator always types a fresh page
			// number.
			gotoPageTextBox.Text = string.Empty;
			ShowNumericKeyboard();
		}
		
		/// <summary>
		/// Handles the 'GotFocus' event of the SearchTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void SearchTextBox_OnGotFocus(object sender, EventArgs e)
		{
			ShowStandardKeyboardOperatorStation();
		}

		/// <summary>
		/// Selects the whole text of the SearchTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void SearchTextBox_SelectAll(object sender, RoutedEventArgs e)
		{
			var textBox = sender as System.Windows.Controls.TextBox;
			if (textBox == null)
				return;

			textBox.SelectAll();
		}

		/// <summary>
		/// Handles the LostFocus event of the GotoPageTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void GotoPageTextBox_OnLostFocus(object sender, EventArgs e)
		{
			gotoPageTextBox.Focusable = true;
			HideKeyboard();
		}

		/// <summary>
		/// Handles the 'KeyDown' event of the GotoTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void GotoPageTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter)
				return;
			int page;
			// Text that is not a number is ignored. The box is still cleared, and the next Enter
			// starts over.
			if (int.TryParse(gotoPageTextBox.Text, out page))
			{
				GotoPage(page);
			}

			gotoPageTextBox.Text = string.Empty;
			// The box is made non-focusable after Enter so that focus leaves it. LostFocus then
			// sets it back to focusable and hides the keyboard.
			gotoPageTextBox.Focusable = false;
		}

		/// <summary>
		/// Handles the KeyDown event of the SearchTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter)
				return;

			Search();
			// Making the box non-focusable after a search forces focus away. The LostFocus handler
			// then makes it focusable again and hides the keyboard.
			searchTextBox.Focusable = false;
		}

		/// <summary>
		/// Handles the LostFocus event of the SearchTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void SearchTextBox_OnLostFocus(object sender, EventArgs e)
		{
			searchTextBox.Focusable = true;
			HideKeyboard();
		}

		/// <summary>
		/// Searches the textbox sender preview mouse left button down.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
		void searchTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var searchTextBox = sender as System.Windows.Controls.TextBox;
			if (searchTextBox == null)
				return;

			// A click on a box that already has focus is passed on, so caret placement works as
			// usual.
			if (searchTextBox.IsKeyboardFocusWithin)
				return;

			// The keyboard is shown and focus is set here, and the click is marked handled. This
			// way the first touch both opens the keyboard and selects the text through the focus
			// handler.
			ShowStandardKeyboardOperatorStation();

			searchTextBox.Focus();
			e.Handled = true;
		}

		/// <summary>
		/// Handles the read only property.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns></returns>
		private static object OnCoerceLayoutTransform(DependencyObject d, object baseValue)
		{
			return baseValue;
		}
		#endregion

		#region Property support

		/// <summary>
		/// Gets/sets the IsOpenAvailable flag.
		/// </summary>
		[DisplayName("Property_IsOpenAvailable")]
		[MappedCFProperty("ShowOpenButton")]
		public bool IsOpenAvailable
		{
			get
			{
				return isOpenAvailable;
			}
			set
			{
				isOpenAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsOpenAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsGoToFirstPageAvailable flag.
		/// </summary>
		[DisplayName("Property_IsGoToFirstPageAvailable")]
		[MappedCFProperty("ShowFirstPageButton")]
		public bool IsGoToFirstPageAvailable
		{
			get
			{
				return isGoToFirstPageAvailable;
			}
			set
			{
				isGoToFirstPageAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsGoToFirstPageAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsGoToPreviousPageAvailable flag.
		/// </summary>
		[DisplayName("Property_IsGoToPreviousPageAvailable")]
		[MappedCFProperty("ShowPreviousPageButton")]
		public bool IsGoToPreviousPageAvailable
		{
			get
			{
				return isGoToPreviousPageAvailable;
			}
			set
			{
				isGoToPreviousPageAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsGoToPreviousPageAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsGoToNextPageAvailable flag.
		/// </summary>
		[DisplayName("Property_IsGoToNextPageAvailable")]
		[MappedCFProperty("ShowNextPageButton")]
		public bool IsGoToNextPageAvailable
		{
			get
			{
				return isGoToNextPageAvailable;
			}
			set
			{
				isGoToNextPageAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsGoToNextPageAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsGoToLastPageAvailable flag.
		/// </summary>
		[DisplayName("Property_IsGoToLastPageAvailable")]
		[MappedCFProperty("ShowLastPageButton")]
		public bool IsGoToLastPageAvailable
		{
			get
			{
				return isGoToLastPageAvailable;
			}
			set
			{
				isGoToLastPageAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsGoToLastPageAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsZoomAvailable flag.
		/// </summary>
		[DisplayName("Property_IsZoomAvailable")]
		[MappedCFProperty("ShowZoomButtons")]
		public bool IsZoomAvailable
		{
			get
			{
				return isZoomAvailable;
			}
			set
			{
				isZoomAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsZoomAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsGotoPageAvailable flag.
		/// </summary>
		[DisplayName("Property_IsGotoPageAvailable")]
		[MappedCFProperty("ShowGotoPage")]
		public bool IsGotoPageAvailable
		{
			get
			{
				return isGotoPageAvailable;
			}
			set
			{
				isGotoPageAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsGotoPageAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsTableOfContentsAvailable flag.
		/// </summary>
		[DisplayName("Property_IsTableOfContentsAvailable")]
		[MappedCFProperty("ShowTableOfContents")]
		public bool IsTableOfContentsAvailable
		{
			get
			{
				return isTableOfContentsAvailable;
			}
			set
			{
				isTableOfContentsAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsTableOfContentsAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsPrintAvailable flag.
		/// </summary>
		[DisplayName("Property_IsPrintAvailable")]
		public bool IsPrintAvailable
		{
			get
			{
				return isPrintAvailable;
			}
			set
			{
				// Print stays off whenever the target does not support it, whatever value is
				// assigned. The AND with the support check keeps the flag false in that case.
				isPrintAvailable = IsPrintAndSearchSupported & value;
				propertyChangedHelper.FirePropertyChanged("IsPrintAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsSearchAvailable flag.
		/// </summary>
		[DisplayName("Property_IsSearchAvailable")]
		public bool IsSearchAvailable
		{
			get
			{
				return isSearchAvailable;
			}
			set
			{
				// Search is masked by the same target support check as printing.
				isSearchAvailable = IsPrintAndSearchSupported & value;
				propertyChangedHelper.FirePropertyChanged("IsSearchAvailable");
			}
		}

		/// <summary>
		/// Gets/sets the IsFitToScreenAvailable flag.
		/// </summary>
		[DisplayName("Property_IsFitToScreenAvailable")]
		[MappedCFProperty("ShowFitToPageButton")]
		public bool IsFitToScreenAvailable
		{
			get
			{
				return isFitToScreenAvailable;
			}
			set
			{
				isFitToScreenAvailable = value;
				propertyChangedHelper.FirePropertyChanged("IsFitToScreenAvailable");
			}
		}

		/// <summary>
		/// The current filename.
		/// </summary>
		[DisplayName("Property_FileName")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.PdfFileBrowseEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[Browsable(true)]
		public string FileName
		{
			get
			{
				return (string) GetValue(FileNameProperty);
			}
			set
			{
				SetValue(FileNameProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger show of the Open dialog.
		/// </summary>
		[Browsable(false)]
		public bool IsOpenActivated
		{
			get
			{
				return (bool) GetValue(IsOpenActivatedProperty);
			}
			set
			{
				SetValue(IsOpenActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger GotoFirstPage.
		/// </summary>
		[Browsable(false)]
		public bool IsFirstPageActivated
		{
			get
			{
				return (bool) GetValue(IsFirstPageActivatedProperty);
			}
			set
			{
				SetValue(IsFirstPageActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger GotoPreviousPage.
		/// </summary>
		[Browsable(false)]
		public bool IsPreviousPageActivated
		{
			get
			{
				return (bool) GetValue(IsPreviousPageActivatedProperty);
			}
			set
			{
				SetValue(IsPreviousPageActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger GotoNextPage.
		/// </summary>
		[Browsable(false)]
		public bool IsNextPageActivated
		{
			get
			{
				return (bool) GetValue(IsNextPageActivatedProperty);
			}
			set
			{
				SetValue(IsNextPageActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger GotoLastPage.
		/// </summary>
		[Browsable(false)]
		public bool IsLastPageActivated
		{
			get
			{
				return (bool) GetValue(IsLastPageActivatedProperty);
			}
			set
			{
				SetValue(IsLastPageActivatedProperty, value);
			}
		}
		
		/// <summary>
		/// Property to trigger GotoPage.
		/// </summary>
		[Browsable(false)]
		public bool IsGotoPageActivated
		{
			get
			{
				return (bool) GetValue(IsGotoPageActivatedProperty);
			}
			set
			{
				SetValue(IsGotoPageActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger ZoomIn.
		/// </summary>
		[Browsable(false)]
		public bool IsZoomInActivated
		{
			get
			{
				return (bool) GetValue(IsZoomInActivatedProperty);
			}
			set
			{
				SetValue(IsZoomInActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger ZoomOut.
		/// </summary>
		[Browsable(false)]
		public bool IsZoomOutActivated
		{
			get
			{
				return (bool) GetValue(IsZoomOutActivatedProperty);
			}
			set
			{
				SetValue(IsZoomOutActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger FitToScreen.
		/// </summary>
		[Browsable(false)]
		public bool IsFitToScreenActivated
		{
			get
			{
				return (bool) GetValue(IsFitToScreenActivatedProperty);
			}
			set
			{
				SetValue(IsFitToScreenActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger TableOfContents.
		/// </summary>
		[Browsable(false)]
		public bool IsTableOfContentsActivated
		{
			get
			{
				return (bool) GetValue(IsTableOfContentsActivatedProperty);
			}
			set
			{
				SetValue(IsTableOfContentsActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger PrintButton.
		/// </summary>
		[Browsable(false)]
		public bool IsPrintActivated
		{
			get
			{
				return (bool) GetValue(IsPrintActivatedProperty);
			}
			set
			{
				SetValue(IsPrintActivatedProperty, value);
			}
		}

		/// <summary>
		/// Property to trigger SearchButton.
		/// </summary>
		[Browsable(false)]
		public bool IsSearchActivated
		{
			get
			{
				return (bool) GetValue(IsSearchActivatedProperty);
			}
			set
			{
				SetValue(IsSearchActivatedProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use project files as source].
		/// Provides a managed accessor for the UseProjectFilesAsSource dependency property.
		/// </summary>
		/// <value>
		/// <c>true</c> if [use project files as source]; otherwise, <c>false</c>.
		/// </value>
		[DisplayName("Property_UseProjectFilesAsSource")]
		[Bindable(false)]
		public bool UseProjectFilesAsSource
		{
			get
			{
				return (bool) this.GetValue(UseProjectFilesAsSourceProperty);
			}
			set
			{
				this.SetValue(UseProjectFilesAsSourceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use external CF card as source].
		/// Provides a managed accessor for the UseExternalCFcardAsSource dependency property.
		/// </summary>
		/// <value>
		/// <c>true</c> if [use external CF card as source]; otherwise, <c>false</c>.
		/// </value>
		[DisplayName("Property_UseExternalCFcardAsSource")]
		[Bindable(false)]
		public bool UseExternalCFcardAsSource
		{
			get
			{
				return (bool) this.GetValue(UseExternalCFcardAsSourceProperty);
			}
			set
			{
				this.SetValue(UseExternalCFcardAsSourceProperty, value);
			}
		}
		
		/// <summary>
		/// FirePropertyChanged
		/// </summary>
		/// <param name="property"></param>
		protected virtual void FirePropertyChanged(string property)
		{
			// The helper is set in the constructor. This check covers calls made before that
			// point, such as from a derived type.
			if (propertyChangedHelper != null)
			{
				propertyChangedHelper.FirePropertyChanged(property);
			}
		}
		#endregion
		#region TOC treeview handling

		/// <summary>
		/// Handles the <see cref="E:TocTreeviewSelectedItemChanged" /> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The instance containing the event data.</param>
		private void tocTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> args)
		{
			if (viewer == null)
				return;

			TreeViewItem item = args.NewValue as TreeViewItem;
			if (item == null || item.Tag == null)
				return;
			// Tags are zero-based page indices from bookmarks or search hits, so no offset is
			// applied here, unlike GotoPage.
			viewer.Page = (int) item.Tag;
		}

		/// <summary>
		/// Subscriptions go straight to the helper, so the notifications it raises reach these
		/// subscribers.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			[System.Diagnostics.DebuggerStepThrough]
			add
			{
				this.propertyChangedHelper.PropertyChanged += value;
			}
			[System.Diagnostics.DebuggerStepThrough]
			remove
			{
				this.propertyChangedHelper.PropertyChanged -= value;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
