// Stand-in for DevExpress.XtraGrid.Views (DevExpress.XtraGrid.dll): the views that lay a grid's columns over the DataGridView, read and write row values, and raise the view events from the DataGridView's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Collections;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
	public class BaseContainerValidateEditorEventArgs : EventArgs
	{
		public BaseContainerValidateEditorEventArgs( object value ) { Value = value; }
		public object Value { get; set; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; } = string.Empty;
	}
	public delegate void BaseContainerValidateEditorEventHandler( object sender, BaseContainerValidateEditorEventArgs e );
}

namespace DevExpress.XtraGrid.Views.Base
{
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }
	public enum ScrollVisibility { Never, Always, Auto }

	public class CustomDrawEventArgs : EventArgs
	{
		public CustomDrawEventArgs( Graphics graphics, Rectangle bounds, AppearanceObject appearance ) { Graphics = graphics; Bounds = bounds; Appearance = appearance; }
		public Graphics Graphics { get; }
		public Rectangle Bounds { get; }
		public AppearanceObject Appearance { get; }
		public bool Handled { get; set; }
		/// <summary>Draws the cell as the grid would.</summary>
		public virtual void DefaultDraw() { }
	}

	public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
	{
		readonly DataGridViewCellPaintingEventArgs paint;
		internal RowCellCustomDrawEventArgs( DataGridViewCellPaintingEventArgs paint, int rowHandle, GridColumn column, object cellValue, string displayText, AppearanceObject appearance )
			: base( paint.Graphics, paint.CellBounds, appearance )
		{ this.paint = paint; RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object CellValue { get; }
		public string DisplayText { get; set; }
		public override void DefaultDraw() { paint.Paint( paint.CellBounds, DataGridViewPaintParts.All ); Handled = true; }
	}
	public delegate void RowCellCustomDrawEventHandler( object sender, RowCellCustomDrawEventArgs e );

	public class CellValueChangedEventArgs : EventArgs
	{
		public CellValueChangedEventArgs( int rowHandle, GridColumn column, object value ) { RowHandle = rowHandle; Column = column; Value = value; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object Value { get; }
	}
	public delegate void CellValueChangedEventHandler( object sender, CellValueChangedEventArgs e );

	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs( int prevFocusedRowHandle, int focusedRowHandle ) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
		public int PrevFocusedRowHandle { get; }
		public int FocusedRowHandle { get; }
	}
	public delegate void FocusedRowChangedEventHandler( object sender, FocusedRowChangedEventArgs e );

	public class FocusedColumnChangedEventArgs : EventArgs
	{
		public FocusedColumnChangedEventArgs( GridColumn prevFocusedColumn, GridColumn focusedColumn ) { PrevFocusedColumn = prevFocusedColumn; FocusedColumn = focusedColumn; }
		public GridColumn PrevFocusedColumn { get; }
		public GridColumn FocusedColumn { get; }
	}
	public delegate void FocusedColumnChangedEventHandler( object sender, FocusedColumnChangedEventArgs e );

	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		public CustomColumnDisplayTextEventArgs( GridColumn column, object value, string displayText, int listSourceRowIndex ) { Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex; }
		public GridColumn Column { get; }
		public object Value { get; }
		public string DisplayText { get; set; }
		public int ListSourceRowIndex { get; }
		public int GroupRowHandle => 0;
	}
	public delegate void CustomColumnDisplayTextEventHandler( object sender, CustomColumnDisplayTextEventArgs e );

	public class CustomColumnDataEventArgs : EventArgs
	{
		public CustomColumnDataEventArgs( GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData ) { Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData; }
		public GridColumn Column { get; }
		public int ListSourceRowIndex { get; }
		public object Row { get; }
		public object Value { get; set; }
		public bool IsGetData { get; }
		public bool IsSetData => !IsGetData;
	}
	public delegate void CustomColumnDataEventHandler( object sender, CustomColumnDataEventArgs e );

	public class CustomColumnSortEventArgs : EventArgs
	{
		public CustomColumnSortEventArgs( GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, ColumnSortOrder sortOrder )
		{ Column = column; Value1 = value1; Value2 = value2; ListSourceRowIndex1 = listSourceRowIndex1; ListSourceRowIndex2 = listSourceRowIndex2; SortOrder = sortOrder; }
		public GridColumn Column { get; }
		public object Value1 { get; }
		public object Value2 { get; }
		public int ListSourceRowIndex1 { get; }
		public int ListSourceRowIndex2 { get; }
		public ColumnSortOrder SortOrder { get; }
		public int Result { get; set; }
		public bool Handled { get; set; }
		public object RowObject1 { get; internal set; }
		public object RowObject2 { get; internal set; }
	}
	public delegate void CustomColumnSortEventHandler( object sender, CustomColumnSortEventArgs e );

	public class DragObjectDropEventArgs : EventArgs
	{
		public DragObjectDropEventArgs( object dragObject, object dropInfo ) { DragObject = dragObject; DropInfo = dropInfo; }
		public object DragObject { get; }
		public object DropInfo { get; }
	}
	public delegate void DragObjectDropEventHandler( object sender, DragObjectDropEventArgs e );

	public class InitNewRowEventArgs : EventArgs
	{
		public InitNewRowEventArgs( int rowHandle ) { RowHandle = rowHandle; }
		public int RowHandle { get; }
	}
	public delegate void InitNewRowEventHandler( object sender, InitNewRowEventArgs e );

	public class ColumnViewOptionsSelection
	{
		public bool MultiSelect { get; set; }
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool EnableAppearanceFocusedRow { get; set; } = true;
		public bool EnableAppearanceHideSelection { get; set; } = true;
		public GridMultiSelectMode MultiSelectMode { get; set; }
		public bool InvertSelection { get; set; }
	}

	public class ColumnViewOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public bool ReadOnly { get; set; }
		public bool AllowAddRows { get; set; }
		public bool AllowDeleteRows { get; set; }
		public bool AutoPopulateColumns { get; set; } = true;
		public bool FocusLeaveOnTab { get; set; }
		public EditorShowMode EditorShowMode { get; set; }
	}

	public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

	public class ColumnViewOptionsFilter
	{
		public bool AllowFilter { get; set; } = true;
		public bool AllowColumnMRUFilterList { get; set; } = true;
		public bool AllowMRUFilterList { get; set; } = true;
	}

	public class ColumnViewOptionsCustomization
	{
		public bool AllowSort { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowColumnResizing { get; set; } = true;
		public bool AllowGroup { get; set; } = true;
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool AllowBandMoving { get; set; } = true;
		public bool AllowBandResizing { get; set; } = true;
		public bool AllowChangeColumnParent { get; set; }
	}

	public class ViewFilter
	{
		public string Expression { get; set; } = string.Empty;
		public bool IsEmpty => string.IsNullOrEmpty( Expression );
		public void Clear() => Expression = string.Empty;
	}

	/// <summary>A view of a grid: owns nothing but its grid, name, update lock and layout persistence.</summary>
	public class BaseView : Component, ISupportInitialize
	{
		protected int updateCount;
		public GridControl GridControl { get; set; }
		public string Name { get; set; } = string.Empty;
		public string ViewCaption { get; set; }
		public object Tag { get; set; }
		public BaseView ParentView { get; internal set; }
		public BaseView SourceView { get; internal set; }
		public bool IsDetailView => ParentView != null;
		public bool IsInitialized { get; private set; } = true;
		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event MouseEventHandler MouseDown;
		public event MouseEventHandler MouseUp;
		public event KeyEventHandler KeyDown;
		public event EventHandler Layout;

		DataGridView attachedGrid;

		internal virtual void Attach( GridControl grid )
		{
			GridControl = grid;
			if( attachedGrid == grid.Grid ) return;
			attachedGrid = grid.Grid;
			grid.Grid.Click += ( s, e ) => Click?.Invoke( this, e );
			grid.Grid.DoubleClick += ( s, e ) => DoubleClick?.Invoke( this, e );
			grid.Grid.MouseDown += ( s, e ) => MouseDown?.Invoke( this, e );
			grid.Grid.MouseUp += OnGridMouseUp;
			grid.Grid.KeyDown += ( s, e ) => KeyDown?.Invoke( this, e );
		}

		internal virtual void Detach() { }

		protected virtual void OnGridMouseUp( object sender, MouseEventArgs e ) => MouseUp?.Invoke( this, e );

		/// <summary>Gives the grid the view lies over the input focus.</summary>
		public bool Focus() => GridControl != null && GridControl.Focus();
		public virtual void BeginInit() => IsInitialized = false;
		public virtual void EndInit() { IsInitialized = true; GridControl?.RefreshDataSource(); }
		public virtual void BeginUpdate() => updateCount++;
		public virtual void EndUpdate() { if( updateCount > 0 && --updateCount == 0 ) LayoutChanged(); }
		public virtual void BeginDataUpdate() => BeginUpdate();
		public virtual void EndDataUpdate() => EndUpdate();
		public bool IsUpdateLocked => updateCount > 0;

		/// <summary>Lays the view's columns over the grid again.</summary>
		public virtual void LayoutChanged() { if( updateCount == 0 ) { GridControl?.RefreshDataSource(); Layout?.Invoke( this, EventArgs.Empty ); } }
		public virtual void RefreshData() => LayoutChanged();
		public virtual void Invalidate() => GridControl?.Grid.Invalidate();

		public virtual void SaveLayoutToStream( Stream stream ) { }
		public virtual void RestoreLayoutFromStream( Stream stream ) { }
		public void SaveLayoutToXml( string path ) { using( var s = File.Create( path ) ) SaveLayoutToStream( s ); }
		public void RestoreLayoutFromXml( string path ) { if( File.Exists( path ) ) using( var s = File.OpenRead( path ) ) RestoreLayoutFromStream( s ); }
	}

	/// <summary>A view with columns: binds the DataGridView to the grid's data source and maps row handles (grid row indexes) to the rows.</summary>
	public class ColumnView : BaseView
	{
		bool binding;
		int focusedRowHandle = GridControl.InvalidRowHandle;
		GridColumn focusedColumn;
		DataGridView boundGrid;

		public ColumnView() { Columns = CreateColumnCollection(); }
		protected virtual GridColumnCollection CreateColumnCollection() => new GridColumnCollection( this );

		public GridColumnCollection Columns { get; }
		public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
		public ColumnViewOptionsSelection OptionsSelection { get; } = new ColumnViewOptionsSelection();
		public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
		public ColumnViewOptionsFilter OptionsFilter { get; } = new ColumnViewOptionsFilter();
		public ColumnViewOptionsCustomization OptionsCustomization { get; } = new ColumnViewOptionsCustomization();
		public string ActiveFilterString { get => ActiveFilter.Expression; set => ActiveFilter.Expression = value ?? string.Empty; }
		public ViewFilter ActiveFilter { get; } = new ViewFilter();
		public ColumnSortInfoCollection SortInfo { get; } = new ColumnSortInfoCollection();
		public bool ActiveFilterEnabled { get; set; } = true;

		public event CancelEventHandler ShowingEditor;
		public event EventHandler ShownEditor;
		public event EventHandler HiddenEditor;
		public event CellValueChangedEventHandler CellValueChanged;
		public event CellValueChangedEventHandler CellValueChanging;
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event FocusedColumnChangedEventHandler FocusedColumnChanged;
		public event Data.SelectionChangedEventHandler SelectionChanged;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		public event CustomColumnDataEventHandler CustomUnboundColumnData;
		public event CustomColumnSortEventHandler CustomColumnSort;
		public event BaseContainerValidateEditorEventHandler ValidatingEditor;
		public event InitNewRowEventHandler InitNewRow;
		public event EventHandler ColumnFilterChanged;
		public event EventHandler DataSourceChanged;
		public event EventHandler ColumnChanged;
		public event DragObjectDropEventHandler DragObjectDrop;
		internal void RaiseDragObjectDrop( object dragObject, object dropInfo ) => DragObjectDrop?.Invoke( this, new DragObjectDropEventArgs( dragObject, dropInfo ) );

		protected DataGridView Grid => GridControl?.Grid;

		/// <summary>The rows of the grid's data source.</summary>
		protected IList DataRows => GridControl?.DataList;

		public object DataSource => GridControl?.DataSource;

		/// <summary>Removes the error texts left on the rows and cells.</summary>
		public void ClearColumnErrors()
		{
			if( Grid == null ) return;
			foreach( DataGridViewRow row in Grid.Rows )
			{
				row.ErrorText = string.Empty;
				foreach( DataGridViewCell cell in row.Cells ) cell.ErrorText = string.Empty;
			}
		}

		internal override void Attach( GridControl grid )
		{
			base.Attach( grid );
			var g = grid.Grid;
			if( boundGrid == g ) return;
			boundGrid = g;
			g.CellFormatting += OnCellFormatting;
			g.CellParsing += OnCellParsing;
			g.CellPainting += OnCellPainting;
			g.CellBeginEdit += OnCellBeginEdit;
			g.CellEndEdit += ( s, e ) => HiddenEditor?.Invoke( this, EventArgs.Empty );
			g.EditingControlShowing += ( s, e ) => ShownEditor?.Invoke( this, EventArgs.Empty );
			g.CellValidating += OnCellValidating;
			g.CellValueChanged += OnCellValueChanged;
			g.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
			g.CurrentCellChanged += OnCurrentCellChanged;
			g.SelectionChanged += ( s, e ) => { if( !binding ) SelectionChanged?.Invoke( this, new Data.SelectionChangedEventArgs( CollectionChangeAction.Refresh, GridControl.InvalidRowHandle ) ); };
			g.CellDoubleClick += OnCellDoubleClick;
			g.DataError += ( s, e ) => e.ThrowException = false;
		}

		internal void OnColumnsChanged() { if( updateCount == 0 && IsInitialized ) GridControl?.RefreshDataSource(); }
		internal void OnColumnChanged( GridColumn column ) { OnColumnsChanged(); ColumnChanged?.Invoke( column, EventArgs.Empty ); }

		protected virtual IEnumerable<GridColumn> VisibleColumnsInOrder => Columns.Where( c => c.Visible ).OrderBy( c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex ).ThenBy( c => Columns.IndexOf( c ) );
		public IList<GridColumn> VisibleColumns => VisibleColumnsInOrder.ToList();

		/// <summary>Makes one DataGridView column per visible column, bound to its field, edited by its repository item, then shows the data source.</summary>
		internal void BindGrid()
		{
			var g = Grid;
			if( g == null || !IsInitialized ) return;
			binding = true;
			try
			{
				g.DataSource = null;
				g.Columns.Clear();
				foreach( var column in VisibleColumnsInOrder )
				{
					var edit = column.ColumnEdit;
					var gridColumn = edit?.CreateGridColumn() ?? new DataGridViewTextBoxColumn();
					gridColumn.Name = string.IsNullOrEmpty( column.Name ) ? column.FieldName : column.Name;
					gridColumn.HeaderText = string.IsNullOrEmpty( column.Caption ) ? column.FieldName : column.Caption;
					gridColumn.DataPropertyName = column.IsUnbound ? string.Empty : column.FieldName;
					gridColumn.Width = Math.Max( column.MinWidth, column.Width );
					gridColumn.MinimumWidth = Math.Max( 2, column.MinWidth );
					gridColumn.ReadOnly = gridColumn.ReadOnly || column.OptionsColumn.ReadOnly || !column.OptionsColumn.AllowEdit || !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || ( edit?.ReadOnly ?? false );
					gridColumn.SortMode = column.OptionsColumn.AllowSort != DefaultBoolean.False && OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
					gridColumn.Resizable = column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
					gridColumn.ToolTipText = column.ToolTip;
					column.AppearanceCell.ApplyTo( gridColumn.DefaultCellStyle );
					gridColumn.Tag = column;
					g.Columns.Add( gridColumn );
				}
				ConfigureGrid( g );
				if( GridControl.DataSource != null ) { g.DataMember = GridControl.DataMember; g.DataSource = GridControl.DataSource; }
			}
			finally { binding = false; }
			DataSourceChanged?.Invoke( this, EventArgs.Empty );
		}

		/// <summary>Sets the DataGridView's own options from the view's.</summary>
		protected virtual void ConfigureGrid( DataGridView g )
		{
			g.MultiSelect = OptionsSelection.MultiSelect;
			g.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
			g.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
		}

		internal Type GetFieldType( string fieldName )
		{
			var list = DataRows;
			var props = list != null ? ListBindingHelper.GetListItemProperties( list ) : null;
			return props?.Find( fieldName, true )?.PropertyType;
		}

		protected GridColumn ColumnOf( int gridColumnIndex ) => gridColumnIndex >= 0 && Grid != null && gridColumnIndex < Grid.Columns.Count ? Grid.Columns[ gridColumnIndex ].Tag as GridColumn : null;
		protected int GridIndexOf( GridColumn column ) => Grid?.Columns.Cast<DataGridViewColumn>().FirstOrDefault( c => c.Tag == column )?.Index ?? -1;

		public int RowCount => Grid?.Rows.Count ?? 0;
		public int DataRowCount => RowCount;
		public bool IsValidRowHandle( int rowHandle ) => rowHandle >= 0 && rowHandle < RowCount;
		public bool IsNewItemRow( int rowHandle ) => rowHandle == GridControl.NewItemRowHandle || ( IsValidRowHandle( rowHandle ) && Grid.Rows[ rowHandle ].IsNewRow );
		public bool IsDataRow( int rowHandle ) => IsValidRowHandle( rowHandle ) && !IsNewItemRow( rowHandle );

		/// <summary>The row object shown at the row handle.</summary>
		public virtual object GetRow( int rowHandle ) => IsValidRowHandle( rowHandle ) ? Grid.Rows[ rowHandle ].DataBoundItem : null;
		public object GetFocusedRow() => GetRow( FocusedRowHandle );
		public int GetDataSourceRowIndex( int rowHandle ) { var row = GetRow( rowHandle ); return row == null ? -1 : DataRows?.IndexOf( row ) ?? -1; }

		/// <summary>The row handle showing the data source's row at the index.</summary>
		public int GetRowHandle( int dataSourceIndex )
		{
			var list = DataRows;
			if( list == null || dataSourceIndex < 0 || dataSourceIndex >= list.Count ) return GridControl.InvalidRowHandle;
			var row = list[ dataSourceIndex ];
			for( int i = 0; i < RowCount; i++ ) if( ReferenceEquals( Grid.Rows[ i ].DataBoundItem, row ) ) return i;
			return GridControl.InvalidRowHandle;
		}

		/// <summary>The first row handle from <paramref name="startRowHandle"/> whose field holds the value.</summary>
		public int LocateByValue( int startRowHandle, GridColumn column, object value )
		{
			for( int i = Math.Max( 0, startRowHandle ); i < RowCount; i++ )
				if( Equals( GetRowCellValue( i, column ), value ) ) return i;
			return GridControl.InvalidRowHandle;
		}
		public int LocateByValue( string fieldName, object value ) => LocateByValue( 0, Columns.ColumnByFieldName( fieldName ) ?? new GridColumn { FieldName = fieldName }, value );

		/// <summary>The value of the row's field the column shows (unbound columns ask CustomUnboundColumnData).</summary>
		public object GetRowCellValue( int rowHandle, GridColumn column )
		{
			var row = GetRow( rowHandle );
			if( row == null || column == null ) return null;
			if( column.IsUnbound )
			{
				var args = new CustomColumnDataEventArgs( column, GetDataSourceRowIndex( rowHandle ), row, null, true );
				CustomUnboundColumnData?.Invoke( this, args );
				return args.Value;
			}
			return ReadField( row, column.FieldName );
		}
		public object GetRowCellValue( int rowHandle, string fieldName ) => GetRowCellValue( rowHandle, Columns.ColumnByFieldName( fieldName ) ?? new GridColumn { FieldName = fieldName } );
		public object GetFocusedRowCellValue( GridColumn column ) => GetRowCellValue( FocusedRowHandle, column );
		public object GetFocusedRowCellValue( string fieldName ) => GetRowCellValue( FocusedRowHandle, fieldName );
		public object GetListSourceRowCellValue( int listSourceRowIndex, string fieldName )
		{
			var list = DataRows;
			return list != null && listSourceRowIndex >= 0 && listSourceRowIndex < list.Count ? ReadField( list[ listSourceRowIndex ], fieldName ) : null;
		}

		static object ReadField( object row, string fieldName )
		{
			if( string.IsNullOrEmpty( fieldName ) ) return null;
			object current = row;
			foreach( var part in fieldName.Split( '.' ) )
			{
				if( current == null ) return null;
				var property = TypeDescriptor.GetProperties( current ).Find( part, false );
				if( property == null ) return null;
				current = property.GetValue( current );
			}
			return current;
		}

		/// <summary>Writes the value into the row's field the column shows (unbound columns hand it to CustomUnboundColumnData), then raises CellValueChanged.</summary>
		public bool SetRowCellValue( int rowHandle, GridColumn column, object value )
		{
			var row = GetRow( rowHandle );
			if( row == null || column == null ) return false;
			CellValueChanging?.Invoke( this, new CellValueChangedEventArgs( rowHandle, column, value ) );
			if( column.IsUnbound )
				CustomUnboundColumnData?.Invoke( this, new CustomColumnDataEventArgs( column, GetDataSourceRowIndex( rowHandle ), row, value, false ) );
			else
			{
				var property = TypeDescriptor.GetProperties( row ).Find( column.FieldName, false );
				if( property == null || property.IsReadOnly ) return false;
				property.SetValue( row, value == null || property.PropertyType.IsInstanceOfType( value ) ? value : Convert.ChangeType( value, Nullable.GetUnderlyingType( property.PropertyType ) ?? property.PropertyType ) );
			}
			Grid?.InvalidateRow( rowHandle );
			CellValueChanged?.Invoke( this, new CellValueChangedEventArgs( rowHandle, column, value ) );
			return true;
		}
		public bool SetRowCellValue( int rowHandle, string fieldName, object value ) => SetRowCellValue( rowHandle, Columns.ColumnByFieldName( fieldName ) ?? new GridColumn { FieldName = fieldName }, value );
		public bool SetFocusedRowCellValue( GridColumn column, object value ) => SetRowCellValue( FocusedRowHandle, column, value );
		public bool SetFocusedRowCellValue( string fieldName, object value ) => SetRowCellValue( FocusedRowHandle, fieldName, value );
		public object FocusedValue => focusedColumn != null ? GetRowCellValue( FocusedRowHandle, focusedColumn ) : null;

		/// <summary>The text the cell shows: the editor's display text, then CustomColumnDisplayText.</summary>
		public string GetRowCellDisplayText( int rowHandle, GridColumn column ) => GetDisplayText( column, GetRowCellValue( rowHandle, column ), GetDataSourceRowIndex( rowHandle ) );
		public string GetRowCellDisplayText( int rowHandle, string fieldName ) => GetRowCellDisplayText( rowHandle, Columns.ColumnByFieldName( fieldName ) );

		protected string GetDisplayText( GridColumn column, object value, int listSourceRowIndex )
		{
			if( column == null ) return value?.ToString() ?? string.Empty;
			string text = column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText( value ) : ( column.DisplayFormat.FormatType != FormatType.None ? column.DisplayFormat.GetDisplayText( value ) : value?.ToString() ?? string.Empty );
			var args = new CustomColumnDisplayTextEventArgs( column, value, text, listSourceRowIndex );
			CustomColumnDisplayText?.Invoke( this, args );
			return args.DisplayText;
		}

		public int FocusedRowHandle
		{
			get => Grid?.CurrentCell != null ? Grid.CurrentCell.RowIndex : focusedRowHandle;
			set
			{
				int previous = FocusedRowHandle;
				focusedRowHandle = value;
				var g = Grid;
				if( g != null && IsValidRowHandle( value ) )
				{
					int columnIndex = g.CurrentCell?.ColumnIndex ?? g.Columns.Cast<DataGridViewColumn>().FirstOrDefault( c => c.Visible )?.Index ?? -1;
					if( columnIndex >= 0 ) g.CurrentCell = g.Rows[ value ].Cells[ columnIndex ];
				}
				if( previous != value && ( g == null || g.CurrentCell == null ) ) FocusedRowChanged?.Invoke( this, new FocusedRowChangedEventArgs( previous, value ) );
			}
		}

		public GridColumn FocusedColumn
		{
			get => ColumnOf( Grid?.CurrentCell?.ColumnIndex ?? -1 ) ?? focusedColumn;
			set
			{
				focusedColumn = value;
				var g = Grid;
				int index = GridIndexOf( value );
				if( g != null && index >= 0 && IsValidRowHandle( FocusedRowHandle ) ) g.CurrentCell = g.Rows[ FocusedRowHandle ].Cells[ index ];
			}
		}

		public void MoveFirst() => FocusedRowHandle = 0;
		public void MoveLast() => FocusedRowHandle = RowCount - 1;
		public void MoveNext() { if( FocusedRowHandle + 1 < RowCount ) FocusedRowHandle++; }
		public void MovePrev() { if( FocusedRowHandle > 0 ) FocusedRowHandle--; }

		public int SelectedRowsCount => GetSelectedRows().Length;

		/// <summary>The handles of the rows that hold a selected cell (or the focused row).</summary>
		public int[] GetSelectedRows()
		{
			var g = Grid;
			if( g == null ) return new int[ 0 ];
			var rows = g.SelectedCells.Cast<DataGridViewCell>().Select( c => c.RowIndex ).Concat( g.SelectedRows.Cast<DataGridViewRow>().Select( r => r.Index ) ).Distinct().OrderBy( i => i ).ToArray();
			return rows.Length > 0 || g.CurrentCell == null ? rows : new[] { g.CurrentCell.RowIndex };
		}

		public virtual void SelectRow( int rowHandle ) { if( IsValidRowHandle( rowHandle ) ) Grid.Rows[ rowHandle ].Selected = true; }
		public virtual void UnselectRow( int rowHandle ) { if( IsValidRowHandle( rowHandle ) ) { Grid.Rows[ rowHandle ].Selected = false; foreach( DataGridViewCell c in Grid.Rows[ rowHandle ].Cells ) c.Selected = false; } }
		public bool IsRowSelected( int rowHandle ) => GetSelectedRows().Contains( rowHandle );
		public void SelectAll() => Grid?.SelectAll();
		public void ClearSelection() => Grid?.ClearSelection();
		public void SelectRange( int startRowHandle, int endRowHandle ) { for( int i = Math.Min( startRowHandle, endRowHandle ); i <= Math.Max( startRowHandle, endRowHandle ); i++ ) SelectRow( i ); }

		/// <summary>Removes the row's object from the data source.</summary>
		public virtual void DeleteRow( int rowHandle )
		{
			var row = GetRow( rowHandle );
			var list = DataRows;
			if( row != null && list != null && !list.IsReadOnly && !list.IsFixedSize ) list.Remove( row );
		}

		public virtual void DeleteSelectedRows()
		{
			foreach( var row in GetSelectedRows().Select( GetRow ).Where( r => r != null ).ToList() )
			{
				var list = DataRows;
				if( list != null && !list.IsReadOnly && !list.IsFixedSize ) list.Remove( row );
			}
		}

		/// <summary>Adds a new object to the data source (IBindingList.AddNew) and focuses its row.</summary>
		public virtual void AddNewRow()
		{
			var source = GridControl?.DataSource;
			object added = source is BindingSource bs ? bs.AddNew() : ( DataRows as IBindingList )?.AddNew();
			if( added == null ) return;
			var handle = GetRowHandle( DataRows.IndexOf( added ) );
			FocusedRowHandle = handle;
			InitNewRow?.Invoke( this, new InitNewRowEventArgs( handle ) );
		}

		public bool UpdateCurrentRow() { Grid?.EndEdit(); ( GridControl?.DataSource as BindingSource )?.EndEdit(); return true; }
		public void CancelUpdateCurrentRow() { Grid?.CancelEdit(); ( GridControl?.DataSource as BindingSource )?.CancelEdit(); }
		public bool PostEditor() => Grid?.EndEdit() ?? true;
		public void CloseEditor() => Grid?.EndEdit();
		public void HideEditor() => Grid?.CancelEdit();
		public void ShowEditor() => Grid?.BeginEdit( true );
		public bool IsEditing => Grid?.IsCurrentCellInEditMode ?? false;
		public object EditingValue { get => Grid?.EditingControl is IDataGridViewEditingControl c ? c.EditingControlFormattedValue : Grid?.CurrentCell?.Value; set { if( Grid?.CurrentCell != null ) Grid.CurrentCell.Value = value; } }
		public Control ActiveEditor => Grid?.EditingControl;

		public void RefreshRow( int rowHandle ) { if( IsValidRowHandle( rowHandle ) ) Grid.InvalidateRow( rowHandle ); }
		public void RefreshRowCell( int rowHandle, GridColumn column ) { int i = GridIndexOf( column ); if( i >= 0 && IsValidRowHandle( rowHandle ) ) Grid.InvalidateCell( i, rowHandle ); }
		public override void RefreshData() { if( GridControl?.DataSource is BindingSource bs ) bs.ResetBindings( false ); else Grid?.Refresh(); }

		public void ClearColumnsFilter() => ActiveFilterString = string.Empty;
		public void ClearSorting() { foreach( var c in Columns ) c.SortOrder = ColumnSortOrder.None; }
		public virtual void PopulateColumns()
		{
			var list = DataRows;
			if( list == null ) return;
			foreach( PropertyDescriptor p in ListBindingHelper.GetListItemProperties( list ) )
				if( Columns.ColumnByFieldName( p.Name ) == null ) Columns.Add( new GridColumn { FieldName = p.Name, Caption = p.DisplayName, Visible = true } );
		}

		internal void BestFitColumn( GridColumn column ) { int i = GridIndexOf( column ); if( i >= 0 ) Grid.AutoResizeColumn( i ); }

		void OnCellFormatting( object sender, DataGridViewCellFormattingEventArgs e )
		{
			var column = ColumnOf( e.ColumnIndex );
			if( column == null || e.RowIndex < 0 ) return;
			object value = column.IsUnbound ? GetRowCellValue( e.RowIndex, column ) : e.Value;
			if( !( Grid.Columns[ e.ColumnIndex ] is DataGridViewCheckBoxColumn ) && !( Grid.Columns[ e.ColumnIndex ] is DataGridViewComboBoxColumn ) )
			{
				e.Value = GetDisplayText( column, value, GetDataSourceRowIndex( e.RowIndex ) );
				e.FormattingApplied = true;
			}
			else if( column.IsUnbound ) e.Value = value;
			StyleCell( e.RowIndex, column, value, e.CellStyle );
		}

		/// <summary>Colours a cell: the view's row appearances, the format conditions, then RowCellStyle.</summary>
		protected virtual void StyleCell( int rowHandle, GridColumn column, object value, DataGridViewCellStyle style )
		{
			foreach( var condition in FormatConditions )
				if( ( condition.Column == null || condition.Column == column || condition.ApplyToRow ) && condition.Matches( condition.Column == null || condition.Column == column ? value : GetRowCellValue( rowHandle, condition.Column ) ) )
					condition.Appearance.ApplyTo( style );
		}

		void OnCellParsing( object sender, DataGridViewCellParsingEventArgs e )
		{
			var column = ColumnOf( e.ColumnIndex );
			if( column?.ColumnEdit == null ) return;
			var parsed = column.ColumnEdit.ParseEditText( e.Value );
			if( !Equals( parsed, e.Value ) ) { e.Value = parsed; e.ParsingApplied = true; }
		}

		void OnCellPainting( object sender, DataGridViewCellPaintingEventArgs e )
		{
			var column = ColumnOf( e.ColumnIndex );
			if( column == null || e.RowIndex < 0 ) return;
			var appearance = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
			e.Handled = RaiseCustomDrawCell( new RowCellCustomDrawEventArgs( e, e.RowIndex, column, GetRowCellValue( e.RowIndex, column ), e.FormattedValue?.ToString(), appearance ) );
		}

		protected virtual bool RaiseCustomDrawCell( RowCellCustomDrawEventArgs e ) => false;

		void OnCellBeginEdit( object sender, DataGridViewCellCancelEventArgs e )
		{
			var args = new CancelEventArgs();
			var column = ColumnOf( e.ColumnIndex );
			if( column != null && !column.OptionsColumn.AllowEdit ) args.Cancel = true;
			if( !args.Cancel ) ShowingEditor?.Invoke( this, args );
			e.Cancel = args.Cancel;
		}

		void OnCellValidating( object sender, DataGridViewCellValidatingEventArgs e )
		{
			var g = Grid;
			if( g == null || !g.IsCurrentCellInEditMode || ColumnOf( e.ColumnIndex ) == null ) return;
			var column = ColumnOf( e.ColumnIndex );
			if( column.ColumnEdit != null && !column.ColumnEdit.RaiseValidating() ) { e.Cancel = true; return; }
			var args = new BaseContainerValidateEditorEventArgs( column.ColumnEdit != null ? column.ColumnEdit.ParseEditText( e.FormattedValue ) : e.FormattedValue );
			ValidatingEditor?.Invoke( this, args );
			g.Rows[ e.RowIndex ].ErrorText = args.Valid ? string.Empty : args.ErrorText;
			e.Cancel = !args.Valid;
		}

		void OnCellValueChanged( object sender, DataGridViewCellEventArgs e )
		{
			var column = ColumnOf( e.ColumnIndex );
			if( binding || column == null || e.RowIndex < 0 ) return;
			CellValueChanged?.Invoke( this, new CellValueChangedEventArgs( e.RowIndex, column, Grid.Rows[ e.RowIndex ].Cells[ e.ColumnIndex ].Value ) );
		}

		void OnCurrentCellDirtyStateChanged( object sender, EventArgs e )
		{
			// check boxes and combo boxes commit at once, as the grid's editors do
			if( Grid.IsCurrentCellDirty && ( Grid.CurrentCell is DataGridViewCheckBoxCell || Grid.CurrentCell is DataGridViewComboBoxCell ) )
				Grid.CommitEdit( DataGridViewDataErrorContexts.Commit );
		}

		void OnCurrentCellChanged( object sender, EventArgs e )
		{
			if( binding ) return;
			int row = Grid.CurrentCell?.RowIndex ?? GridControl.InvalidRowHandle;
			var column = ColumnOf( Grid.CurrentCell?.ColumnIndex ?? -1 );
			if( row != focusedRowHandle ) { int previous = focusedRowHandle; focusedRowHandle = row; FocusedRowChanged?.Invoke( this, new FocusedRowChangedEventArgs( previous, row ) ); }
			if( column != focusedColumn ) { var previous = focusedColumn; focusedColumn = column; FocusedColumnChanged?.Invoke( this, new FocusedColumnChangedEventArgs( previous, column ) ); }
		}

		void OnCellDoubleClick( object sender, DataGridViewCellEventArgs e )
		{
			// a button editor's first button is pressed by double-clicking its cell
			if( e.RowIndex >= 0 && ColumnOf( e.ColumnIndex )?.ColumnEdit is RepositoryItemButtonEdit edit && edit.Enabled )
			{
				var args = new CancelEventArgs();
				ShowingEditor?.Invoke( this, args );
				if( !args.Cancel ) edit.PerformClick( this, edit.Buttons.Count > 0 ? edit.Buttons[ 0 ] : new EditorButton() );
			}
		}

		internal void RaiseColumnFilterChanged() => ColumnFilterChanged?.Invoke( this, EventArgs.Empty );

		/// <summary>Sorts the rows by the column where the bound list can sort.</summary>
		public void SortBy( GridColumn column, ColumnSortOrder order )
		{
			int i = GridIndexOf( column );
			if( i < 0 || order == ColumnSortOrder.None || !( Grid.DataSource == null || ( DataRows as IBindingList )?.SupportsSorting == true ) ) return;
			Grid.Sort( Grid.Columns[ i ], order == ColumnSortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending );
		}

		internal int CompareRows( GridColumn column, object row1, object row2, ColumnSortOrder order )
		{
			var list = DataRows;
			var args = new CustomColumnSortEventArgs( column, ReadField( row1, column.FieldName ), ReadField( row2, column.FieldName ), list?.IndexOf( row1 ) ?? -1, list?.IndexOf( row2 ) ?? -1, order ) { RowObject1 = row1, RowObject2 = row2 };
			if( column.SortMode == ColumnSortMode.Custom ) CustomColumnSort?.Invoke( this, args );
			return args.Handled ? args.Result : Comparer.Default.Compare( args.Value1, args.Value2 );
		}

		/// <summary>Writes the columns' order, widths and visibility as XML.</summary>
		public override void SaveLayoutToStream( Stream stream )
		{
			new XElement( "Layout", Columns.Select( c => new XElement( "Column", new XAttribute( "Name", c.Name ?? string.Empty ), new XAttribute( "FieldName", c.FieldName ?? string.Empty ),
				new XAttribute( "VisibleIndex", c.VisibleIndex ), new XAttribute( "Width", c.Width ), new XAttribute( "SortOrder", c.SortOrder ) ) ) ).Save( stream );
		}

		public override void RestoreLayoutFromStream( Stream stream )
		{
			XElement root;
			try { root = XElement.Load( stream ); } catch( System.Xml.XmlException ) { return; }
			BeginUpdate();
			try
			{
				foreach( var element in root.Elements( "Column" ) )
				{
					var column = Columns.ColumnByName( (string)element.Attribute( "Name" ) ) ?? Columns.ColumnByFieldName( (string)element.Attribute( "FieldName" ) );
					if( column == null ) continue;
					column.VisibleIndex = (int?)element.Attribute( "VisibleIndex" ) ?? column.VisibleIndex;
					column.Width = (int?)element.Attribute( "Width" ) ?? column.Width;
					if( Enum.TryParse( (string)element.Attribute( "SortOrder" ), out ColumnSortOrder order ) ) column.SortOrder = order;
				}
			}
			finally { EndUpdate(); }
		}

		/// <summary>Shows this (detail) view alone in its grid: there is one view shown per grid here, so it already is.</summary>
		public void ZoomView() { }
	}
}

namespace DevExpress.Data
{
	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs() : this( CollectionChangeAction.Refresh, -1 ) { }
		public SelectionChangedEventArgs( CollectionChangeAction action, int controllerRow ) { Action = action; ControllerRow = controllerRow; }
		public CollectionChangeAction Action { get; }
		public int ControllerRow { get; }
	}
	public delegate void SelectionChangedEventHandler( object sender, SelectionChangedEventArgs e );
}
