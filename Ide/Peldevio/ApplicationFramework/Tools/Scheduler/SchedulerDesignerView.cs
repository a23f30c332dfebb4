/*
 * Shows a Scheduler root component's jobs in an editable grid inside the designer. InitializeView
 * binds the designer binding source to the scheduler's job list, hooks row creation so each new
 * row comes from the root designer (built from the last job when one exists), and hooks editor
 * display so Start and IntervalHours can be edited only on rows whose Enabled cell is true.
 * InitializeComponent builds the grid, its columns and their repository editors, and each column
 * binds by its FieldName to a job property. Dispose turns off the property-change connection
 * before it disposes the component container.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Controls.Grid.Editors;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
	/// <summary>
	/// This class implements the designer view of the <see cref="Scheduler"/>.
	/// </summary>
	[Core.Controls.Api.Attributes.HelpID( "functions.html#scheduler-function" )]
	public class SchedulerDesignerView : CaptionDesignerViewBase
	{
		/// <summary>
		/// Cached by the Designer getter; while RootDesigner is not a SchedulerRootDesigner it
		/// stays null, and the cast is retried on every read.
		/// </summary>
		private SchedulerRootDesigner schedulerRootDesigner;
		/// <summary>
		/// Set in InitializeView; stays null when the designer's root component is not a Scheduler.
		/// </summary>
		private Scheduler schedulerRoot;
		private IContainer components;
		private DesignerViewControl designerViewControl;
		private PeldevioGridControl jobGrid;
		private RepositoryItemImageComboBox schedulerPeriodRepositoryItemImageComboBox;
		private RepositoryItemDateEdit dateRepositoryItemDateEdit;
		private RepositoryItemTimeEdit timeRepositoryItemTimeEdit;
		private RepositoryItemTimeEdit repositoryItemTimeEdit;
		private RepositoryItemDateEdit startRepositoryItemDateEdit;
		private RepositoryItemTimeEdit intervalRepositoryItemTimeEdit;
		private GloballyAvailableDataSourcesObserver globallyAvailableDataSourcesObserver;
		private DataConnectionGridCombobox dataConnectionGridCombobox;
		private RepositoryItemCheckEdit enabledRepositoryItemCheckEdit;
		/// <summary>
		/// Main view of jobGrid; its ShowingEditor event gates editing of the Start and
		/// IntervalHours columns.
		/// </summary>
		private PeldevioGridCellSelectionView jobGridView;
		private PeldevioGridColumn nameColumn;
		private PeldevioGridColumn periodColumn;
		private PeldevioGridColumn dateColumn;
		private PeldevioGridColumn timeColumn;
		private PeldevioGridColumn durationColumn;
		private PeldevioGridColumn schedulerStatusColumn;
		private PeldevioGridColumn columnEnabled;
		private PeldevioGridColumn startColumn;
		private PeldevioGridColumn intervalHoursColumn;
		private PeldevioGridColumn actionsColumn;
		private RepositoryItemActionButtonEdit actionsRepositoryItemActionButtonEdit;

		#region Construction and Destruction

		/// <summary>
		/// Constructs a new instance for the <see cref="SchedulerDesignerView"/> class.
		/// </summary>
		public SchedulerDesignerView()
		{
			// The controls must exist first, because schedulerStatusColumn is created only inside
			// InitializeComponent.
			InitializeComponent();
			// Filter the status column on its shown text, so a filter matches the data item name
			// the user sees rather than the bound value behind it.
			schedulerStatusColumn.FilterMode = ColumnFilterMode.DisplayText;
		}

		#endregion

		#region Public

		/// <inheritdoc/>
		protected override void InitializeView()
		{
			base.InitializeView();

			// The view binds nothing unless the root component is a Scheduler; the grid then stays
			// without data.
			schedulerRoot = DesignerHost.RootComponent as Scheduler;
			if( schedulerRoot != null )
			{
				// Gives the Scheduler the name its designer site holds, so the object and the
				// designer agree on it.
				schedulerRoot.Name = DesignerHost.RootComponent.Site.Name;

				// The grid binds to the binding source rather than to the job list directly, so
				// the source's AddingNew event can supply each new row.
				jobGrid.DataSource = this.DesignerBindingSource;

				// Register to "AddingNew" event of the BindingSource to provide specific object instances being displayed by the data grid
				this.DesignerBindingSource.AddingNew += OnDesignerBindingSourceAddingNew;

				// Period entries are filled before jobs are bound, so Period cells can show the
				// enum values from the first paint.
				InitializeRepositoryItemComboBoxes();

				// Register to "ShowingEditor" event of grid view to implement logic about editing which cell(s)
				jobGridView.ShowingEditor += this.OnShowingEditor;

				// The data source is set only after AddingNew and ShowingEditor are hooked, so the
				// grid never shows jobs before their add and edit rules are in place.
				this.DesignerBindingSource.DataSource = schedulerRoot.SchedulerJobs;

				// designerViewControl already holds jobGrid as its GridControl from
				// InitializeComponent; here it receives the root designer.
				designerViewControl.InitializeDataGridView( RootDesigner );

				// Finally connect PropertyChanged event
				ConnectPropertyChangeForActions( true );
			}
		}

		/// <inheritdoc/>
		public override ContextMenuStrip ContextMenuStrip
		{
			get
			{
				// The context menu belongs to the embedded designerViewControl, not to this view.
				return this.designerViewControl.ContextMenuStrip;
			}
		}

		#endregion

		#region Event Handler

		private void OnShowingEditor( object sender, CancelEventArgs e )
		{
			// Events from a sender that is not a GridView leave e.Cancel unchanged, so the editor
			// opens.
			GridView view = sender as GridView;
			if( view == null )
				return;

			// Set all cells in these columns to read-only when scheduling is disabled.
			if( view.FocusedColumn == startColumn || view.FocusedColumn == intervalHoursColumn )
			{
				// Cancelling the editor keeps Start and IntervalHours read-only unless this row's
				// Enabled cell holds true; a null Enabled value counts as off.
				e.Cancel = IsScheduleEnabled( view, view.FocusedRowHandle ) == false;
			}
		}

		/// <summary>
		/// Reads the Enabled cell of the given row. A null value, such as no row at that handle,
		/// gives false, so the caller blocks editing.
		/// </summary>
		private bool IsScheduleEnabled( GridView view, int rowHandle )
		{
			//check schedule enabled form current rows
			object cellValue = view.GetRowCellValue( rowHandle, this.columnEnabled );
			// Example: a row whose Enabled cell holds true returns true, so OnShowingEditor sets
			// e.Cancel to false and the Start editor opens.
			if( cellValue != null )
				return ( (bool)cellValue );

			return false;
		}

		#endregion

		#region Private

		private void InitializeRepositoryItemComboBoxes()
		{
			// Adds every value of SchedulerJobPeriods as an item of the Period editor; it runs
			// only from InitializeView, when the root is a Scheduler.
			schedulerPeriodRepositoryItemImageComboBox.Items.AddEnum( typeof( SchedulerJobPeriods ) );
		}

		/// <summary>
		/// Supplies the object for a new grid row. If a last job exists, the new job is created
		/// from it, otherwise a fresh job is made. Without a designer no object is set here.
		/// </summary>
		private void OnDesignerBindingSourceAddingNew( object sender, AddingNewEventArgs e )
		{
			if( Designer != null )
			{
				// Null when the binding source has no last item or that item is not an
				// ISchedulerJob; both cases lead to a fresh job.
				ISchedulerJob lastItem = GetLastItem( DesignerBindingSource ) as ISchedulerJob;
				ISchedulerJob newItem;
				if( lastItem != null )
				{
					newItem = Designer.GetSchedulerJob( lastItem );
				}
				else
				{
					newItem = Designer.GetSchedulerJob();
				}

				// When Designer is null this line is not reached, NewObject stays unset, and the
				// new object is left to the binding source's default handling.
				e.NewObject = newItem;
			}
		}

		/// <summary>
		/// Gets the <see cref="SchedulerRootDesigner"/> for this Designer View.
		/// </summary>
		protected virtual SchedulerRootDesigner Designer
		{
			get
			{
				if( schedulerRootDesigner == null )
				{
					schedulerRootDesigner = base.RootDesigner as SchedulerRootDesigner;
				}

				return schedulerRootDesigner;
			}
		}

		/// <summary>
		/// Overriden from System.Windows.Forms.Control.
		/// </summary>		
		[SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "base", Justification = "Base is set to null, so we should not dispose" )]
		protected override void Dispose( bool disposing )
		{
			// With disposing false, only the base class runs, and managed objects are left alone.
			if( disposing )
			{
				// Disconnected before components are disposed, so no property change reaches
				// controls that are being torn down.
				ConnectPropertyChangeForActions( false );
				if( components != null )
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// BeginInit and EndInit bracket all setup, so the grid and editors apply their settings
		/// together. Captions and layout come from the resources, and each column's FieldName names
		/// the job property it shows.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SchedulerDesignerView ) );
			designerViewControl = new DesignerViewControl();
			jobGrid = new PeldevioGridControl( components );
			jobGridView = new PeldevioGridCellSelectionView();
			nameColumn = new PeldevioGridColumn();
			periodColumn = new PeldevioGridColumn();
			schedulerPeriodRepositoryItemImageComboBox = new RepositoryItemImageComboBox();
			dateColumn = new PeldevioGridColumn();
			dateRepositoryItemDateEdit = new RepositoryItemDateEdit();
			timeColumn = new PeldevioGridColumn();
			timeRepositoryItemTimeEdit = new RepositoryItemTimeEdit();
			durationColumn = new PeldevioGridColumn();
			schedulerStatusColumn = new PeldevioGridColumn();
			globallyAvailableDataSourcesObserver = new GloballyAvailableDataSourcesObserver();
			dataConnectionGridCombobox = new DataConnectionGridCombobox();
			columnEnabled = new PeldevioGridColumn();
			enabledRepositoryItemCheckEdit = new RepositoryItemCheckEdit();
			startColumn = new PeldevioGridColumn();
			startRepositoryItemDateEdit = new RepositoryItemDateEdit();
			intervalHoursColumn = new PeldevioGridColumn();
			intervalRepositoryItemTimeEdit = new RepositoryItemTimeEdit();
			actionsColumn = new PeldevioGridColumn();
			actionsRepositoryItemActionButtonEdit = new RepositoryItemActionButtonEdit();
			repositoryItemTimeEdit = new RepositoryItemTimeEdit();
			( (ISupportInitialize)jobGrid ).BeginInit();
			( (ISupportInitialize)jobGridView ).BeginInit();
			( (ISupportInitialize)schedulerPeriodRepositoryItemImageComboBox ).BeginInit();
			( (ISupportInitialize)dateRepositoryItemDateEdit ).BeginInit();
			( (ISupportInitialize)dateRepositoryItemDateEdit.VistaTimeProperties ).BeginInit();
			( (ISupportInitialize)timeRepositoryItemTimeEdit ).BeginInit();
			( (ISupportInitialize)dataConnectionGridCombobox ).BeginInit();
			( (ISupportInitialize)enabledRepositoryItemCheckEdit ).BeginInit();
			( (ISupportInitialize)startRepositoryItemDateEdit ).BeginInit();
			( (ISupportInitialize)startRepositoryItemDateEdit.VistaTimeProperties ).BeginInit();
			( (ISupportInitialize)intervalRepositoryItemTimeEdit ).BeginInit();
			( (ISupportInitialize)actionsRepositoryItemActionButtonEdit ).BeginInit();
			( (ISupportInitialize)repositoryItemTimeEdit ).BeginInit();
			SuspendLayout();
			AutoScaleDimensions = CurrentAutoScaleDimensions;
			AutoScaleMode = AutoScaleMode.Font;
			// 
			// designerViewControl
			// 
			resources.ApplyResources( designerViewControl, "designerViewControl" );
			designerViewControl.DesignerBase = null;
			designerViewControl.DesignerViewSerializationManager = null;
			designerViewControl.GridControl = jobGrid;
			designerViewControl.Name = "designerViewControl";
			designerViewControl.ShowExtraButton = false;
			designerViewControl.ShowImportExportButtons = false;
			designerViewControl.ShowSettingsButton = false;
			// 
			// jobGrid
			// 
			jobGrid.AllowAddNewRow = true;
			jobGrid.AllowDeleteRow = true;
			jobGrid.AllowEditRow = true;
			jobGrid.AutoCommitAllRows = false;
			resources.ApplyResources( jobGrid, "jobGrid" );
			jobGrid.EmbeddedNavigator.Name = "";
			jobGrid.MainView = jobGridView;
			jobGrid.Name = "jobGrid";
			jobGrid.RepositoryItems.AddRange( new RepositoryItem[] {
				schedulerPeriodRepositoryItemImageComboBox,
				dateRepositoryItemDateEdit,
				timeRepositoryItemTimeEdit,
				repositoryItemTimeEdit,
				enabledRepositoryItemCheckEdit,
				startRepositoryItemDateEdit,
				intervalRepositoryItemTimeEdit,
				dataConnectionGridCombobox,
				actionsRepositoryItemActionButtonEdit } );
			jobGrid.ViewCollection.AddRange( new BaseView[] {
				jobGridView } );
			// 
			// jobGridView
			// 
			jobGridView.Appearance.EvenRow.BackColor = Color.FromArgb( 10, 0, 0, 0 );
			jobGridView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
			jobGridView.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
			jobGridView.Appearance.EvenRow.Options.UseBackColor = true;
			jobGridView.Appearance.FocusedCell.BackColor = Color.FromArgb( 51, 153, 255 );
			jobGridView.Appearance.FocusedCell.ForeColor = Color.FromArgb( 255, 255, 255 );
			jobGridView.Appearance.FocusedCell.Options.UseBackColor = true;
			jobGridView.Appearance.FocusedCell.Options.UseForeColor = true;
			jobGridView.Appearance.FocusedRow.ForeColor = Color.FromArgb( 255, 255, 255 );
			jobGridView.Appearance.FocusedRow.Options.UseBackColor = true;
			jobGridView.Appearance.FocusedRow.Options.UseForeColor = true;
			jobGridView.Appearance.SelectedRow.BackColor = Color.FromArgb( 51, 120, 215 );
			jobGridView.Appearance.SelectedRow.ForeColor = Color.FromArgb( 255, 255, 255 );
			jobGridView.Appearance.SelectedRow.Options.UseBackColor = true;
			jobGridView.Appearance.SelectedRow.Options.UseForeColor = true;
			jobGridView.AutoCommitAllRows = false;
			jobGridView.Columns.AddRange( new GridColumn[] {
				nameColumn,
				periodColumn,
				dateColumn,
				timeColumn,
				durationColumn,
				schedulerStatusColumn,
				columnEnabled,
				startColumn,
				intervalHoursColumn,
				actionsColumn } );
			jobGridView.FireSelectionDoneOnDoubleClick = false;
			jobGridView.GridControl = jobGrid;
			jobGridView.Name = "jobGridView";
			jobGridView.OptionsView.ColumnAutoWidth = false;
			jobGridView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
			// 
			// nameColumn
			// 
			resources.ApplyResources( nameColumn, "nameColumn" );
			nameColumn.CustomDataType = null;
			nameColumn.FieldName = "Name";
			nameColumn.Name = "nameColumn";
			nameColumn.SortMode = ColumnSortMode.Custom;
			// 
			// periodColumn
			// 
			resources.ApplyResources( periodColumn, "periodColumn" );
			periodColumn.ColumnEdit = schedulerPeriodRepositoryItemImageComboBox;
			periodColumn.CustomDataType = null;
			periodColumn.FieldName = "Period";
			periodColumn.Name = "periodColumn";
			// 
			// schedulerPeriodRepositoryItemImageComboBox
			// 
			resources.ApplyResources( schedulerPeriodRepositoryItemImageComboBox, "schedulerPeriodRepositoryItemImageComboBox" );
			schedulerPeriodRepositoryItemImageComboBox.Buttons.AddRange( new EditorButton[] {
				new EditorButton( ButtonPredefines.Combo ) } );
			schedulerPeriodRepositoryItemImageComboBox.Name = "schedulerPeriodRepositoryItemImageComboBox";
			// 
			// dateColumn
			// 
			resources.ApplyResources( dateColumn, "dateColumn" );
			dateColumn.ColumnEdit = dateRepositoryItemDateEdit;
			dateColumn.CustomDataType = null;
			dateColumn.FieldName = "Date";
			dateColumn.Name = "dateColumn";
			// 
			// dateRepositoryItemDateEdit
			// 
			resources.ApplyResources( dateRepositoryItemDateEdit, "dateRepositoryItemDateEdit" );
			dateRepositoryItemDateEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton( ButtonPredefines.Combo ) } );
			dateRepositoryItemDateEdit.Name = "dateRepositoryItemDateEdit";
			dateRepositoryItemDateEdit.AllowNullInput = DefaultBoolean.False;
			dateRepositoryItemDateEdit.VistaTimeProperties.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			// 
			// timeColumn
			// 
			resources.ApplyResources( timeColumn, "timeColumn" );
			timeColumn.ColumnEdit = timeRepositoryItemTimeEdit;
			timeColumn.CustomDataType = null;
			timeColumn.DisplayFormat.FormatString = "t";
			timeColumn.DisplayFormat.FormatType = FormatType.DateTime;
			timeColumn.FieldName = "Time";
			timeColumn.Name = "timeColumn";
			// 
			// timeRepositoryItemTimeEdit
			// 
			resources.ApplyResources( timeRepositoryItemTimeEdit, "timeRepositoryItemTimeEdit" );
			timeRepositoryItemTimeEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			timeRepositoryItemTimeEdit.DisplayFormat.FormatString = "T";
			timeRepositoryItemTimeEdit.DisplayFormat.FormatType = FormatType.DateTime;
			timeRepositoryItemTimeEdit.Name = "timeRepositoryItemTimeEdit";
			timeRepositoryItemTimeEdit.AllowNullInput = DefaultBoolean.False;
			// 
			// durationColumn
			// 
			resources.ApplyResources( durationColumn, "durationColumn" );
			durationColumn.CustomDataType = null;
			durationColumn.FieldName = "Duration";
			durationColumn.Name = "durationColumn";
			// 
			// schedulerStatusColumn
			// 
			resources.ApplyResources( schedulerStatusColumn, "schedulerStatusColumn" );
			schedulerStatusColumn.ColumnEdit = dataConnectionGridCombobox;
			schedulerStatusColumn.CustomDataType = null;
			schedulerStatusColumn.FieldName = "Status";
			schedulerStatusColumn.Name = "schedulerStatusColumn";
			// 
			// dataConnectionGridCombobox
			// 
			resources.ApplyResources( dataConnectionGridCombobox, "dataConnectionGridCombobox" );
			dataConnectionGridCombobox.Buttons.AddRange( new EditorButton[] {
				new EditorButton( ButtonPredefines.Combo ) } );
			dataConnectionGridCombobox.CloseOnLostFocus = false;
			dataConnectionGridCombobox.CloseOnOuterMouseClick = false;
			dataConnectionGridCombobox.Name = "dataConnectionGridCombobox";
			dataConnectionGridCombobox.TextEditStyle = TextEditStyles.Standard;
			dataConnectionGridCombobox.DataSourcesObserver = globallyAvailableDataSourcesObserver;
			// 
			// columnEnabled
			// 
			resources.ApplyResources( columnEnabled, "columnEnabled" );
			columnEnabled.ColumnEdit = enabledRepositoryItemCheckEdit;
			columnEnabled.CustomDataType = null;
			columnEnabled.FieldName = "Enabled";
			columnEnabled.Name = "columnEnabled";
			// 
			// enabledRepositoryItemCheckEdit
			// 
			resources.ApplyResources( enabledRepositoryItemCheckEdit, "enabledRepositoryItemCheckEdit" );
			enabledRepositoryItemCheckEdit.Name = "enabledRepositoryItemCheckEdit";
			// 
			// startColumn
			// 
			resources.ApplyResources( startColumn, "startColumn" );
			startColumn.ColumnEdit = startRepositoryItemDateEdit;
			startColumn.CustomDataType = null;
			startColumn.FieldName = "Start";
			startColumn.Name = "startColumn";
			// 
			// startRepositoryItemDateEdit
			// 
			resources.ApplyResources( startRepositoryItemDateEdit, "startRepositoryItemDateEdit" );
			startRepositoryItemDateEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton( ButtonPredefines.Combo ) } );
			startRepositoryItemDateEdit.Name = "startRepositoryItemDateEdit";
			startRepositoryItemDateEdit.VistaTimeProperties.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			startRepositoryItemDateEdit.AllowNullInput = DefaultBoolean.False;
			// 
			// intervalHoursColumn
			// 
			resources.ApplyResources( intervalHoursColumn, "intervalHoursColumn" );
			intervalHoursColumn.ColumnEdit = intervalRepositoryItemTimeEdit;
			intervalHoursColumn.CustomDataType = null;
			intervalHoursColumn.DisplayFormat.FormatString = "t";
			intervalHoursColumn.DisplayFormat.FormatType = FormatType.DateTime;
			intervalHoursColumn.FieldName = "IntervalHours";
			intervalHoursColumn.Name = "intervalHoursColumn";
			// 
			// intervalRepositoryItemTimeEdit
			// 
			resources.ApplyResources( intervalRepositoryItemTimeEdit, "intervalRepositoryItemTimeEdit" );
			intervalRepositoryItemTimeEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			intervalRepositoryItemTimeEdit.DisplayFormat.FormatString = "T";
			intervalRepositoryItemTimeEdit.DisplayFormat.FormatType = FormatType.DateTime;
			intervalRepositoryItemTimeEdit.Name = "intervalRepositoryItemTimeEdit";
			intervalRepositoryItemTimeEdit.AllowNullInput = DefaultBoolean.False;
			// 
			// actionsColumn
			// 
			resources.ApplyResources( actionsColumn, "actionsColumn" );
			actionsColumn.ColumnEdit = actionsRepositoryItemActionButtonEdit;
			actionsColumn.CustomDataType = null;
			actionsColumn.FieldName = "Actions";
			actionsColumn.Name = "actionsColumn";
			// 
			// actionsRepositoryItemActionButtonEdit
			// 
			resources.ApplyResources( actionsRepositoryItemActionButtonEdit, "actionsRepositoryItemActionButtonEdit" );
			actionsRepositoryItemActionButtonEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			actionsRepositoryItemActionButtonEdit.Name = "actionsRepositoryItemActionButtonEdit";
			actionsRepositoryItemActionButtonEdit.TextEditStyle = TextEditStyles.HideTextEditor;
			// 
			// repositoryItemTimeEdit
			// 
			resources.ApplyResources( repositoryItemTimeEdit, "repositoryItemTimeEdit" );
			repositoryItemTimeEdit.Buttons.AddRange( new EditorButton[] {
				new EditorButton() } );
			repositoryItemTimeEdit.DisplayFormat.FormatString = "T";
			repositoryItemTimeEdit.DisplayFormat.FormatType = FormatType.DateTime;
			repositoryItemTimeEdit.Name = "repositoryItemTimeEdit";
			repositoryItemTimeEdit.AllowNullInput = DefaultBoolean.False;
			// 
			// SchedulerDesignerView
			// 
			resources.ApplyResources( this, "$this" );
			Controls.Add( jobGrid );
			Controls.Add( designerViewControl );
			Name = "SchedulerDesignerView";
			Controls.SetChildIndex( designerViewControl, 0 );
			Controls.SetChildIndex( jobGrid, 0 );
			( (ISupportInitialize)jobGrid ).EndInit();
			( (ISupportInitialize)jobGridView ).EndInit();
			( (ISupportInitialize)schedulerPeriodRepositoryItemImageComboBox ).EndInit();
			( (ISupportInitialize)dateRepositoryItemDateEdit.VistaTimeProperties ).EndInit();
			( (ISupportInitialize)dateRepositoryItemDateEdit ).EndInit();
			( (ISupportInitialize)timeRepositoryItemTimeEdit ).EndInit();
			( (ISupportInitialize)dataConnectionGridCombobox ).EndInit();
			( (ISupportInitialize)enabledRepositoryItemCheckEdit ).EndInit();
			( (ISupportInitialize)startRepositoryItemDateEdit.VistaTimeProperties ).EndInit();
			( (ISupportInitialize)startRepositoryItemDateEdit ).EndInit();
			( (ISupportInitialize)intervalRepositoryItemTimeEdit ).EndInit();
			( (ISupportInitialize)actionsRepositoryItemActionButtonEdit ).EndInit();
			( (ISupportInitialize)repositoryItemTimeEdit ).EndInit();
			ResumeLayout( false );
			PerformLayout();
		}

		#endregion
	}
}
