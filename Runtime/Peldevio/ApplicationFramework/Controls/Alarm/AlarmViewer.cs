#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Resco.Controls.SmartGrid;

using PeldevioDesignerSerializationVisibility = Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility;
#endregion

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
	/// <summary>
	/// Display GUI representation of CF AlarmServer.
	/// </summary>
	[ScriptAdapter(typeof(AlarmViewerCFAdapter))]
	public partial class AlarmViewer : UserControl, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, IAlarmViewerGUI, ISupportInitialize, ISupportApplyResource, IScreenOwner, IHibernation, IFontObject
	{
		/// <summary>
		/// Name column mapping name constant.
		/// </summary>
		public const string NameColumnMappingName                           = "AlarmItemDisplayName";
		/// <summary>
		/// Group name column mapping name constant.
		/// </summary>
		public const string GroupNameColumnMappingName                      = "AlarmGroupText";
		/// <summary>
		/// Text column mapping name constant.
		/// </summary>
		public const string TextColumnMappingName                           = "DisplayText";
		/// <summary>
		/// State column mapping name constant.
		/// </summary>
		public const string StateColumnMappingName                          = "DisplayState";
		/// <summary>
		/// Active time column mapping name constant.
		/// </summary>
		public const string ActiveTimeColumnMappingName                     = "ActiveTime";
		/// <summary>
		/// Inactive time column mapping name constant.
		/// </summary>
		public const string InActiveTimeColumnMappingName                   = "InActiveTime";
		/// <summary>
		/// Acknowledge time column mapping name constant.
		/// </summary>
		public const string AcknowledgeTimeColumnMappingName                = "AcknowledgeTime";
		/// <summary>
		/// Normal time column mapping name constant.
		/// </summary>
		public const string NormalTimeColumnMappingName                     = "NormalTime";
		/// <summary>
		/// Count column mapping name constant.
		/// </summary>
		public const string CountColumnMappingName                         = "Count";

		/// <summary>
		/// Marks "no active row" for the grid's ActiveRowIndex; RefreshCursor(InvalidCursorPos)
		/// clears the cursor, and GetAlarmEventByActiveRow treats any index not above it as a
		/// request to look the event up by its stored id.
		/// </summary>
		private const int InvalidCursorPos                                  = -1;
		
		/// <summary>
		/// Lower and upper bounds applied by the FontSizePixels setter: a request for 4 pixels is
		/// stored as 6 and one for 200 as 128.
		/// </summary>
		private const byte MinFontSizePix                                   = 6;
		private const byte MaxFontSizePix                                   = 128;

		/// <summary>
		/// Hysteresis for CalculateBindingListRows: the grid's ExpectedRows is only rewritten when
		/// the event count drifts 10 or more rows away from it, so small changes do not resize the
		/// grid every time.
		/// </summary>
		private const int ExpectedRowsThreshold                             = 10;

		/// <summary>
		/// Static, so it is shared by every AlarmViewer instance: while one viewer shows the
		/// manage-alarms popup, a request from any other viewer returns without opening a second
		/// one.
		/// </summary>
		private static bool isShowingAlarmViewerPopup;

		private readonly IAuditTrailService auditTrailService;
		private readonly AlarmViewerViewModel viewModel;
		/// <summary>
		/// Created once per instance in the constructor and used as the key when the terminal-key
		/// handler is added to and removed from the message filter service, so unregistering
		/// removes only this viewer's handler.
		/// </summary>
		private readonly System.Guid my_SessionGuid;

		private bool visibleDynamicsValue;
		private bool isVisibleDynamicsActive;
		private bool enabledDynamicsValue;
		private bool isEnabledDynamicsActive;
		/// <summary>
		/// Holds every column built by SetupColumns, keyed by mapping name; the grid itself holds
		/// only the subset chosen through VisibleColumns, and the same Column objects are reused
		/// whenever that subset changes.
		/// </summary>
		private Dictionary<string, Column> columnsMap;
		/// <summary>
		/// Last array passed to VisibleColumns; UpdateLanguageResources reads header names from it
		/// before falling back to the view model's available columns.
		/// </summary>
		private IColumnInfo[] visibleColumns;
		private bool contextMenusEnabled;
		private int maximumAlarmViewerRows;
		private int fontSizePix;
		/// <summary>
		/// True between BeginInit and EndInit; while it is set, EnableDisableContextMenu removes
		/// the menu instead of building it, and Model_AlarmServerChanged skips cursor restoration.
		/// </summary>
		private bool isDeserializing;
		/// <summary>
		/// isInputMode is the state requested through Input, while forceInputMode records whether
		/// the key handler is actually registered, which happens only on a key panel; the second
		/// flag prevents a double registration and a removal of a handler that was never added.
		/// </summary>
		private bool isInputMode;
		private bool forceInputMode;
		/// <summary>
		/// The selected event is remembered by id, not by row, because rows move as events arrive
		/// or are filtered or cleared; Guid.Empty is used as "nothing selected" and makes the
		/// selection getters return null.
		/// </summary>
		private Guid selectedAlarmEventId;
		/// <summary>
		/// Set by RefreshCursor just before it moves the grid's active row, so that the next
		/// SelectionChanging is let through once instead of being cancelled.
		/// </summary>
		private bool ignoreActiveRowExitedEvent;

		/// <summary>
		/// Mirrors of the button visibility properties; the getters answer from these fields, while
		/// the setters also push each value to buttonControl.
		/// </summary>
		private bool alarmViewerAcknowledgeSelectedButtonIsVisible = true;
		private bool alarmViewerAcknowledgeAllButtonIsVisible = true;
		private bool alarmViewerAcknowledgeVisibleButtonIsVisible = true;
		private bool alarmViewerClearButtonIsVisible = true;
		private bool alarmViewerClearVisibleButtonIsVisible = true;
		private bool alarmViewerSearchButtonIsVisible;
		private bool alarmViewerFilterButtonIsVisible = true;
		private bool alarmViewerInfoButtonIsVisible = true;
		private bool alarmViewerPauseButtonIsVisible = true;
		private bool alarmViewerToggleIsEnabledButtonIsVisible;
		private bool alarmViewerManageButtonIsVisible;
		private string serverAddress;
		private bool summaryRowVisible = true;
		private bool isLoaded;
		private bool showMilliseconds;

		private EventHandler<AlarmEventEventArgs> alarmEventInfoRequested;

		private BrushCF background;
		private BrushCF buttonBackground;
		private BrushCF gridBackground;
		private BrushCF columnHeaderBackground;
		private BrushCF foreground;

		private int selectedBorderThickness;
		/// <summary>
		/// Cache of grid cell styles keyed by the combined back and fore color hash codes from
		/// AlarmViewer_CustomizeCell, so rows with the same colors share one Style object; created
		/// on first use through SelectedStyles.
		/// </summary>
		private Dictionary<ulong, Style> selectedStyles;
		private bool customizeScrollbarColor;
		private string initialFontFamily;
		private int initialFontSize;
		private bool rowHeightAutosize;
		private string fontFamily;
		private bool bold;
		private bool italic;
		private bool automaticUpdate;
		private int selectedRowBrightness;
		private BrushCF selectedBorderColor;

		/// <summary>
		/// Screen name must be saved
		/// </summary>
		private string screenOwnerNameToBeSaved;

		/// <summary>
		/// Container that InitializeComponent gives to the BindingSource; Dispose disposes the grid
		/// and this container only when it is non-null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.BindingSource rowBindcontrol;
		private Resco.Controls.SmartGrid.SmartGrid alarmViewerGrid;
		private ButtonControl buttonControl;
		private System.Windows.Forms.Label labelControl;

		/// <summary>
		/// Creates the alarm viewer using the registered audit trail service.
		/// </summary>
		public AlarmViewer()
			: this( ServiceContainerCF.GetService<IAuditTrailService>() )
		{
		}

		/// <summary>
		/// Creates the alarm viewer.
		/// </summary>
		/// <param name="auditTrailService">The audit trail service</param>
		public AlarmViewer( IAuditTrailService auditTrailService )
		{
			// Must run first, because every child control and the BindingSource used by the lines
			// below are created there.
			InitializeComponent();

			this.auditTrailService = auditTrailService;
			viewModel = new AlarmViewerViewModel( 1000 );
			// The view model gets this control as its GUI before any property is set, since
			// several setters below forward to the view model.
			viewModel.AlarmViewerGui = this;
			// The grid's DataSource is rowBindcontrol, so pointing the BindingSource at the view
			// model's filtered list binds the grid rows to that list.
			rowBindcontrol.DataSource = viewModel.FilteredAlarmEvents;

			GridHelper.SetupScrollbarsForCE8( alarmViewerGrid );
			// Alarm server changes restore the cursor onto the selected event through
			// Model_AlarmServerChanged.
			AttachToAlarmServerEvents();
			AddCommandButtons();
			// Builds the column map and publishes AvailableColumns to the view model, but adds no
			// column to the grid; columns appear only once VisibleColumns is assigned.
			SetupColumns();

			// Button layout is suspended while the dock edge and the other settings change, then
			// resumed once without forcing an immediate layout pass.
			buttonControl.SuspendButtonLayout();
			AutomaticUpdate = false;
			ButtonPosition = AnchorStyles.Right;
			ContextMenusEnabled = true;
			SortColumn = ActiveTimeColumnMappingName;
			SortDirection = ListSortDirection.Descending;
			buttonControl.ResumeButtonLayout(false);
			// Only stores the name; the Font object is built by the FontSizePixels setter on the
			// next line, which reads FontFamily, Bold and Italic as they are at that moment.
			FontFamily = "DefaultFontFamily";
			// RowHeightAutosize is still false when this runs, so the size setter updates the
			// summary height and the Font but leaves the row heights as they are.
			FontSizePixels = 11;
			Bold = false;
			Italic = false;
			RowHeightAutosize = true;
			SelectedBorderThickness = 1;
			SelectedBorderColor = new BrushCF( Color.Black );
			SelectedRowBrightness = 0;
			// Sizes the grid's ExpectedRows from the current list count before any event handler
			// is attached.
			CalculateBindingListRows();

			// Pause state changes update the pause button caption and any view model property
			// change refreshes the summary label; both handlers are detached in Dispose.
			viewModel.RefreshStatusChanged += Model_RefreshStatusChanged;
			( (INotifyPropertyChanged)viewModel ).PropertyChanged += ViewModel_PropertyChanged;

			// Dynamics start active with a true value; ReevaluateVisibility and ReevaluateEnabled
			// later combine these values with the security checks.
			visibleDynamicsValue = true;
			isVisibleDynamicsActive = true;
			enabledDynamicsValue = true;
			isEnabledDynamicsActive = true;
			serverAddress = string.Empty;
			my_SessionGuid = Guid.NewGuid();

			// Sets the toggle button's caption and enabled state for the initial empty selection;
			// it returns at once while that button is hidden.
			UpdateIsEnabledButtonTextAndVisibleState();
		}

		#region visible props

		/// <summary>
		/// The grid that shows the alarms.
		/// </summary>
		[PeldevioBrowsable( false )]
		public Resco.Controls.SmartGrid.SmartGrid AlarmGrid
		{
			get { return alarmViewerGrid; }
		}

		/// <summary>
		/// The control that holds the command buttons.
		/// </summary>
		[PeldevioBrowsable( false )]
		public ButtonControl ButtonControl
		{
			get { return buttonControl; }
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>    
		[PeldevioDefaultValue( true )]
		public bool AcknowledgeSelectedButtonIsVisible
		{
			get { return alarmViewerAcknowledgeSelectedButtonIsVisible; }
			set
			{
				alarmViewerAcknowledgeSelectedButtonIsVisible = value;
				// The button control receives the same value; the getter answers from the field,
				// not from buttonControl.
				buttonControl.AcknowledgeSelectedButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDisplayName( "Property_AcknowledgeAllButtonIsVisible" )] 
		[PeldevioDefaultValue( true )]
		public bool AcknowledgeAllButtonIsVisible
		{
			get { return alarmViewerAcknowledgeAllButtonIsVisible; }
			set
			{
				alarmViewerAcknowledgeAllButtonIsVisible = value;
				buttonControl.AcknowledgeAllButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>  
		[PeldevioDefaultValue( false )]
		public bool AcknowledgeVisibleButtonIsVisible
		{
			get { return alarmViewerAcknowledgeVisibleButtonIsVisible; }
			set
			{
				alarmViewerAcknowledgeVisibleButtonIsVisible = value;
				buttonControl.AcknowledgeVisibleButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( true )]
		public bool ClearButtonIsVisible
		{
			get { return alarmViewerClearButtonIsVisible; }
			set
			{
				alarmViewerClearButtonIsVisible = value;
				buttonControl.ClearButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( false )]
		public bool ClearVisibleButtonIsVisible
		{
			get { return alarmViewerClearVisibleButtonIsVisible; }
			set
			{
				alarmViewerClearVisibleButtonIsVisible = value;
				buttonControl.ClearVisibleButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( false )]
		public bool SearchButtonIsVisible
		{
			get { return alarmViewerSearchButtonIsVisible; }
			set
			{
				alarmViewerSearchButtonIsVisible = value;
				buttonControl.SearchButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDisplayName( "Property_FilterButtonIsVisible" )] 
		[PeldevioDefaultValue( true )]
		public bool FilterButtonIsVisible
		{
			get { return alarmViewerFilterButtonIsVisible; }
			set
			{
				alarmViewerFilterButtonIsVisible = value;
				buttonControl.FilterButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( true )]
		public bool InfoButtonIsVisible
		{
			get { return alarmViewerInfoButtonIsVisible; }
			set
			{
				alarmViewerInfoButtonIsVisible = value;
				buttonControl.InfoButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary> 
		[PeldevioDefaultValue( true )]
		public bool PauseButtonIsVisible
		{
			get { return alarmViewerPauseButtonIsVisible; }
			set
			{
				alarmViewerPauseButtonIsVisible = value;
				buttonControl.PauseButtonIsVisible = value;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>  
		[PeldevioDefaultValue( false )]
		public bool ToggleIsEnabledButtonIsVisible
		{
			// Reads false whenever ServerAddress is non-empty, whatever value was stored.
			get { return alarmViewerToggleIsEnabledButtonIsVisible && string.IsNullOrEmpty( ServerAddress ); }
			set
			{
				// With a server address set, storing true is turned into false, so the toggle
				// button stays hidden for a remote server; with no address the requested value is
				// stored as given.
				alarmViewerToggleIsEnabledButtonIsVisible = string.IsNullOrEmpty( ServerAddress ) && value;
				buttonControl.ToggleIsEnabledButtonIsVisible = alarmViewerToggleIsEnabledButtonIsVisible;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( false )]
		public bool ManageButtonIsVisible
		{
			// Same rule as the toggle button: reads false while a server address is set.
			get { return alarmViewerManageButtonIsVisible && string.IsNullOrEmpty( ServerAddress ); }
			set
			{
				// A true request is stored only when no server address is set, and buttonControl
				// receives the stored result rather than the request.
				alarmViewerManageButtonIsVisible = string.IsNullOrEmpty( ServerAddress ) && value;
				buttonControl.ManageButtonIsVisible = alarmViewerManageButtonIsVisible;
			}
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( true )]
		public bool ColumnHeadersVisible
		{
			get { return alarmViewerGrid.ColumnHeadersVisible; }
			set { alarmViewerGrid.ColumnHeadersVisible = value; }
		}

		/// <summary>Control becomes visible when this varibale is true.</summary>   
		[PeldevioDefaultValue( true )]
		public bool SummaryRowVisible
		{
			get { return summaryRowVisible; }
			set
			{
				// Assigning the current value does nothing, so the label height is not recomputed
				// needlessly.
				if( value == summaryRowVisible )
				{
					return;
				}
				summaryRowVisible = value;
				// Hiding the summary hides the label and shrinks it to a 4 pixel strip; showing it
				// again sizes it from the current font size.
				labelControl.Visible = value;
				SetSummaryPanelHeight( FontSizePixels, value );
			}
		}

		/// <summary>
		/// Show milliseconds in the time columns true/false. Only available in the SCADA and RUNTIME (Peldevio Application Editor) version and corresponding CE / CEDev components.
		/// </summary>    
		[PeldevioDefaultValue( false )]
		public bool ShowMilliseconds
		{
			// Reads true only when the view model grants access to the milliseconds feature and
			// the stored flag is set; the flag is stored either way.
			get { return viewModel.HasAccessToShowMillisecondsFeature && showMilliseconds; }
			set { showMilliseconds = value; }
		}

		/// <summary>
		/// Determine whether the popup context menu is visible or not.
		/// </summary>
		[PeldevioDefaultValue( true )]
		public bool ContextMenusEnabled
		{
			get { return contextMenusEnabled; }
			set
			{
				contextMenusEnabled = value;
				// The menu is rebuilt or removed at once; during design mode or deserialization it
				// is removed, and EndInit reassigns this property so the menu is built afterwards.
				EnableDisableContextMenu();
			}
		}

		/// <summary>
		/// Determine the maximum number of rows can display in the AlarmViewer.
		/// </summary>
		[PeldevioDefaultValue( 100 )]
		public int MaximumAlarmViewerRows
		{
			get { return maximumAlarmViewerRows; }
			set
			{
				maximumAlarmViewerRows = value;
				// The view model gets the limit too; CalculateBindingListRows compares against the
				// view model's value, not this field.
				viewModel.MaximumAlarmViewerRows = maximumAlarmViewerRows;
			}
		}

		/// <summary>
		/// True means that the alarm font size and the row height will be kept in accordance. 
		/// When the font size changes, the row height will be automatically adapted. False indicates no link between the alarm font size and row height.
		/// </summary>
		[PeldevioDefaultValue( true )]
		public bool RowHeightAutosize
		{
			get { return rowHeightAutosize; }
			// Consulted by the FontSizePixels setter; switching it on later does not recompute row
			// heights by itself.
			set { rowHeightAutosize = value; }
		}

		/// <summary>Row height of the grid in pixels.</summary>  
		public int RowHeight
		{
			get { return alarmViewerGrid.RowHeight; }
			set { alarmViewerGrid.RowHeight = value; }
		}

		/// <summary>
		/// Font size in pixels
		/// </summary>
		[PeldevioDefaultValue( 11 )]
		public int FontSizePixels
		{
			get { return fontSizePix; }
			set
			{
				// The raw request is compared with the stored, clamped size, so repeating an
				// out-of-range request such as 4 runs the setter again and stores 6 again.
				if( value == fontSizePix )
					return;

				// Clamping examples: 5 becomes 6, 129 becomes 128, and 11 stays 11.
				if( value < MinFontSizePix )
					fontSizePix = MinFontSizePix;
				else if( value > MaxFontSizePix )
					fontSizePix = MaxFontSizePix;
				else
				{
					fontSizePix = value;
				}

				if( RowHeightAutosize )
				{
					// Row heights follow the font only while RowHeightAutosize is on.
					GridHelper.CalculateAndSetRowHeights(alarmViewerGrid, fontSizePix);

				}

				// The summary label height follows the new font size when the summary is shown.
				SetSummaryPanelHeight( fontSizePix, SummaryRowVisible );

				// The Font is rebuilt from the current family, bold and italic values; the Font
				// override then spreads it to the grid, its headers, the label and the buttons.
				this.Font = TextMeasurementHelper.GetFont( FontFamily, fontSizePix, Bold, Italic, false );
			}
		}

		/// <summary>
		/// Font family name.
		/// </summary>
		public string FontFamily
		{
			get { return fontFamily; }
			set
			{
				// Stores the name only; the Font changes when FontSizePixels changes to a
				// different value, at EndInit, or through IFontObject.FontFamily.
				fontFamily = value;
			}
		}

		/// <summary>
		/// Bold font true/false.
		/// </summary>
		[PeldevioDefaultValue( false )]
		public bool Bold
		{
			get { return bold; }
			set
			{
				// Stores the flag only; it reaches the Font the next time the Font is rebuilt from
				// the stored values.
				bold = value;
			}
		}

		/// <summary>
		/// Italic font true/false.
		/// </summary>
		[PeldevioDefaultValue( false )]
		public bool Italic
		{
			get { return italic; }
			set
			{
				italic = value;
			}
		}

		/// <summary>
		/// Getter and setter for visible columns info.
		/// </summary>
		[PeldevioDesignerSerializationVisibility( PeldevioDesignerSerializationVisibility.Content )]
		public IColumnInfo[] VisibleColumns
		{
			get { return visibleColumns; }
			set
			{
				visibleColumns = value;
				// The grid's columns are replaced immediately from the given array; see
				// SetupAlarmEventColumns for how unknown mapping names are skipped.
				SetupAlarmEventColumns( value );
			}
		}

		/// <summary>
		/// Getter and setter for alarm filter
		/// </summary>
		public IAlarmEventFilter AlarmEventFilter
		{
			get { return viewModel.AlarmEventFilter; }
			set { viewModel.AlarmEventFilter = value; }
		}

		/// <summary>
		/// Getter and setter for sort column
		/// </summary>
		[PeldevioDefaultValue( "ActiveTime" )]
		public string SortColumn
		{
			// The default "ActiveTime" equals ActiveTimeColumnMappingName, the constructor's
			// initial sort column; the sorting itself is done by the view model.
			get { return viewModel.SortColumn; }
			set { viewModel.SortColumn = value; }
		}

		/// <summary>
		/// Getter and setter for sort direction
		/// </summary>
		[PeldevioDefaultValue( ListSortDirection.Descending )]
		public ListSortDirection SortDirection
		{
			get { return viewModel.SortDirection; }
			set { viewModel.SortDirection = value; }
		}

		/// <summary>
		/// Getter and setter for automatic update.
		/// </summary>
		[PeldevioDefaultValue( false )]
		public bool AutomaticUpdate
		{
			get { return automaticUpdate; }
			set { automaticUpdate = value; }
		}

		/// <summary>
		/// Button width in pixels
		/// </summary>
		[PeldevioDefaultValue( "90" )]
		public int ButtonWidth
		{
			get { return buttonControl.ButtonWidth; }
			set { buttonControl.ButtonWidth = value; }
		}

		/// <summary>
		/// Button height in pixels
		/// </summary>
		[PeldevioDefaultValue( "40" )]
		public int ButtonHeight
		{
			get { return buttonControl.ButtonHeight; }
			set { buttonControl.ButtonHeight = value; }
		}

		/// <summary>
		/// Button position represents the edge where the buttons belong to in the Alarm Viewer.
		/// </summary>
		[PeldevioDefaultValue( AnchorStyles.Right )]
		public AnchorStyles ButtonPosition
		{
			get
			{
				// Reads the docking edge of the button control and converts it by name; this works
				// for Top, Right, Bottom and Left because those names exist in both enumerations.
				return (AnchorStyles)Enum.Parse( typeof( AnchorStyles ), buttonControl.Dock.ToString(), true );
				
			}
			set
			{
				// Assigning the current position does nothing.
				if( ButtonPosition == value )
				{
					return;
				}
				// Only a single edge maps directly; combined flags such as Top | Left, or None,
				// fall to the default and dock the buttons on the right.
				switch( value )
				{
					case AnchorStyles.Top:
						buttonControl.Dock = DockStyle.Top;
						break;
					case AnchorStyles.Right:
						buttonControl.Dock = DockStyle.Right;
						break;
					case AnchorStyles.Bottom:
						buttonControl.Dock = DockStyle.Bottom;
						break;
					case AnchorStyles.Left:
						buttonControl.Dock = DockStyle.Left;
						break;
					default:
						// If it's not a valid value, default to right
						buttonControl.Dock = DockStyle.Right;
						break;
				}
			}
		}

		/// <summary>
		/// Space between the buttons in pixels
		/// </summary>
		[PeldevioDefaultValue( 5 )]
		public int ButtonMargin
		{
			get { return buttonControl.ButtonMargin; }
			set { buttonControl.ButtonMargin = value; }
		}

		/// <summary>
		/// determines whether Vista selection and headers are applied to the grid
		/// </summary>
		[PeldevioDefaultValue( true )]
		public bool VistaStyle
		{
			get { return alarmViewerGrid.HeaderVistaStyle; }
			set
			{
				// Header and selection styling are switched together; the getter reports only the
				// header flag. With this on, AlarmViewer_CustomizeCell leaves cell borders
				// untouched.
				alarmViewerGrid.HeaderVistaStyle = value;
				alarmViewerGrid.SelectionVistaStyle = value;
			}
		}

        /// <summary>
        /// Determines selected row brightness
        /// </summary>
        [PeldevioDefaultValue( 0 )]
        public int SelectedRowBrightness
        {
            get { return selectedRowBrightness; }
            // Added to each RGB channel of a selected row's background in
            // AlarmViewer_CustomizeCell; 0 leaves selected rows in their alarm colors, and
            // negative values darken them.
            set { selectedRowBrightness = value; }
        }

        /// <summary>
        /// Determines selected row border color
        /// </summary>
        [PeldevioDefaultValue( typeof( BrushCF ), "Color [A=255, R=0, G=0, B=0];Color [Empty];None" )]
        public BrushCF SelectedBorderColor
        {
            get { return selectedBorderColor; }
            // Used for the border of selected cells only while VistaStyle is off; the brush's
            // StartColor is taken.
            set { selectedBorderColor = value; }
        }

        /// <summary>
        /// Determines selected row border thickness
        /// </summary>
        [PeldevioDefaultValue( 1 )]
        public int SelectedBorderThickness
        {
            get { return selectedBorderThickness; }
            set
            {
                // Values below 1 are stored as 1, so 0 or -3 both give a one pixel border.
                if( selectedBorderThickness == value )
                {
                    return;
                }
                if( value < 1 )
                {
                    selectedBorderThickness = 1;
                    return;
                }
                selectedBorderThickness = value;
            }
        }

		/// <summary>
        /// Screen name
        /// </summary>
        [PeldevioBrowsable( false )]
        public string ScreenOwnerName
        {
            // Read in EndInit to build the view model's ClientId, so it has to be set before
            // EndInit runs.
            get { return screenOwnerNameToBeSaved; }
            set { screenOwnerNameToBeSaved = value; }
        }


		/// <summary>
		/// Determines show/not show the customized scroll bar color 
		/// </summary>
		[PeldevioDefaultValue( false )]
		public bool CustomizeScrollbarColor
		{
			get { return customizeScrollbarColor; }
			set
			{
				// Assigning the current value does nothing.
				if( customizeScrollbarColor == value )
					return;

				// Once switched on it stays on: this check returns whenever the field is already
				// true, so only a change from false to true gets through and installs the custom
				// scrollbars.
				if( customizeScrollbarColor )
					return;

				customizeScrollbarColor = value;

				// Installs colorable scrollbars and colors them from GridBackground and
				// Foreground.
				SetupScrollbars();
			}
		}

		/// <summary>
		/// Determines the server address.
		/// </summary>
		[PeldevioDefaultValue( "" )]
		public string ServerAddress
		{
			get { return serverAddress; }
			// Also consulted by the toggle and manage button properties and by the remote checks
			// in InternalChangeIsEnabledOnSelected and Manage_AlarmItems.
			set { serverAddress = value; }
		}

        /// <summary>
        /// Overriden font. The font is applied to the grid, the summary label and the buttons.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // One font serves the grid cells, grid headers, summary label and button control;
                // AlarmViewer_CustomizeCell also puts it on each cell style.
                base.Font = value;

                alarmViewerGrid.HeaderFont = value;
                alarmViewerGrid.Font = value;
				labelControl.Font = value;
				buttonControl.Font = value;
            }
        }

		/// <summary>
		/// Setter and getter for foreground color.
		/// </summary>
		[PeldevioDefaultValue( typeof( BrushCF ), ";;None" )]
		public virtual BrushCF Foreground
        {
            get { return foreground; }
            set
            {
                // Assigning the same brush returns early; null is replaced by BrushCF.Empty so the
                // StartColor reads below never meet a null brush.
                if( foreground == value )
                    return;

                value = value ?? BrushCF.Empty;
                foreground = value;

                // Only the brush's StartColor is used, for every command button, the header text,
                // the label and the button panel.
                buttonControl.m_ClearButton.ForeColor = value.StartColor;
                buttonControl.m_AcknowledgeAllButton.ForeColor = value.StartColor;
                buttonControl.m_AcknowledgeVisibleButton.ForeColor = value.StartColor;
                buttonControl.m_AcknowledgeSelectedButton.ForeColor = value.StartColor;
                buttonControl.m_PauseButton.ForeColor = value.StartColor;
                buttonControl.m_ClearVisibleButton.ForeColor = value.StartColor;
                buttonControl.m_ManageButton.ForeColor = value.StartColor;
                buttonControl.m_SearchButton.ForeColor = value.StartColor;
                buttonControl.m_InfoButton.ForeColor = value.StartColor;
                buttonControl.m_FilterButton.ForeColor = value.StartColor;
                buttonControl.m_ToggleIsEnabledButton.ForeColor = value.StartColor;

                alarmViewerGrid.HeaderForeColor = value.StartColor;
				labelControl.ForeColor = value.StartColor;
				buttonControl.ForeColor = value.StartColor;

				// The scrollbar foreground is colored according to CustomizeScrollbarColor, using
				// the brush just stored.
				GridHelper.SetupCustomScrollbarForegroundColor( alarmViewerGrid, CustomizeScrollbarColor, Foreground );
            
				this.Invalidate();
            }
        }



        /// <summary>
        /// Setter and getter for background color.
        /// </summary>
        [PeldevioDefaultValue( typeof( BrushCF ), ";;None" )]
        public virtual BrushCF Background
        {
            get { return background; }
            set
            {
                // Same brush handling as Foreground: same value returns early and null becomes
                // BrushCF.Empty.
                if( background == value )
                    return;

                value = value ?? BrushCF.Empty;
                background = value;

                // Invalidate requests a repaint of the control itself; the label and button panel
                // take the StartColor directly.
                this.Invalidate();

				labelControl.BackColor = value.StartColor;
				this.buttonControl.BackColor = value.StartColor;
            }
        }

        /// <summary>
        /// Setter and getter for button back color.
        /// </summary>
        [PeldevioDefaultValue( typeof( BrushCF ), ";;None" )]
        public virtual BrushCF ButtonBackground
        {
            get { return buttonBackground; }
            set
            {
                if( buttonBackground == value )
                    return;

                value = value ?? BrushCF.Empty;
                buttonBackground = value;

                // Every command button takes the StartColor as its back color; the panel behind
                // the buttons follows Background instead.
                buttonControl.m_ClearButton.BackColor = value.StartColor;
                buttonControl.m_AcknowledgeAllButton.BackColor = value.StartColor;
                buttonControl.m_AcknowledgeVisibleButton.BackColor = value.StartColor;
                buttonControl.m_AcknowledgeSelectedButton.BackColor = value.StartColor;
                buttonControl.m_PauseButton.BackColor = value.StartColor;
                buttonControl.m_ClearVisibleButton.BackColor = value.StartColor;
                buttonControl.m_ManageButton.BackColor = value.StartColor;
                buttonControl.m_SearchButton.BackColor = value.StartColor;
                buttonControl.m_InfoButton.BackColor = value.StartColor;
                buttonControl.m_FilterButton.BackColor = value.StartColor;
                buttonControl.m_ToggleIsEnabledButton.BackColor = value.StartColor;

				this.Invalidate();
            }
        }

        /// <summary>
        /// Setter and getter for grid background color.
        /// </summary>
		[PeldevioDefaultValue( typeof( BrushCF ), ";;None" )]
        public virtual BrushCF GridBackground
        {
            get { return gridBackground; }
            set
            {
                if( gridBackground == value )
                    return;

                value = value ?? BrushCF.Empty;
                gridBackground = value;

                // The grid background takes the StartColor, and the scrollbar background follows
                // when CustomizeScrollbarColor is on.
                alarmViewerGrid.BackgroundColor = value.StartColor;

                GridHelper.SetupCustomScrollbarBackgroundColor( alarmViewerGrid, CustomizeScrollbarColor, GridBackground );
				this.Invalidate();
            }
        }

        /// <summary>
        /// Setter and getter for column header back color.
        /// </summary>
        [PeldevioDefaultValue( typeof( BrushCF ), ";;None" )]
        public virtual BrushCF ColumnHeaderBackground
        {
            get { return columnHeaderBackground; }
            set
            {
                if( columnHeaderBackground == value )
                    return;

                value = value ?? BrushCF.Empty;
                columnHeaderBackground = value;

                // Only the column header back color changes; cell colors come from each alarm in
                // AlarmViewer_CustomizeCell.
                alarmViewerGrid.HeaderBackColor = value.StartColor;
                
				this.Invalidate();
            }
        }

		/// <summary>
		/// Value set by visibility dynamics.
		/// </summary>
		[PeldevioDefaultValue( true )]
		public bool VisibleDynamicsValue
		{
			get { return visibleDynamicsValue; }
			set
			{
				// Visibility is re-evaluated only on a real change of the dynamics value.
				if( visibleDynamicsValue == value )
					return;

				visibleDynamicsValue = value;
				ReevaluateVisibility();
			}
		}

		/// <summary>
		/// Value set by enabled dynamics.
		/// </summary>
		public bool EnabledDynamicsValue
		{
			get { return enabledDynamicsValue; }
			set
			{
				// The enabled state is re-evaluated only on a real change of the dynamics value.
				if( enabledDynamicsValue == value )
					return;

				enabledDynamicsValue = value;
				ReevaluateEnabled();
			}
		}

		/// <summary>
		/// Gets or sets whether the control is in input mode.
		/// </summary>
		public bool Input
		{
			get { return isInputMode; }
			set
			{
				// Registration or removal happens only on a real change of the requested mode;
				// both routines do nothing unless the system is a key panel.
				bool isSame = ( isInputMode == value );
				isInputMode = value;
				if( isSame == false )
				{
					if( isInputMode == true )
						RegisterInputMode();
					else
						UnRegisterInputMode();
				}
			}
		}
        #endregion

        private Dictionary<ulong, Style> SelectedStyles
        {
            // Created on first use by the cell customization.
            get { return selectedStyles ?? (selectedStyles = new Dictionary<ulong, Style>()); }
        }

        /// <summary>
        /// Tracks whether the window handle exists: set in OnHandleCreated and cleared in
        /// OnHandleDestroyed; the view model reads it through IAlarmViewerGUI.IsLoaded.
        /// </summary>
        private bool IsControlHandleCreated
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }

        private ISystemSettings SystemSettings
        {
            // Read from the global instance on each access; used for the key panel checks and for
            // the operator and node names in audit entries.
            get { return ( (ISettings)GlobalsBase.Instance ).SystemSettings; }
        }

        /// <summary>
        /// Number of visible rows
        /// </summary>
        private int NumberOfVisibleRows
        {
            get
            {
                // One row height is taken off the grid height before dividing, and the horizontal
                // scrollbar's height too while it shows. Example: height 200 and row height 20
                // give 180 / 20 = 9 rows; with the 22 pixel scrollbar, 158 / 20 = 7.9, floored to
                // 7.
                int gridInnerHeight = alarmViewerGrid.Height - alarmViewerGrid.RowHeight;

                if( alarmViewerGrid.ScrollHVisible )
                {
                    gridInnerHeight -= alarmViewerGrid.ScrollHeight;
                }

                return Convert.ToInt32( Math.Floor( Convert.ToDouble( gridInnerHeight ) / Convert.ToDouble( alarmViewerGrid.RowHeight ) ) );
            }
        }

		private IAlarmEventLight AlarmEventIfColumnsSelectionIsFalseElseGetAvailableAlarmEventUnderCursor
		{
			get
			{
				// Without a selected id there is no event, whatever the grid's cursor shows;
				// otherwise the event comes from the active row, or is looked up by id when there
				// is no active row. Unlike GetSelectedAlarmEvent, this does not restore the cursor
				// first.
				if( selectedAlarmEventId == System.Guid.Empty )
				{
					return null;
				}
				return GetAlarmEventByActiveRow();
			}
		}

        /// <summary>
        /// This event occurs when information about an alarm event is requested.
        /// </summary>
        public virtual event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested
		{
			// Subscribers are notified by OnAlarmEventInfoRequest after the view model shows the
			// info; the interface event forwards here.
			add { alarmEventInfoRequested += value; }
			remove { alarmEventInfoRequested -= value; }
		}

        /// <summary>
        /// Lighten up selected row color
        /// </summary>
        /// <returns>color</returns>
        public static Color LightenColor(Color color, int add)
        {
            // Each channel is raised by add and clamped to 0..255, and alpha becomes opaque.
            // Example: (100, 250, 30) with 20 gives (120, 255, 50); with -50 it gives (50, 200,
            // 0).
            var red = BoundedSum(color.R, add);
            var green = BoundedSum(color.G, add);
            var blue = BoundedSum(color.B, add);

            return Color.FromArgb(red, green, blue);
        }

		/// <summary>
		/// Acknowledge all alarm events in alarm viewer.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		public virtual void AcknowledgeAll()
		{
			// Invalidate repaints the grid so acknowledged rows show their new colors at once.
			viewModel.AcknowledgeAll();
			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Acknowledge visible alarm on screen.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		public virtual void AcknowledgeVisible()
		{
			// The visible window starts at the topmost displayed row and spans NumberOfVisibleRows
			// rows, and only alarms not in Normal state are acknowledged. For example, with row 12
			// at the top and 9 rows fitting, rows 12 to 20 are considered.
			viewModel.Acknowledge( viewModel.GetAlarms( AlarmGrid.TopmostRowIndex, NumberOfVisibleRows ).Where( alarm=>alarm.State != AlarmState.Normal ).ToList() );
			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Acknowledge selected alarm event.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		public virtual void AcknowledgeSelected()
		{
			// GetSelectedAlarmEvent first moves the cursor back to the selected event; without a
			// selection nothing is acknowledged.
			var alarmEventLight = GetSelectedAlarmEvent();
			if( alarmEventLight == null )
			{
				return;
			}
			viewModel.Acknowledge( new List<IAlarmEventLight>( 1 ) { alarmEventLight } );

			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Clear all alarm events those are in normal state.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		public virtual void ClearNormalAlarms()
		{
			viewModel.ClearNormalAlarms();
			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Clear visible alarm events those are in normal state.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		public virtual void ClearVisibleNormalAlarms()
		{
			// Counterpart of AcknowledgeVisible: from the same window of rows, only alarms in
			// Normal state are passed on to be cleared.
			viewModel.ClearVisibleNormalAlarms( viewModel.GetAlarms( AlarmGrid.TopmostRowIndex, NumberOfVisibleRows ).Where( alarm=>alarm.State == AlarmState.Normal ).ToList() );
			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Notify controls that they have been deactivated
		/// </summary>
		public void OnDeactivated()
		{
			viewModel.OnDeactivated();
		}

		/// <summary>
		/// Notify controls that they have been activated
		/// </summary>
		public void OnActivated()
		{
			// The grid is repainted on activation so it shows whatever changed while the control
			// was inactive.
			viewModel.OnActivated();
			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Toggles whether the control/engine should refresh or not.
		/// </summary>
		protected virtual void Pause()
		{
			// Each call flips the view model's pause state; the pause button caption is switched
			// by Model_RefreshStatusChanged when the view model reports the change.
			viewModel.TogglePauseRefresh();
		}

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		protected virtual void BeginInit()
		{
			// Sets the deserializing flag and starts the button control's initialization; EndInit
			// has to follow to finish both.
			isDeserializing = true;
			( (ISupportInitialize)buttonControl ).BeginInit();
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>   
		protected virtual void EndInit()
		{
			// Order matters: the button control finishes its initialization, the Font is built
			// from the deserialized family, size and style, and only after the flag is cleared
			// does reassigning ContextMenusEnabled build the menu that deserialization held back.
			OnBindingContextChanged( EventArgs.Empty );
			( (ISupportInitialize)buttonControl ).EndInit();
			Font = TextMeasurementHelper.GetFont( FontFamily, FontSizePixels, Bold, Italic, false );
            isDeserializing = false;
			ContextMenusEnabled = ContextMenusEnabled;
			// The grid's DataSource is saved and put back in the finally block, so the grid ends
			// up bound as before whatever happens while ClientId is assigned.
			object dataSource = alarmViewerGrid.DataSource;
			try
			{
				// The client id joins the screen owner name and the control name after
				// RemoveFieldPrefix with an underscore; an owner "Main" gives "Main_" followed by
				// that name.
				viewModel.ClientId = string.Format( "{0}_{1}", ScreenOwnerName, Name.RemoveFieldPrefix() );
			}
			finally
			{
				alarmViewerGrid.DataSource = dataSource;
			}
		}

        /// <summary>
        /// Refresh function.
        /// </summary>
        protected virtual void RefreshGrid()
        {
            // Layout is updated, one more row is loaded from the grid's source, and the cursor is
            // moved back to the selected event if the rows shifted.
            alarmViewerGrid.UpdateLayout();
			alarmViewerGrid.LoadAdditionalRows( 1 );
			RestoreActiveRow();
        }

		/// <summary>
		/// Refreshes the grid on the UI thread.
		/// </summary>
		protected virtual void RefreshGridIfRequiredByTarget()
		{
			// Calls from another thread are posted to the UI thread without waiting, and the
			// posted call passes through this check again before refreshing.
			if( PeldevioApplication.InvokeRequired )
			{
				PeldevioApplication.InvokeAsynchronous( new Action( RefreshGridIfRequiredByTarget ) );
				return;
			}
			RefreshGrid();
		}

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );
			// The base handler runs first, then the handle is recorded as created.
			IsControlHandleCreated = true;
		}

        protected override void OnHandleDestroyed( EventArgs e )
        {
            // Input mode is unregistered here so no terminal key handler stays registered for a
            // destroyed window.
            IsControlHandleCreated = false;
            UnRegisterInputMode();
            base.OnHandleDestroyed( e );
        }

		/// <summary>
		/// Reevaluates the visibility from the dynamics value and the security.
		/// </summary>
		protected virtual void ReevaluateVisibility()
		{
			// Once DisableVisibleDynamics has run, visibility is left as it is.
			if( isVisibleDynamicsActive == false )
				return;

			// Visible only when the dynamics value is true and the security helper also returns
			// true for the owner form.
			base.Visible = VisibleDynamicsValue && VisibilityBasedDynamicsHelper.HasHiddenSecurity( this, ((IOwnedControl)this).OwnerForm );
		}

		/// <summary>
		/// Turns off the visibility dynamics at runtime.
		/// </summary>
		protected virtual void DisableVisibleDynamics()
		{
			// In design mode the dynamics stay active.
			if( PeldevioDesignerProperties.IsInDesignMode == false )
				isVisibleDynamicsActive = false;
		}

		/// <summary>
		/// Reevaluates the enabled state from the dynamics value and the security.
		/// </summary>
		protected virtual void ReevaluateEnabled()
		{
			// Once DisableEnabledDynamics has run, the enabled state is left as it is.
			if( isEnabledDynamicsActive == false )
				return;

			// Enabled only when the dynamics value is true and the security helper also returns
			// true for the owner form.
			base.Enabled = EnabledDynamicsValue && VisibilityBasedDynamicsHelper.HasDisabledSecurity( this, ((IOwnedControl)this).OwnerForm );
		}

		/// <summary>
		/// Turns off the enabled dynamics at runtime.
		/// </summary>
		protected virtual void DisableEnabledDynamics()
		{
			if( PeldevioDesignerProperties.IsInDesignMode == false )
				isEnabledDynamicsActive = false;
		}

		protected override void Dispose( bool disposing )
		{
			// Handlers are detached before the view model is disposed, so no late event reaches
			// this control through them.
			if( disposing && viewModel != null )
			{
				viewModel.RefreshStatusChanged -= Model_RefreshStatusChanged;
				( (INotifyPropertyChanged)viewModel ).PropertyChanged -= ViewModel_PropertyChanged;
				viewModel.Dispose();
			}

			if( disposing && components != null )
			{
				// The grid handlers attached in InitializeComponent are removed before the grid is
				// disposed; grid and container are only disposed when the container exists.
				if( alarmViewerGrid != null )
				{
					CleanupAlarmViewerControlEvent();
					alarmViewerGrid.Dispose();
				}
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Each call appends one item, so the menu order follows the call order in
		/// SetupContextMenu.
		/// </summary>
		private static void AddMenuItem( Menu contextMenu, string caption, EventHandler eventHandler )
		{
			MenuItem menuItem = new MenuItem();
			contextMenu.MenuItems.Add( menuItem );
			menuItem.Click += eventHandler;
			menuItem.Text = caption;
		}


		/// <summary>
		/// Adds and clamps to a color channel's range: 250 + 20 gives 255, 30 - 50 gives 0, and 100
		/// + 20 gives 120.
		/// </summary>
		private static int BoundedSum( int currentColorValue, int add )
		{
			int Sum = currentColorValue + add;

			const int min = 0;
			const int max = 255;

			if( Sum < min )
			{
				return min;
			}
			if( currentColorValue + add > max )
			{
				return max;
			}
			return ( currentColorValue + add );
		}

		/// <summary>
		/// Each button of the button control is wired to its handler; the constructor calls this
		/// once.
		/// </summary>
		private void AddCommandButtons()
		{
			buttonControl.m_AcknowledgeVisibleButton.Click += AlarmViewerButtonAcknowledgeVisible_Click;
			buttonControl.m_AcknowledgeAllButton.Click += AlarmButtonAcknowledgeAll_Click;
			buttonControl.m_AcknowledgeSelectedButton.Click += AlarmButtonAcknowledgeSelected_Click;
			buttonControl.m_ClearButton.Click += AlarmButtonClear_Click;
			buttonControl.m_ClearVisibleButton.Click += AlarmViewerButtonClearVisible_Click;
			buttonControl.m_PauseButton.Click += AlarmButtonPause_Click;
			buttonControl.m_ToggleIsEnabledButton.Click += AlarmViewerButtonToggleIsEnabled_Click;
			buttonControl.m_ManageButton.Click += AlarmViewerButtonManage_Click;
			buttonControl.m_FilterButton.Click += AlarmButtonFilter_Click;
			buttonControl.m_SearchButton.Click += AlarmViewerButtonSearch_Click;
			buttonControl.m_InfoButton.Click += AlarmViewerButtonInfo_Click;
		}

		/// <summary>
		/// Mirrors the grid subscriptions made in InitializeComponent, except MouseDown.
		/// </summary>
		private void CleanupAlarmViewerControlEvent()
		{
			alarmViewerGrid.CustomizeCell -= AlarmViewer_CustomizeCell;
			alarmViewerGrid.HeaderClick -= AlarmViewerGrid_HeaderClick;
			alarmViewerGrid.CellClick -= AlarmViewerGrid_CellClick;
			alarmViewerGrid.SelectionChanging -= AlarmViewerGrid_SelectionChanging;
		}

		private void AttachToAlarmServerEvents()
		{
			viewModel.AlarmServerChanged += Model_AlarmServerChanged;
		}

		/// <summary>
		/// Subscribes to Popup of whichever menu is assigned; SetupContextMenu assigns a new menu
		/// on each call, so every new menu gets the handler.
		/// </summary>
		private void AttachContextMenuToAlarmViewer()
		{
			if( alarmViewerGrid.ContextMenu != null )
			{
				alarmViewerGrid.ContextMenu.Popup += ContextMenu_Popup;
			}
		}

		private void EnableDisableContextMenu()
		{
			// A menu exists only at runtime, when enabled and outside deserialization; in every
			// other case the grid has no menu.
			if( PeldevioDesignerProperties.IsInDesignMode == false && ContextMenusEnabled && isDeserializing == false )
			{
				SetupContextMenu();
			}
			else
			{
				alarmViewerGrid.ContextMenu = null;
			}
		}

		/// <summary>
		/// Built fresh on each call: seven fixed items, then the enable/disable item when a
		/// selected event has an alarm item and the toggle button is allowed, then the manage item
		/// when allowed. ContextMenu_Popup calls this again on each popup, so those last two items
		/// follow the current selection and server address.
		/// </summary>
		private void SetupContextMenu()
		{
			string infoText = string.Empty;
			ContextMenu menu = new ContextMenu();
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerAcknowledge ), ContextMenu_AcknowledgeSelectedClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerAcknowledgeAll ), ContextMenu_AcknowledgeAllClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerAcknowledgeVisible ), ContextMenu_AcknowledgeVisibleClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerClear ), ContextMenu_ClearClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerClearVisible ), ContextMenu_ClearVisibleClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerFilter ), ContextMenu_FilterClick );
			AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerInfo ), ContextMenu_InfoClick );
			// The text offers disable or enable according to the selected alarm item's current
			// state and is empty when nothing usable is selected, which leaves the item out.
			infoText = GetEnableDisableItemText();
			if( string.IsNullOrEmpty( infoText ) == false )
			{
				if( ToggleIsEnabledButtonIsVisible )
				{
					AddMenuItem( menu, infoText, ContextMenu_ChangeIsEnabledClick );
				}
			}
			if( ManageButtonIsVisible )
			{
				AddMenuItem( menu, MultiLanguageCFExtension.GetTranslation( TextsCF.AlarmViewerManageAlarms ), ContextMenu_ManageAlarmsClick );
			}
			alarmViewerGrid.ContextMenu = menu;
			AttachContextMenuToAlarmViewer();
		}

		private string GetEnableDisableItemText()
		{
			// Uses the selection without restoring the cursor; returns empty when there is no
			// selected IAlarmEvent or it has no alarm item.
			IAlarmEvent originalAlarmEvent = AlarmEventIfColumnsSelectionIsFalseElseGetAvailableAlarmEventUnderCursor as IAlarmEvent;
			if( null == originalAlarmEvent || null == originalAlarmEvent.AlarmItem )
			{
				return string.Empty;
			}
			return originalAlarmEvent.AlarmItem.IsEnabledItem
					   ? TextsCF.AlarmViewerDisableSelected
					   : TextsCF.AlarmViewerEnableSelected;
		}

		/// <summary>
		/// Nine columns are created, each right-aligned with CustomizeCells set so
		/// AlarmViewer_CustomizeCell styles every cell; widths are given for the text, group name,
		/// name and count columns. None is added to the grid here.
		/// </summary>
		private void SetupColumns()
		{
			columnsMap = new Dictionary<string, Column>();

			Column acknowledgeTimeColumn = new Column();
			acknowledgeTimeColumn.HeaderText = TextsCF.AcknowledgeTimeColumnText;
			acknowledgeTimeColumn.Name = AcknowledgeTimeColumnMappingName;
			acknowledgeTimeColumn.DataMember = AcknowledgeTimeColumnMappingName;
			acknowledgeTimeColumn.CustomizeCells = true;
			acknowledgeTimeColumn.Alignment = Alignment.Right;
			columnsMap.Add( acknowledgeTimeColumn.Name, acknowledgeTimeColumn );

			Column activeTimeColumn = new Column();
			activeTimeColumn.HeaderText = TextsCF.ActiveTimeColumnText;
			activeTimeColumn.Name = ActiveTimeColumnMappingName;
			activeTimeColumn.DataMember = ActiveTimeColumnMappingName;
			activeTimeColumn.CustomizeCells = true;
			activeTimeColumn.Alignment = Alignment.Right;
			columnsMap.Add( activeTimeColumn.Name, activeTimeColumn );

			Column inActiveTimeColumn = new Column();
			inActiveTimeColumn.HeaderText = TextsCF.InActiveTimeColumnText;
			inActiveTimeColumn.Name = InActiveTimeColumnMappingName;
			inActiveTimeColumn.DataMember = InActiveTimeColumnMappingName;
			inActiveTimeColumn.CustomizeCells = true;
			inActiveTimeColumn.Alignment = Alignment.Right;
			columnsMap.Add( inActiveTimeColumn.Name, inActiveTimeColumn );

			Column normalTimeColumn = new Column();
			normalTimeColumn.HeaderText = TextsCF.NormalTimeColumnText;
			normalTimeColumn.Name = NormalTimeColumnMappingName;
			normalTimeColumn.DataMember = NormalTimeColumnMappingName;
			normalTimeColumn.CustomizeCells = true;
			normalTimeColumn.Alignment = Alignment.Right;
			columnsMap.Add( normalTimeColumn.Name, normalTimeColumn );

			Column stateColumn = new Column();
			stateColumn.HeaderText = TextsCF.StateColumnText;
			stateColumn.Name = StateColumnMappingName;
			stateColumn.DataMember = StateColumnMappingName;
			stateColumn.CustomizeCells = true;
			stateColumn.Alignment = Alignment.Right;
			columnsMap.Add( stateColumn.Name, stateColumn );

			Column textColumn = new Column();
			textColumn.HeaderText = TextsCF.TextColumnText;
			textColumn.Name = TextColumnMappingName;
			textColumn.DataMember = TextColumnMappingName;
			textColumn.Width = 100;
			textColumn.CustomizeCells = true;
			textColumn.Alignment = Alignment.Right;
			columnsMap.Add( textColumn.Name, textColumn );

			Column groupNameColumn = new Column();
			groupNameColumn.HeaderText = TextsCF.GroupNameColumnText;
			groupNameColumn.Name = GroupNameColumnMappingName;
			groupNameColumn.DataMember = GroupNameColumnMappingName;
			groupNameColumn.CustomizeCells = true;
			groupNameColumn.Width = 100;
			groupNameColumn.Alignment = Alignment.Right;
			columnsMap.Add( groupNameColumn.Name, groupNameColumn );

			Column nameColumn = new Column();
			nameColumn.HeaderText = TextsCF.NameColumnText;
			nameColumn.Name = NameColumnMappingName;
			nameColumn.DataMember = NameColumnMappingName;
			nameColumn.CustomizeCells = true;
			nameColumn.Width = 100;
			nameColumn.Alignment = Alignment.Right;
			columnsMap.Add( nameColumn.Name, nameColumn );

			Column countColumn = new Column();
			countColumn.HeaderText = TextsCF.RepeatCountColumnText;
			countColumn.Name = CountColumnMappingName;
			countColumn.DataMember = CountColumnMappingName;
			countColumn.CustomizeCells = true;
			countColumn.Alignment = Alignment.Right;
			countColumn.Width = 75;
			columnsMap.Add( countColumn.Name, countColumn );

			// The view model learns the full column set from the map just filled, and header
			// visibility is switched on.
			viewModel.AvailableColumns = GetColumnInfoListFromAlarmGridColumns();
			alarmViewerGrid.ColumnHeadersVisible = true;
		}

		/// <summary>
		/// Copies name, header text and width of every mapped column into AlarmColumnInfo objects;
		/// the array is created as AlarmColumnInfo[] and returned as IColumnInfo[].
		/// </summary>
		private IColumnInfo[] GetColumnInfoListFromAlarmGridColumns()
		{
			IColumnInfo[] columnInfo;
			List<IColumnInfo> columns = new List<IColumnInfo>();

			foreach( Column column in columnsMap.Values )
			{
				AlarmColumnInfo alarmColumnInfo = new AlarmColumnInfo( column.Name, column.HeaderText, column.Width );
				columns.Add( alarmColumnInfo );
			}
			columnInfo = new AlarmColumnInfo[columns.Count];
			columns.CopyTo( columnInfo );
			return columnInfo;
		}

		/// <summary>
		/// Hidden keeps a 4 pixel strip; shown gives 1.4 times the font size, truncated: 11 pixels
		/// gives 15.4, stored as 15.
		/// </summary>
		private void SetSummaryPanelHeight( int fontSizePix, bool isVisible )
		{
			if( isVisible == false )
			{
				labelControl.Height = 4;
				return;
			}
			labelControl.Height = (int)( fontSizePix * 1.4 );
		}

		/// <summary>
		/// Marshals synchronously to the UI thread, then shows the view model's combined status
		/// text and re-evaluates ExpectedRows, since a property change may come with a new event
		/// count.
		/// </summary>
		private void UpdateTextLabel()
		{
			if( PeldevioApplication.InvokeRequired )
			{
				PeldevioApplication.InvokeSynchronized( new Action( UpdateTextLabel ) );
				return;
			}
			labelControl.Text = viewModel.CombinedAlarmStatusText;
			CalculateBindingListRows();
		}

		/// <summary>
		/// Rebuilds the grid's column list in the order given; entries whose mapping name is not in
		/// columnsMap are skipped, and each added column takes its header name and width from its
		/// info, the width cast to int.
		/// </summary>
		private void SetupAlarmEventColumns( IColumnInfo[] alarmEventColumns )
		{
			alarmViewerGrid.Columns.Clear();
			Column column;
			for( int i = 0; i < alarmEventColumns.Length; i++ )
			{
				IColumnInfo info = alarmEventColumns[i];
				columnsMap.TryGetValue( info.MappingName, out column );
				if( column == null )
				{
					continue;
				}
				column.HeaderText = info.HeaderName;
				column.Width = (int)info.ColumnWidth;
				alarmViewerGrid.Columns.Add( column );
			}
		}

		/// <summary>
		/// The loop body runs only when the grid holds columns, which SetupAlarmEventColumns adds
		/// through VisibleColumns, so visibleColumns is set by then; a header missing there is
		/// taken from the view model's available columns, and every header is translated.
		/// </summary>
		private void UpdateLanguageResources()
		{
			foreach( Column column in alarmViewerGrid.Columns )
			{
                var availableColumn = visibleColumns.FirstOrDefault( info => info.MappingName == column.Name );
                if( availableColumn == null )
                {
                    availableColumn = viewModel.AvailableColumns.First( info => info.MappingName == column.Name );
                }

                column.HeaderText = availableColumn.HeaderName.GetTranslation();
			}

			alarmViewerGrid.Invalidate();
		}

		/// <summary>
		/// Keeps the grid's ExpectedRows near the event count. With a maximum of 100, 150 events
		/// pin it to 100; with ExpectedRows at 40, 45 events differ by 5 and change nothing, while
		/// 55 differ by 15 and set it to 55.
		/// </summary>
		private void CalculateBindingListRows()
		{
			IBindingList eventList = viewModel.FilteredAlarmEvents;
			if( eventList == null )
			{
				return;
			}
			int currentNumberOfAlarms = eventList.Count;

			if( currentNumberOfAlarms >= viewModel.MaximumAlarmViewerRows )
			{
				if( alarmViewerGrid.ExpectedRows != viewModel.MaximumAlarmViewerRows )
				{
					alarmViewerGrid.ExpectedRows = viewModel.MaximumAlarmViewerRows;
				}
				return;
			}

			if( ( Math.Abs( currentNumberOfAlarms - alarmViewerGrid.ExpectedRows ) ) < ExpectedRowsThreshold )
			{
				// if the current number of rows differs from the expected number of rows by less than a threshold, nothing needs to be updated.
				return;
			}

			alarmViewerGrid.ExpectedRows = currentNumberOfAlarms;
		}

		/// <summary>
		/// Called when CustomizeScrollbarColor turns on; the colors are applied with the customize
		/// flag passed as true.
		/// </summary>
		private void SetupScrollbars()
		{
			GridHelper.SetupCustomScrollbarsForColoring( alarmViewerGrid );
			GridHelper.SetupCustomScrollbarBackgroundColor( alarmViewerGrid, true, GridBackground );
			GridHelper.SetupCustomScrollbarForegroundColor( alarmViewerGrid, true, Foreground );
		}

        /// <summary>
		/// Adds an entry to the audit trail log
		/// </summary>
		/// <param name="operatorName">The operator name</param>
		/// <param name="nodeName">The node name</param>
		/// <param name="actionType">The action type</param>
		/// <param name="actionName">The action name; the action type is used when empty</param>
		private void LogAction( string operatorName, string nodeName, string actionType, string actionName = "" )
		{
			// The entry is written only when the service enables this action type; the component
			// field is the component prefix plus the control name, and an empty action name is
			// replaced by the action type.
			if( auditTrailService.IsLogActionEnabled( actionType ) )
			{
				auditTrailService.LogAction( operatorName, nodeName, actionType, PeldevioAuditTrailServiceConstants.Component + Name, string.IsNullOrEmpty( actionName ) ? actionType : actionName );
			}
		}

		/// <summary>
		/// Detail text for acknowledge-selected audit entries: the selected alarm's display name,
		/// or the unknown text when nothing is selected. GetSelectedAlarmEvent may move the cursor
		/// back onto the selected event as a side effect.
		/// </summary>
		private string GetContextMenuAdvancedItemText()
		{
			IAlarmEventLight selectedAlarmEvent = GetSelectedAlarmEvent();
			string alarmName = selectedAlarmEvent == null ? null : selectedAlarmEvent.AlarmItemDisplayName;
			return string.Format( PeldevioAuditTrailServiceStrings.ContextMenuAdvancedItemText, alarmName ?? PeldevioAuditTrailServiceStrings.Unknown );
		}

        /// <summary>
        /// Describes the alarm item's current enabled state and name; the toggle paths call it
        /// before the change, so it records the state being changed from.
        /// </summary>
        private string GetAlarmDescription( IAlarmItem alarm )
        {
            return string.Format( PeldevioAuditTrailServiceStrings.AlarmDescriptionWithState, alarm.IsEnabledItem ? PeldevioAuditTrailServiceStrings.Enabled : PeldevioAuditTrailServiceStrings.Disabled, alarm.Name );
        }

		/// <summary>
		/// Unlike the cursor-only property, this first moves the grid's cursor back to the selected
		/// event, so the row read afterwards belongs to that event when it is still listed.
		/// </summary>
		private IAlarmEventLight GetSelectedAlarmEvent()
		{
			if( selectedAlarmEventId == System.Guid.Empty )
			{
				return null;
			}
			RestoreActiveRow();
			return GetAlarmEventByActiveRow();
		}

		/// <summary>
		/// An active row at or beyond the list end yields null, a valid row yields its event, and
		/// with no active row the event is found by the stored id; the row's event is not compared
		/// with the id here.
		/// </summary>
		private IAlarmEventLight GetAlarmEventByActiveRow()
		{
			int activeRowIndex = alarmViewerGrid.ActiveRowIndex;
			int rowCount = viewModel.FilteredAlarmEvents.Count;

			if( activeRowIndex >= rowCount )
			{
				return null;
			}
			if( alarmViewerGrid.ActiveRowIndex > InvalidCursorPos )
			{
				return viewModel.FilteredAlarmEvents[alarmViewerGrid.ActiveRowIndex] as IAlarmEventLight;
			}
			return viewModel.FilteredAlarmEvents.OfType<IAlarmEventLight>().FirstOrDefault( alarm => alarm.Id.Equals( selectedAlarmEventId ) );
		}

		/// <summary>
		/// Shows the search text in a message box.
		/// </summary>
		private void Search()
		{
			System.Windows.Forms.MessageBox.Show( TextsCF.SearchText );
		}

		/// <summary>
		/// The filter dialog starts from the current filter; Cancel leaves it unchanged, any other
		/// result stores the dialog's filter and rebuilds the filtered list.
		/// </summary>
		private void FilterMenuClicked()
		{
			AlarmEventFilterViewer viewer = new AlarmEventFilterViewer();
			viewer.AlarmEventFilter = AlarmEventFilter;
			if( DialogResult.Cancel == viewer.ShowDialog() ) return;
			AlarmEventFilter = viewer.AlarmEventFilter;
			viewModel.UpdateFilteredAlarmEventsList();
		}

		/// <summary>
		/// Nothing happens without a selection; otherwise the view model shows the info and then
		/// the AlarmEventInfoRequested subscribers are notified.
		/// </summary>
		private void ShowAlarmEventInformation()
		{
			IAlarmEventLight alarmEvent = GetSelectedAlarmEvent();
			if( alarmEvent == null )
			{
				return;
			}
			viewModel.ShowInfo( alarmEvent );
			OnAlarmEventInfoRequest( alarmEvent );
		}

		/// <summary>
		/// Refused for a remote server, with the view model showing the error. The optional handler
		/// runs before the change, which is how the button and menu paths log the old state; the
		/// interface path passes null and logs nothing. The new state is the inverse of the current
		/// one, and the toggle button is refreshed afterwards.
		/// </summary>
		private void InternalChangeIsEnabledOnSelected( Action<IAlarmItem> eventHandler )
		{
			if( viewModel.ShowErrorIfAlarmServerIsRemote( ServerAddress, TextsCF.AlarmViewerRemoteEnableDisableNotAvailable ) )
			{
				return;
			}
			IAlarmEvent selectedAlarm = AlarmEventIfColumnsSelectionIsFalseElseGetAvailableAlarmEventUnderCursor as IAlarmEvent;
			if( null == selectedAlarm )
			{
				return;
			}
			if( eventHandler != null )
			{
				eventHandler( selectedAlarm.AlarmItem );
			}
			viewModel.ChangeIsEnabledOnSelected( new List<IAlarmEvent>( 1 ) { selectedAlarm }, !selectedAlarm.AlarmItem.IsEnabledItem );
			UpdateIsEnabledButtonTextAndVisibleState();
		}

		/// <summary>
		/// After the remote check, the dialog is posted with BeginInvoke, so it opens once the
		/// current click handling has returned.
		/// </summary>
		private void Manage_AlarmItems()
		{
			if( viewModel.ShowErrorIfAlarmServerIsRemote( ServerAddress, TextsCF.AlarmViewerRemoteManageAlarmsNotAvailable ) )
			{
				return;
			}
			( (IAlarmViewerGUI)this ).BeginInvokeMethod( new Action( ManageAlarmViewerShowDialog ) );
		}

		/// <summary>
		/// The shared flag allows one dialog at a time across all viewers, and the finally block
		/// clears it even if the dialog throws. The item view model gets a delegate that invokes on
		/// this control's thread, and the disabled count it reports after closing is passed back
		/// before the toggle button is refreshed.
		/// </summary>
		private void ManageAlarmViewerShowDialog()
		{
			if( isShowingAlarmViewerPopup )
				return;

			if( Handle == IntPtr.Zero )
				return;

			try
			{
				isShowingAlarmViewerPopup = true;

				AlarmItemsViewModel model = new AlarmItemsViewModel( this, item => base.Invoke( item ) );
				AlarmItemViewerPopup viewer = new AlarmItemViewerPopup( model );
				viewer.ShowDialog();
				viewModel.UpdateNumberOfDisabledAlarms( model.DisabledAlarmItemCount );
				UpdateIsEnabledButtonTextAndVisibleState();
			}
			finally
			{
				isShowingAlarmViewerPopup = false;
			}
		}

		// Raise the info requested event of the alarm
		private void OnAlarmEventInfoRequest( IAlarmEventLight alarmEvent )
		{
			if( null == alarmEvent )
			{
				return;
			}
			// Raised only when there are subscribers, with this control as sender.
			if( alarmEventInfoRequested != null )
			{
				alarmEventInfoRequested( this, new AlarmEventEventArgs( alarmEvent ) );
			}
		}

		private void ScrollToTopLeft()
		{
			// Only the vertical scroll position is reset.
			alarmViewerGrid.ScrollVPos = 0;
		}

		// Combines two 32 bit values into one 64 bit key, the first value in the low bits and the second in the high bits
		private ulong Cell2UInt64( ulong row, ulong col )
		{
			// Example: row 5 and col 3 give 3 × 2^32 + 5 = 12884901893.
			return row | ( col << 32 );
		}

		// Restore cursor if needed
		private void RestoreActiveRow()
		{
			// Nothing is done when nothing is selected and there is no cursor, or when the active
			// row already shows the selected event.
			if( !IsActiveRowRestoreRequired() )
			{
				return;
			}
			if( !RestoreActiveRowFromSelectedAlarmEvent() )
			{
				RestoreActiveRowFromSelectedAlarmEvent();
			}
		}

		/// <summary>
		/// No id and no row needs nothing; no row, a row beyond the list, or a row holding no alarm
		/// event needs a restore; otherwise a restore is needed only when the row's event id
		/// differs from the stored id.
		/// </summary>
		private bool IsActiveRowRestoreRequired()
		{
			if( selectedAlarmEventId.Equals( Guid.Empty ) && alarmViewerGrid.ActiveRowIndex < 0 )
			{
				return false;
			}
			if( alarmViewerGrid.ActiveRowIndex < 0 )
			{
				return true;
			}
			if( alarmViewerGrid.ActiveRowIndex >= viewModel.FilteredAlarmEvents.Count )
			{
				return true;
			}
			IAlarmEventLight alarmEvent = viewModel.FilteredAlarmEvents[alarmViewerGrid.ActiveRowIndex] as IAlarmEventLight;
			if( alarmEvent == null )
			{
				return true;
			}
			return !selectedAlarmEventId.Equals( alarmEvent.Id );
		}

		/// <summary>
		/// Searches outward from the active row for the selected id. An empty list clears selection
		/// and cursor; a match moves the cursor there and updates the layout. It returns false only
		/// when the search starts at a row beyond the list, leaving selection and cursor as they
		/// were.
		/// </summary>
		private bool RestoreActiveRowFromSelectedAlarmEvent()
		{
			int rowCount = viewModel.FilteredAlarmEvents.Count;
			if( rowCount == 0 )
			{
				selectedAlarmEventId = Guid.Empty;
				RefreshCursor( InvalidCursorPos );
				return true;
			}

			// Search the rows nearest to the active row first
			IList<int> rows = GetRowListFromShuffledRows( alarmViewerGrid.ActiveRowIndex, rowCount );
			for( int i = 0; i < rowCount; ++i )
			{
				int row = rows[i];
				if( row >= rowCount )
				{
					return false;
				}

				IAlarmEventLight alarmEvent = viewModel.FilteredAlarmEvents[row] as IAlarmEventLight;
				if( alarmEvent != null && alarmEvent.Id.Equals( selectedAlarmEventId ) )
				{
					RefreshCursor( row );
					alarmViewerGrid.UpdateLayout();
					return true;
				}
			}

			// No match means the selected event is no longer in the filtered list, so the
			// selection is dropped instead of being left on another row.
			RefreshCursor( InvalidCursorPos );
			selectedAlarmEventId = Guid.Empty;
			return true;
		}

		/// <summary>
		/// Orders row indices by distance from the cursor, alternating below and above. Cursor 2 in
		/// 5 rows gives 2, 3, 1, 4, 0; a negative cursor starts at 0. Cursor 7 in 3 rows gives 7,
		/// 6, 5, which makes the caller stop at the first entry.
		/// </summary>
		private IList<int> GetRowListFromShuffledRows( int activeCursor, int listSize )
		{
			int[] shuffledRowIndices = new int[listSize];
			if( activeCursor < 0 )
			{
				activeCursor = 0;
			}
			shuffledRowIndices[0] = activeCursor;

			int higherRow = activeCursor + 1;
			int lowerRow = activeCursor - 1;
			int idx = 1;
			while( idx < listSize )
			{
				if( higherRow < listSize )
				{
					shuffledRowIndices[idx++] = higherRow++;
				}
				if( idx >= listSize )
				{
					break;
				}
				if( lowerRow >= 0 )
				{
					shuffledRowIndices[idx++] = lowerRow--;
				}
			}
			return shuffledRowIndices.ToList();
		}

		/// <summary>
		/// The flag is raised before the row moves so the grid's SelectionChanging lets this change
		/// through; the toggle button then follows the new selection.
		/// </summary>
		private void RefreshCursor( int cursor )
		{
			this.ignoreActiveRowExitedEvent = true;
			alarmViewerGrid.ActiveRowIndex = cursor;
			UpdateIsEnabledButtonTextAndVisibleState();
		}

		/// <summary>
		/// Skipped while the toggle button is hidden. With a selected event that has an alarm item,
		/// the button is enabled and offers the opposite of the item's state; otherwise it shows
		/// the enable text and is disabled.
		/// </summary>
		private void UpdateIsEnabledButtonTextAndVisibleState()
		{
			if( buttonControl.ToggleIsEnabledButtonIsVisible == false )
			{
				return;
			}
			IAlarmEvent selectedEvent = AlarmEventIfColumnsSelectionIsFalseElseGetAvailableAlarmEventUnderCursor as IAlarmEvent;
			if( null != selectedEvent && null != selectedEvent.AlarmItem )
			{
				buttonControl.m_ToggleIsEnabledButton.Enabled = true;
				buttonControl.m_ToggleIsEnabledButton.Text = selectedEvent.AlarmItem.IsEnabledItem ? TextsCF.AlarmViewerDisableSelected : TextsCF.AlarmViewerEnableSelected;
			}
			else
			{
				buttonControl.m_ToggleIsEnabledButton.Text = TextsCF.AlarmViewerEnableSelected;
				buttonControl.m_ToggleIsEnabledButton.Enabled = false;
			}
		}

		/// <summary>
		/// Only on a key panel and when not already registered: the terminal key handler is added
		/// under this viewer's session id, focus goes to the acknowledge-all button or, if that
		/// fails, to the grid, and the registration is recorded.
		/// </summary>
		private void RegisterInputMode()
		{
			if( SystemSettings.IsKeyPanel && this.forceInputMode == false )
			{
				IMessageFilterService messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
				if( messageFilterService != null )
					messageFilterService.AddTerminalKeyClickedToActiveFormEventHandler( OnTerminalKeyClicked, my_SessionGuid );
				if( this.buttonControl.SetFocusToAcknowledgeAllButton() == false )
					alarmViewerGrid.Focus();
				this.forceInputMode = true;
			}
		}

		/// <summary>
		/// Removes the handler registered under this viewer's session id, only while a registration
		/// is recorded, so a second call does nothing.
		/// </summary>
		private void UnRegisterInputMode()
		{
			if( SystemSettings.IsKeyPanel && this.forceInputMode == true )
			{
				IMessageFilterService messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
				if( messageFilterService != null )
					messageFilterService.RemoveTerminalKeyClickedToActiveFormEventHandler( my_SessionGuid );
				this.forceInputMode = false;
			}
		}

		/// <summary>
		/// The key counts as handled only when OnKeyDown says so; keys it ignores are left
		/// unhandled.
		/// </summary>
		private void OnTerminalKeyClicked( object sender, TerminalKeyEventArgs e )
		{
			if( SystemSettings.IsKeyPanel )
				e.Handled = OnKeyDown( e );
		}

		/// <summary>
		/// Key-panel navigation: Left enters the grid, Right moves to the buttons, Up and Down move
		/// the selection one row, Enter in the grid and Back leave input mode, F24 acknowledges the
		/// selected event with an audit entry; any other key returns false.
		/// </summary>
		private bool OnKeyDown( TerminalKeyEventArgs e )
		{
			bool isHandled = false;
			Keys keyCode = e.KeyCode;
			switch( keyCode )
			{
				// Left with no active row selects the first event when there is one; with the grid
				// already focused it clears the selection instead; either way the grid gets focus
				// and the key is handled.
				case Keys.Left:
					// Select the first row if there is no row selected and there is at least one row.
					if( alarmViewerGrid.ActiveRowIndex < 0 && viewModel.FilteredAlarmEvents.Count > 0 && viewModel.FilteredAlarmEvents[0] is IAlarmEventLight )
					{
						this.selectedAlarmEventId = ( (IAlarmEventLight)viewModel.FilteredAlarmEvents[0] ).Id;
						RefreshCursor( 0 );
					}
					else if( alarmViewerGrid.Focused )
					{
						this.selectedAlarmEventId = Guid.Empty;
						RefreshCursor( InvalidCursorPos );
					}
					alarmViewerGrid.Focus();
					isHandled = true;
					break;
				case Keys.Right:
					// With an active row, the grid's SelectNextControl is called starting from
					// buttonControl; buttonControl is then focused in any case.
					if( alarmViewerGrid.ActiveRowIndex >= 0 )
						alarmViewerGrid.SelectNextControl( buttonControl, true, false, false, false );
					buttonControl.Focus();
					isHandled = true;
					break;
				case Keys.Up:
					// Up needs a focused grid and an active row above row 0 within the list; id
					// and cursor move to the row above. If that row holds no alarm event, the key
					// is left unhandled.
					if( alarmViewerGrid.Focused == true && alarmViewerGrid.ActiveRowIndex > 0 && alarmViewerGrid.ActiveRowIndex < viewModel.FilteredAlarmEvents.Count )
					{
						IAlarmEventLight alarm = this.viewModel.FilteredAlarmEvents[alarmViewerGrid.ActiveRowIndex - 1] as IAlarmEventLight;
						if(alarm == null)
							break;
						this.selectedAlarmEventId = alarm.Id;
						RefreshCursor( alarmViewerGrid.ActiveRowIndex - 1 );
						alarmViewerGrid.Invalidate();
						isHandled = true;
					}
					break;
				case Keys.Down:
					// Down needs a focused grid and a row below; with no active row (-1) and at
					// least one event, the first row is selected, since -1 + 1 is 0.
					if( alarmViewerGrid.Focused == true && alarmViewerGrid.ActiveRowIndex < viewModel.FilteredAlarmEvents.Count - 1 )
					{
						IAlarmEventLight alarm = this.viewModel.FilteredAlarmEvents[alarmViewerGrid.ActiveRowIndex + 1] as IAlarmEventLight;
						if( alarm == null )
							break;
						this.selectedAlarmEventId = alarm.Id;
						RefreshCursor( alarmViewerGrid.ActiveRowIndex + 1 );
						alarmViewerGrid.Invalidate();
						isHandled = true;
					}
					break;
				case Keys.Enter:
					// Enter leaves input mode only while the grid has focus; Back leaves it from
					// anywhere, and leaving unregisters the key handler.
					if( alarmViewerGrid.Focused )
					{
						this.Input = false;
						isHandled = true;
					}
					break;
				case Keys.Back:
					this.Input = false;
					isHandled = true;
					break;
				case Keys.F24:
					// Logs and acknowledges exactly like the acknowledge-selected button.
					LogAction( this.SystemSettings.OperatorName, this.SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeSelected, GetContextMenuAdvancedItemText() );
					AcknowledgeSelected();
					isHandled = true;
					break;
			}
			return isHandled;
		}

		/// <summary>
		/// The audit entry is written before the action, so a request is logged even when the
		/// action then does nothing.
		/// </summary>
		private void AlarmButtonAcknowledgeAll_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeAll, "" );
			AcknowledgeAll();
		}

		private void AlarmViewerButtonAcknowledgeVisible_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeVisible, "" );
			AcknowledgeVisible();
		}

		private void AlarmButtonAcknowledgeSelected_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeSelected, GetContextMenuAdvancedItemText() );
			AcknowledgeSelected();
		}

		private void AlarmButtonClear_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Clear, "" );
			ClearNormalAlarms();
		}

		private void AlarmViewerButtonClearVisible_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ClearVisible, "" );
			ClearVisibleNormalAlarms();
		}

		private void AlarmViewerButtonSearch_Click( object sender, EventArgs e )
		{
			// Search writes no audit entry.
			Search();
		}

		private void AlarmButtonFilter_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Filter, "" );
			FilterMenuClicked();
		}

		private void AlarmViewerButtonInfo_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Info, "" );

            ShowAlarmEventInformation();
		}

		private void AlarmButtonPause_Click( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Pause, "" );
			Pause();
		}

        private void AlarmViewerButtonToggleIsEnabled_Click( object sender, EventArgs e )
        {
            // Logging happens inside InternalChangeIsEnabledOnSelected after the remote and
            // selection checks, so refused or empty toggles are not logged.
            InternalChangeIsEnabledOnSelected( LogChangeIsEnabledFromButton );
        }

        private void AlarmViewerButtonManage_Click( object sender, EventArgs e )
        {
            LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ManageAlarms, "" );
			Manage_AlarmItems();
		}

		/// <summary>
		/// Records the toggle with the item's state and name as they are before the change.
		/// </summary>
		private void LogChangeIsEnabledFromButton( IAlarmItem alarmItem )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ToggleIsEnabled, GetAlarmDescription( alarmItem ) );
		}

		private void LogChangeIsEnabledFromContextMenu( IAlarmItem alarmItem )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ToggleIsEnabled, GetAlarmDescription( alarmItem ) );
		}

		/// <summary>
		/// Times of an alarm are shown with the culture's date and time, and with milliseconds only
		/// when ShowMilliseconds is on.
		/// </summary>
		private void FormatCellText( Cell cell )
		{
			// Only DateTime cell data is reformatted; other cells keep the grid's text.
			if( !( cell.Data is DateTime ) )
			{
				return;
			}

			var format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
			// The current culture's short date and long time patterns are joined by a space, and
			// ".fff" adds milliseconds after the time pattern when ShowMilliseconds is true.
			cell.Text = ( (DateTime)cell.Data ).ToString( format.ShortDatePattern + " " + format.LongTimePattern + ( ShowMilliseconds ? ".fff" : string.Empty ) );
		}

		private void AlarmViewer_CustomizeCell( object sender, CustomizeCellEventArgs e )
		{
			int rowIndex = e.Cell.RowIndex;

			// Cells of rows outside the bound list, or of rows holding no alarm event, keep their
			// default look.
			if( rowIndex < 0 || rowBindcontrol.List.Count == 0 || rowIndex > rowBindcontrol.List.Count - 1 )
			{
				return;
			}

			IAlarmEventLight alarm = rowBindcontrol.List[rowIndex] as IAlarmEventLight;
			if( null == alarm )
			{
				return;
			}
			FormatCellText( e.Cell );

			// Combine the two color hash codes into one key, the low bits are from the background color hash code
			// and the high bits from the foreground color hash code
			Style style;
            // Each hash code is cast to 32 bits, so a negative hash keeps its bit pattern (-1
            // becomes 4294967295) and cannot spill into the other half of the key; color pairs
            // with the same hash codes share one style.
            UInt64 cachedStyle = Cell2UInt64((UInt32)(alarm.BackBrush.Color.GetHashCode()), (UInt32)(alarm.ForeBrush.Color.GetHashCode()));

            // if this style has been cached
            SelectedStyles.TryGetValue(cachedStyle, out style);

            // if style hasn't been cached, make the new style and cache it
            if (style == null)
            {
                // A new style starts as a copy of the cell's current style and takes the alarm's
                // back and fore colors before being cached.
                style = new Style(e.Cell.Style);

                style.BackColor = alarm.BackBrush.Color;
                style.ForeColor = alarm.ForeBrush.Color;

                SelectedStyles.Add(cachedStyle, style);
            }

            // if row is selected and selection brightness is not equal to zero
            if (e.Cell.Selected && SelectedRowBrightness != 0)
			{
				// A cached style is shared, so the selected row gets its own copy
				var styleChanged = style.Clone();
				// Lighten up the selected row color by calling LightenColor function
				styleChanged.BackColor = LightenColor(styleChanged.BackColor, SelectedRowBrightness);
				// Example: back color (100, 100, 100) with a brightness of 40 gives (140, 140,
				// 140) for the selected row only.
				e.Cell.Style = styleChanged;
			}
			else
			{
				e.Cell.Style = style;
			}

            // The font is set on whichever style the cell now uses, which for an unselected row is
            // the shared cached style.
            e.Cell.Style.Font = Font;

            // Add selected row border
			if( VistaStyle )
			{
				// With VistaStyle on, border settings are left as they are.
				return;
			}

            if( !e.Cell.Selected )
            {
                // Unselected cells lose any border left from an earlier selection; selected cells
                // get the configured color and thickness.
                e.Cell.Border = false;
                return;
            }

            e.Cell.Border = true;
            e.Cell.BorderColor = SelectedBorderColor.StartColor;
            e.Cell.BorderWidth = SelectedBorderThickness;
		}


		private void AlarmViewerGrid_CellClick( object sender, CellEventArgs e )
		{
			// Clicks on rows beyond the list or on rows holding no alarm event are ignored, and a
			// click on the already selected event changes nothing; otherwise the id is stored and
			// the cursor moved through RefreshCursor.
			if( e.Cell.RowIndex > viewModel.FilteredAlarmEvents.Count - 1 )
			{
				return;
			}
			var alarmEventLight = viewModel.FilteredAlarmEvents[e.Cell.RowIndex] as IAlarmEventLight;
			if( alarmEventLight == null )
			{
				return;
			}
			if( alarmEventLight.Id == selectedAlarmEventId )
			{
				return;
			}
			selectedAlarmEventId = alarmEventLight.Id;
			RefreshCursor( e.Cell.RowIndex );
		}

		private void AlarmViewerGrid_SelectionChanging( object sender, SelectionChangingEventArgs e )
		{
			// The flag set by RefreshCursor lets one change through and is cleared. Every other
			// change is cancelled after refreshing the toggle button, so the cursor moves only
			// through RefreshCursor.
			if( ignoreActiveRowExitedEvent )
			{
				ignoreActiveRowExitedEvent = false;
				return;
			}
			UpdateIsEnabledButtonTextAndVisibleState();
			e.Cancel = true;
		}

		private void AlarmViewerGrid_HeaderClick( object sender, CellEventArgs e )
		{
			// A header click clears both the selection and the cursor.
			selectedAlarmEventId = Guid.Empty;
			RefreshCursor( InvalidCursorPos );
		}

		private void Model_RefreshStatusChanged( object sender, EventArgs e )
		{
			// The caption offers play while paused and pause while running.
			buttonControl.m_PauseButton.Text = viewModel.PauseRefresh ? TextsCF.AlarmViewerPlay : TextsCF.AlarmViewerPause;
		}

		private void Model_AlarmServerChanged( object sender, EventArgs e )
		{
			// Posted asynchronously to the UI thread; during deserialization nothing is done,
			// otherwise the cursor is put back on the selected event in the changed data.
			if( PeldevioApplication.InvokeRequired == true )
			{
				PeldevioApplication.InvokeAsynchronous( new EventHandler( Model_AlarmServerChanged ), new object[] { this, EventArgs.Empty } );
				return;
			}
			if( isDeserializing )
			{
				return;
			}
			RestoreActiveRow();
		}

		private void ViewModel_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Any property change, whatever its name, updates the summary label and the row
			// estimate.
			UpdateTextLabel();
		}

		private void ContextMenu_Popup( object sender, EventArgs e )
		{
			// Rebuilding at each popup lets the enable/disable and manage items follow the current
			// selection and settings.
			if( ContextMenusEnabled == false )
			{
				return;
			}
			SetupContextMenu();
		}

		private void ContextMenu_AcknowledgeSelectedClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeSelected, GetContextMenuAdvancedItemText() );
			AcknowledgeSelected();
		}

		private void ContextMenu_AcknowledgeAllClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeAll, "" );
			AcknowledgeAll();
		}

		private void ContextMenu_AcknowledgeVisibleClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.AcknowledgeVisible, "" );
			AcknowledgeVisible();
		}

		private void ContextMenu_ClearClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Clear, "" );
			ClearNormalAlarms();
		}

		private void ContextMenu_ClearVisibleClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ClearVisible, "" );
			ClearVisibleNormalAlarms();
		}

		private void ContextMenu_FilterClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Filter, "" );
			FilterMenuClicked();
		}

		private void ContextMenu_InfoClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.Info, "" );

            ShowAlarmEventInformation();
		}

		private void ContextMenu_ChangeIsEnabledClick( object sender, EventArgs e )
		{
			InternalChangeIsEnabledOnSelected( LogChangeIsEnabledFromContextMenu );
		}

		private void ContextMenu_ManageAlarmsClick( object sender, EventArgs e )
		{
			LogAction( SystemSettings.OperatorName, SystemSettings.NodeName, PeldevioAuditTrailServiceConstants.ManageAlarms, "" );
			Manage_AlarmItems();
		}

		private void AlarmViewer_MouseDown( object sender, MouseEventArgs e )
		{
			// Forwards a mouse press on the grid as this control's own MouseDown, so subscribers
			// to the viewer see presses made on the grid.
			this.OnMouseDown( e );
		}

		/// <summary>
		/// Creates the grid, button control, summary label and BindingSource; the grid's DataSource
		/// is the BindingSource, which the constructor later points at the view model list, and
		/// DelayLoad is switched on, with RefreshGrid calling LoadAdditionalRows.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmViewer));
			this.rowBindcontrol = new System.Windows.Forms.BindingSource(this.components);
			this.alarmViewerGrid = new Resco.Controls.SmartGrid.SmartGrid();
			this.buttonControl = new Peldevio.ApplicationFramework.Controls.Alarm.ButtonControl();
			this.labelControl = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.rowBindcontrol).BeginInit();
			this.SuspendLayout();
			// 
			// alarmViewerGrid
			// 
			resources.ApplyResources(this.alarmViewerGrid, "alarmViewerGrid");
			this.alarmViewerGrid.BackgroundColor = System.Drawing.Color.White;
			this.alarmViewerGrid.DataSource = this.rowBindcontrol;
			this.alarmViewerGrid.DelayLoad = true;
			this.alarmViewerGrid.FullRowSelect = true;
			this.alarmViewerGrid.HeaderVistaStyle = true;
			this.alarmViewerGrid.Name = "alarmViewerGrid";
			this.alarmViewerGrid.RowHeadersVisible = false;
			this.alarmViewerGrid.ScrollWidth = 22;
			this.alarmViewerGrid.ScrollHeight = 22;
			this.alarmViewerGrid.SelectionVistaStyle = true;
			this.alarmViewerGrid.TouchScrolling = true;
			this.alarmViewerGrid.CustomizeCell += new Resco.Controls.SmartGrid.CustomizeCellHandler(this.AlarmViewer_CustomizeCell);
			this.alarmViewerGrid.HeaderClick += new Resco.Controls.SmartGrid.CellClickHandler(this.AlarmViewerGrid_HeaderClick);
			this.alarmViewerGrid.CellClick += new Resco.Controls.SmartGrid.CellClickHandler(this.AlarmViewerGrid_CellClick);
			this.alarmViewerGrid.SelectionChanging += new Resco.Controls.SmartGrid.SelectionChangingHandler(this.AlarmViewerGrid_SelectionChanging);
			this.alarmViewerGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AlarmViewer_MouseDown);
			// 
			// buttonControl
			// 
			resources.ApplyResources(this.buttonControl, "buttonControl");
			this.buttonControl.Name = "buttonControl";
			// 
			// labelControl
			// 
			resources.ApplyResources(this.labelControl, "labelControl");
			this.labelControl.Name = "labelControl";
			// 
			// AlarmViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.alarmViewerGrid);
			this.Controls.Add(this.labelControl);
			this.Controls.Add(this.buttonControl);
			this.Name = "AlarmViewerCE";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.rowBindcontrol)).EndInit();
			this.ResumeLayout(false);		
		}

		#region IAlarmViewerGUI

		/// <summary>
		/// Uses the button control's Position-typed setting, separate from the public AnchorStyles
		/// ButtonPosition, which changes the dock edge.
		/// </summary>
		Position IAlarmViewerGUI.ButtonPosition
		{
			get { return buttonControl.ButtonPosition; }
			set { buttonControl.ButtonPosition = value; }
		}

		bool IAlarmViewerGUI.AcknowledgeSelectedButtonIsVisible
		{
			get { return AcknowledgeSelectedButtonIsVisible; }
			set { AcknowledgeSelectedButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.AcknowledgeAllButtonIsVisible
		{
			get { return AcknowledgeAllButtonIsVisible; }
			set { AcknowledgeAllButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.AcknowledgeVisibleButtonIsVisible
		{
			get { return AcknowledgeVisibleButtonIsVisible; }
			set { AcknowledgeVisibleButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.ClearButtonIsVisible
		{
			get { return ClearButtonIsVisible; }
			set { ClearButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.ClearVisibleButtonIsVisible
		{
			get { return ClearVisibleButtonIsVisible; }
			set { ClearVisibleButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.SearchButtonIsVisible
		{
			get { return SearchButtonIsVisible; }
			set { SearchButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.FilterButtonIsVisible
		{
			get { return FilterButtonIsVisible; }
			set { FilterButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.InfoButtonIsVisible
		{
			get { return InfoButtonIsVisible; }
			set { InfoButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.PauseButtonIsVisible
		{
			get { return PauseButtonIsVisible; }
			set { PauseButtonIsVisible = value; }
		}

		/// <summary>
		/// Goes through the public property, so the server address rule applies here too.
		/// </summary>
		bool IAlarmViewerGUI.ToggleIsEnabledButtonIsVisible
		{
			get { return ToggleIsEnabledButtonIsVisible; }
			set { ToggleIsEnabledButtonIsVisible = value; }
		}

		bool IAlarmViewerGUI.ManageButtonIsVisible
		{
			get { return ManageButtonIsVisible; }
			set { ManageButtonIsVisible = value; }
		}

		IColumnInfo[] IAlarmViewerGUI.AvailableColumns
		{
			// Always null, and assigned values are ignored; SetupColumns gives the column set to
			// the view model directly.
			get { return null; }
			set { }
		}

		IColumnInfo[] IAlarmViewerGUI.VisibleColumns
		{
			get { return VisibleColumns; }
			set { VisibleColumns = value; }
		}

		string IAlarmViewerGUI.SortColumn
		{
			get { return SortColumn; }
			set { SortColumn = value; }
		}

		ListSortDirection IAlarmViewerGUI.SortDirection
		{
			get { return SortDirection; }
			set { SortDirection = value; }
		}

		bool IAlarmViewerGUI.ContextMenusEnabled
		{
			get { return ContextMenusEnabled; }
			set { ContextMenusEnabled = value; }
		}

		int IAlarmViewerGUI.MaximumAlarmViewerRows
		{
			get { return MaximumAlarmViewerRows; }
			set { MaximumAlarmViewerRows = value; }
		}

		IAlarmEventFilter IAlarmViewerGUI.AlarmEventFilter
		{
			get { return AlarmEventFilter; }
			set { AlarmEventFilter = value; }
		}

		bool IAlarmViewerGUI.ColumnHeadersVisible
		{
			get { return ColumnHeadersVisible; }
			set { ColumnHeadersVisible = value; }
		}

		bool IAlarmViewerGUI.SummaryRowVisible
		{
			get { return SummaryRowVisible; }
			set { SummaryRowVisible = value; }
		}

		bool IAlarmViewerGUI.IsLoaded
		{
			// True between handle creation and handle destruction.
			get { return IsControlHandleCreated; }
		}

		bool IAlarmViewerGUI.ShowMilliseconds
		{
			// Read-only here; includes the view model's feature check.
			get { return ShowMilliseconds; }
		}

		string IAlarmViewerGUI.ServerAddress
		{
			get { return ServerAddress; }
			set { ServerAddress = value; }
		}

		event EventHandler<AlarmEventEventArgs> IAlarmViewerGUI.AlarmEventInfoRequested
		{
			add { AlarmEventInfoRequested += value; }
			remove { AlarmEventInfoRequested -= value; }
		}

		void IAlarmViewerGUI.AcknowledgeAll()
		{
			AcknowledgeAll();
		}

		void IAlarmViewerGUI.AcknowledgeVisible()
		{
			AcknowledgeVisible();
		}

		void IAlarmViewerGUI.AcknowledgeSelected()
		{
			AcknowledgeSelected();
		}

		void IAlarmViewerGUI.ClearNormalAlarms()
		{
			ClearNormalAlarms();
		}

		void IAlarmViewerGUI.ClearVisibleNormalAlarms()
		{
			ClearVisibleNormalAlarms();
		}

		void IAlarmViewerGUI.Search()
		{
			Search();
		}

		void IAlarmViewerGUI.Filter()
		{
			FilterMenuClicked();
		}

		void IAlarmViewerGUI.Info()
		{
			ShowAlarmEventInformation();
		}

		void IAlarmViewerGUI.Pause()
		{
			Pause();
		}

		void IAlarmViewerGUI.ToggleIsEnabledOnSelected()
		{
			// No audit entry is written on this path, since no handler is passed.
			InternalChangeIsEnabledOnSelected( null );
		}

		void IAlarmViewerGUI.ManageAlarms()
		{
			Manage_AlarmItems();
		}

		void IAlarmViewerGUI.Update()
		{
			// Runs on the caller's thread; RefreshGridIfRequiredByTarget is the marshalling
			// variant.
			RefreshGrid();
		}

		void IAlarmViewerGUI.RefreshGridIfRequiredByTarget()
		{
			RefreshGridIfRequiredByTarget();
		}

		void IAlarmViewerGUI.BeginInvokeMethod( Delegate method )
		{
			// Posts to this control's UI thread without waiting; Manage_AlarmItems uses it to
			// defer the dialog.
			base.BeginInvoke( method );
		}

		void IAlarmViewerGUI.ScrollToTop()
		{
			ScrollToTopLeft();
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			EndInit();
		}

		#endregion

		void ISupportApplyResource.ApplyResources()
		{
			// Grid headers are translated before the view model applies its own resources.
			UpdateLanguageResources();
			viewModel.ApplyResources();
		}

		string IScreenOwner.ScreenOwnerName
		{
			get { return ScreenOwnerName; }
			set { ScreenOwnerName = value; }
		}

		#region IVisibilityBasedDynamicsSupport

		bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
		{
			// Blinking is not supported: these members return fixed values and ignore assignments.
			get { return false; }
			set { }
		}

		int IVisibilityBasedDynamicsSupport.BlinkInterval
		{
			get { return 0; }
			set { }
		}

		bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
		{
			get { return false; }
			set { }
		}

		bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
		{
			get { return VisibleDynamicsValue; }
			set { VisibleDynamicsValue = value; }
		}

		void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
		{
			ReevaluateVisibility();
		}

		void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
		{
			DisableVisibleDynamics();
		}

		#endregion

		Peldevio.ApplicationFramework.Controls.Controls.Form IOwnedControl.OwnerForm
		{
			// The nearest Form up the parent chain, so an alarm viewer inside a panel still reports
			// its form; null when there is none.
			get { return FormHelper.Instance.GetOwnerForm(this) as Peldevio.ApplicationFramework.Controls.Controls.Form; }
		}

		#region IEnabledBasedDynamicsSupport

		void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
		{
			ReevaluateEnabled();
		}

		void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
		{
			DisableEnabledDynamics();
		}

		#endregion

		#region IFontObject

		string IFontObject.FontFamily
		{
			get { return FontFamily; }
			set
			{
				// Unlike the public FontFamily setter, a change here rebuilds the Font at once;
				// assigning the same name does nothing.
				if( FontFamily == value )
					return;

				FontFamily = value;
				Font = TextMeasurementHelper.GetFont( FontFamily, FontSizePixels, Bold, Italic, false );
			}
		}

		int IFontObject.FontSize
		{
			get { return FontSizePixels; }
			// Goes through FontSizePixels, so clamping to 6..128 applies.
			set { FontSizePixels = value; }
		}

		string IFontObject.InitialFontFamily
		{
			get { return initialFontFamily; }
			set
			{
				// Stored only at runtime and only when different; in design mode assignments are
				// ignored.
				if( PeldevioDesignerProperties.IsInDesignMode || initialFontFamily == value )
					return;

				initialFontFamily = value;
			}
		}

		int IFontObject.InitialFontSize
		{
			get { return initialFontSize; }
			set
			{
				// Same rule as the initial family: ignored in design mode or when unchanged.
				if( PeldevioDesignerProperties.IsInDesignMode || initialFontSize == value )
					return;

				initialFontSize = value;
			}
		}

		#endregion
    }
}
