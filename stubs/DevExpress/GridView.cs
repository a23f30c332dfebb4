// Stand-in for DevExpress.XtraGrid.Views.Grid and .BandedGrid (DevExpress.XtraGrid.dll): the table view (row appearances, cell drawing, menus, hit tests, master-detail settings) and the banded view, on the DataGridView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Collections;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Localization
{
	public enum GridStringId { MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnGroup, MenuColumnUnGroup, MenuColumnColumnCustomization, MenuColumnBestFit, MenuColumnFilter, MenuColumnClearFilter, MenuColumnBestFitAllColumns, MenuGroupPanelShow, MenuGroupPanelHide, MenuColumnFilterEditor, MenuColumnAutoFilterRowShow, MenuColumnAutoFilterRowHide, MenuColumnFindFilterShow, MenuColumnFindFilterHide }

	/// <summary>The captions of the grid's menu items.</summary>
	public class GridLocalizer
	{
		public static GridLocalizer Active { get; set; } = new GridLocalizer();
		public virtual string GetLocalizedString( GridStringId id )
		{
			switch( id )
			{
				case GridStringId.MenuColumnSortAscending: return "Sort Ascending";
				case GridStringId.MenuColumnSortDescending: return "Sort Descending";
				case GridStringId.MenuColumnClearSorting: return "Clear Sorting";
				case GridStringId.MenuColumnColumnCustomization: return "Column Chooser";
				case GridStringId.MenuColumnBestFit: return "Best Fit";
				case GridStringId.MenuColumnBestFitAllColumns: return "Best Fit (all columns)";
				case GridStringId.MenuColumnClearFilter: return "Clear Filter";
				default: return id.ToString();
			}
		}
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public enum GridHitTest { None, Row, RowCell, Column, ColumnPanel, RowIndicator, EmptyRow, GroupPanel, Band }

	public class GridHitInfo
	{
		public GridHitTest HitTest { get; internal set; }
		public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
		public GridColumn Column { get; internal set; }
		public Point HitPoint { get; internal set; }
		public bool InRow => HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator;
		public bool InRowCell => HitTest == GridHitTest.RowCell;
		public bool InColumn => HitTest == GridHitTest.Column;
		public bool InColumnPanel => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnPanel;
		public bool InDataRow => InRow && RowHandle >= 0;
		public bool IsValid => HitTest != GridHitTest.None;
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
	public enum NewItemRowPosition { None, Top, Bottom }
	public enum GridMenuType { User, Summary, Column, Group, Row, AutoFilter }

	public class GridViewAppearances
	{
		public AppearanceObject EvenRow { get; } = new AppearanceObject();
		public AppearanceObject OddRow { get; } = new AppearanceObject();
		public AppearanceObject Row { get; } = new AppearanceObject();
		public AppearanceObject FocusedRow { get; } = new AppearanceObject();
		public AppearanceObject FocusedCell { get; } = new AppearanceObject();
		public AppearanceObject SelectedRow { get; } = new AppearanceObject();
		public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
		public AppearanceObject BandPanel { get; } = new AppearanceObject();
		public AppearanceObject Empty { get; } = new AppearanceObject();
		public AppearanceObject ViewCaption { get; } = new AppearanceObject();
	}

	public class GridOptionsView
	{
		public bool ShowGroupPanel { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
		public bool ColumnAutoWidth { get; set; } = true;
		public bool ShowColumnHeaders { get; set; } = true;
		public DefaultBoolean ShowHorizontalLines { get; set; }
		public DefaultBoolean ShowVerticalLines { get; set; }
		public bool ShowDetailButtons { get; set; } = true;
		public bool ShowBands { get; set; } = true;
		public bool EnableAppearanceEvenRow { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool ShowAutoFilterRow { get; set; }
		public bool RowAutoHeight { get; set; }
		public bool ShowViewCaption { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public NewItemRowPosition NewItemRowPosition { get; set; }
		public DefaultBoolean ShowFilterPanelMode { get; set; }
	}

	public class GridOptionsDetail
	{
		public bool AllowZoomDetail { get; set; } = true;
		public bool EnableMasterViewMode { get; set; } = true;
		public bool AllowExpandEmptyDetails { get; set; }
		public bool AllowOnlyOneMasterRowExpanded { get; set; }
		public bool SmartDetailHeight { get; set; }
		public bool ShowDetailTabs { get; set; } = true;
		public bool ShowEmbeddedDetailIndent { get; set; }
	}

	public class GridOptionsNavigation
	{
		public bool AutoMoveRowFocus { get; set; } = true;
		public bool EnterMoveNextColumn { get; set; }
		public bool UseTabKey { get; set; } = true;
	}

	public class GridViewMenu : DXPopupMenu
	{
		public GridViewMenu( GridView view ) { View = view; }
		public GridView View { get; }
	}

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs( GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo, Point point ) { MenuType = menuType; Menu = menu; HitInfo = hitInfo; Point = point; }
		public GridMenuType MenuType { get; }
		public GridViewMenu Menu { get; set; }
		public GridHitInfo HitInfo { get; }
		public Point Point { get; }
		public bool Allow { get; set; } = true;
	}
	public delegate void PopupMenuShowingEventHandler( object sender, PopupMenuShowingEventArgs e );

	public class RowCellStyleEventArgs : EventArgs
	{
		public RowCellStyleEventArgs( int rowHandle, GridColumn column, object cellValue, AppearanceObject appearance ) { RowHandle = rowHandle; Column = column; CellValue = cellValue; Appearance = appearance; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object CellValue { get; }
		public AppearanceObject Appearance { get; }
	}
	public delegate void RowCellStyleEventHandler( object sender, RowCellStyleEventArgs e );

	public class RowStyleEventArgs : EventArgs
	{
		public RowStyleEventArgs( int rowHandle, AppearanceObject appearance ) { RowHandle = rowHandle; Appearance = appearance; }
		public int RowHandle { get; }
		public AppearanceObject Appearance { get; }
	}
	public delegate void RowStyleEventHandler( object sender, RowStyleEventArgs e );

	public class MasterRowGetLevelDefaultViewEventArgs : EventArgs
	{
		public MasterRowGetLevelDefaultViewEventArgs( int rowHandle, int relationIndex ) { RowHandle = rowHandle; RelationIndex = relationIndex; }
		public int RowHandle { get; }
		public int RelationIndex { get; }
		public BaseView DefaultView { get; set; }
	}
	public delegate void MasterRowGetLevelDefaultViewEventHandler( object sender, MasterRowGetLevelDefaultViewEventArgs e );

	public class MasterRowCanExpandEventArgs : EventArgs
	{
		public MasterRowCanExpandEventArgs( int rowHandle, int relationIndex ) { RowHandle = rowHandle; RelationIndex = relationIndex; }
		public int RowHandle { get; }
		public int RelationIndex { get; }
		public bool Allow { get; set; } = true;
	}
	public delegate void MasterRowCanExpandEventHandler( object sender, MasterRowCanExpandEventArgs e );

	public class CustomMasterRowEventArgs : EventArgs
	{
		public CustomMasterRowEventArgs( int rowHandle, int relationIndex ) { RowHandle = rowHandle; RelationIndex = relationIndex; }
		public int RowHandle { get; }
		public int RelationIndex { get; }
	}
	public delegate void CustomMasterRowEventHandler( object sender, CustomMasterRowEventArgs e );

	public class RowCellClickEventArgs : MouseEventArgs
	{
		public RowCellClickEventArgs( MouseEventArgs e, int rowHandle, GridColumn column, object cellValue ) : base( e.Button, e.Clicks, e.X, e.Y, e.Delta ) { RowHandle = rowHandle; Column = column; CellValue = cellValue; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object CellValue { get; }
	}
	public delegate void RowCellClickEventHandler( object sender, RowCellClickEventArgs e );

	/// <summary>The table view: row appearances, cell drawing and styling, menus and hit tests on the DataGridView; the master-detail settings are kept for the callers.</summary>
	public class GridView : ColumnView
	{
		readonly Dictionary<int, int> expandedRelation = new Dictionary<int, int>();

		public GridView() { }
		public GridView( GridControl grid ) { grid.RegisterView( this ); }

		public GridViewAppearances Appearance { get; } = new GridViewAppearances();
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
		public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
		public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
		public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
		public int HorzScrollStep { get; set; }
		public int BestFitMaxRowCount { get; set; } = -1;
		public int DetailHeight { get; set; } = 350;
		public int DefaultRelationIndex { get; set; }
		public string NewItemRowText { get; set; } = string.Empty;
		public int RowHeight { get; set; } = -1;
		public Rectangle CustomizationFormBounds { get; set; }
		public bool SynchronizeClones { get; set; } = true;

		/// <summary>Whether the row has details: the grid has detail levels, or the rows' list serves child lists.</summary>
		public bool IsMasterRow( int rowHandle )
			=> IsDataRow( rowHandle ) && OptionsDetail.EnableMasterViewMode && ( ( GridControl?.LevelTree.Nodes.Count ?? 0 ) > 0 || ( DataRows as Data.IRelationList )?.RelationCount > 0 );

		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event RowCellStyleEventHandler RowCellStyle;
		public event RowStyleEventHandler RowStyle;
		public event PopupMenuShowingEventHandler PopupMenuShowing;
		public event MasterRowGetLevelDefaultViewEventHandler MasterRowGetLevelDefaultView;
		public event MasterRowCanExpandEventHandler MasterRowEmpty;
		public event MasterRowCanExpandEventHandler MasterRowExpanding;
		public event CustomMasterRowEventHandler MasterRowExpanded;
		public event CustomMasterRowEventHandler MasterRowCollapsed;
		public event RowCellClickEventHandler RowCellClick;

		internal override void Attach( GridControl grid )
		{
			base.Attach( grid );
			grid.Grid.CellMouseClick += ( s, e ) =>
			{
				if( e.RowIndex >= 0 && ColumnOf( e.ColumnIndex ) is GridColumn column )
					RowCellClick?.Invoke( this, new RowCellClickEventArgs( e, e.RowIndex, column, GetRowCellValue( e.RowIndex, column ) ) );
			};
		}

		protected override void ConfigureGrid( DataGridView g )
		{
			base.ConfigureGrid( g );
			g.RowHeadersVisible = OptionsView.ShowIndicator;
			g.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
			g.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
			bool horizontal = OptionsView.ShowHorizontalLines != DefaultBoolean.False, vertical = OptionsView.ShowVerticalLines != DefaultBoolean.False;
			g.CellBorderStyle = horizontal && vertical ? DataGridViewCellBorderStyle.Single
				: horizontal ? DataGridViewCellBorderStyle.SingleHorizontal : vertical ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None;
			g.ScrollBars = HorzScrollVisibility == ScrollVisibility.Never ? ScrollBars.Vertical : ScrollBars.Both;
			g.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.RowHeaderSelect;
			// selected cells: the selected-row colours, the focused cell's where set
			foreach( var selected in new[] { Appearance.SelectedRow, Appearance.FocusedCell } )
			{
				if( selected.Options.UseBackColor && !selected.BackColor.IsEmpty ) g.DefaultCellStyle.SelectionBackColor = selected.BackColor;
				if( selected.Options.UseForeColor && !selected.ForeColor.IsEmpty ) g.DefaultCellStyle.SelectionForeColor = selected.ForeColor;
			}
			Appearance.HeaderPanel.ApplyTo( g.ColumnHeadersDefaultCellStyle );
			// even rows are the first, third, ... (DataGridView's alternating rows are the others); used only where the view enables them
			if( OptionsView.EnableAppearanceEvenRow )
			{
				Appearance.EvenRow.ApplyTo( g.RowsDefaultCellStyle );
				g.AlternatingRowsDefaultCellStyle.BackColor = g.DefaultCellStyle.BackColor;
			}
			if( OptionsView.EnableAppearanceOddRow ) Appearance.OddRow.ApplyTo( g.AlternatingRowsDefaultCellStyle );
			if( RowHeight > 0 ) g.RowTemplate.Height = RowHeight;
		}

		protected override void StyleCell( int rowHandle, GridColumn column, object value, DataGridViewCellStyle style )
		{
			base.StyleCell( rowHandle, column, value, style );
			if( RowStyle != null ) { var row = new AppearanceObject(); RowStyle( this, new RowStyleEventArgs( rowHandle, row ) ); row.ApplyTo( style ); }
			if( RowCellStyle != null ) { var cell = new AppearanceObject(); RowCellStyle( this, new RowCellStyleEventArgs( rowHandle, column, value, cell ) ); cell.ApplyTo( style ); }
		}

		protected override bool RaiseCustomDrawCell( RowCellCustomDrawEventArgs e )
		{
			if( CustomDrawCell == null ) return false;
			CustomDrawCell( this, e );
			return e.Handled;
		}

		/// <summary>What lies under the point of the grid: a cell, a row header, a column header or nothing.</summary>
		public GridHitInfo CalcHitInfo( Point point )
		{
			var info = new GridHitInfo { HitPoint = point };
			var g = Grid;
			if( g == null ) return info;
			var hit = g.HitTest( point.X, point.Y );
			info.RowHandle = hit.RowIndex >= 0 ? hit.RowIndex : GridControl.InvalidRowHandle;
			info.Column = ColumnOf( hit.ColumnIndex );
			switch( hit.Type )
			{
				case DataGridViewHitTestType.Cell: info.HitTest = GridHitTest.RowCell; break;
				case DataGridViewHitTestType.RowHeader: info.HitTest = GridHitTest.RowIndicator; break;
				case DataGridViewHitTestType.ColumnHeader: info.HitTest = GridHitTest.Column; break;
				case DataGridViewHitTestType.TopLeftHeader: info.HitTest = GridHitTest.ColumnPanel; break;
				default: info.HitTest = GridHitTest.EmptyRow; break;
			}
			return info;
		}
		public GridHitInfo CalcHitInfo( int x, int y ) => CalcHitInfo( new Point( x, y ) );

		/// <summary>Right click: builds the menu for the place clicked, lets PopupMenuShowing change it, shows it.</summary>
		protected override void OnGridMouseUp( object sender, MouseEventArgs e )
		{
			base.OnGridMouseUp( sender, e );
			if( e.Button != MouseButtons.Right ) return;
			var hit = CalcHitInfo( e.Location );
			var menuType = hit.InColumn ? GridMenuType.Column : hit.InRow ? GridMenuType.Row : GridMenuType.User;
			var menu = new GridViewMenu( this );
			if( menuType == GridMenuType.Column && hit.Column != null )
			{
				var column = hit.Column;
				menu.Items.Add( new DXMenuItem( GridLocalizer.Active.GetLocalizedString( GridStringId.MenuColumnSortAscending ), ( s, a ) => Sort( column, ListSortDirection.Ascending ) ) );
				menu.Items.Add( new DXMenuItem( GridLocalizer.Active.GetLocalizedString( GridStringId.MenuColumnSortDescending ), ( s, a ) => Sort( column, ListSortDirection.Descending ) ) );
				menu.Items.Add( new DXMenuItem( GridLocalizer.Active.GetLocalizedString( GridStringId.MenuColumnBestFit ), ( s, a ) => column.BestFit() ) );
				menu.Items.Add( new DXMenuItem( GridLocalizer.Active.GetLocalizedString( GridStringId.MenuColumnColumnCustomization ), ( s, a ) => { } ) );
			}
			var args = new PopupMenuShowingEventArgs( menuType, menu, hit, e.Location );
			PopupMenuShowing?.Invoke( this, args );
			if( args.Allow && args.Menu != null && args.Menu.Items.Count > 0 ) args.Menu.Show( Grid, e.Location );
		}

		void Sort( GridColumn column, ListSortDirection direction )
		{
			int i = GridIndexOf( column );
			if( i >= 0 && Grid.Columns[ i ].SortMode != DataGridViewColumnSortMode.NotSortable ) Grid.Sort( Grid.Columns[ i ], direction );
		}

		public void BestFitColumns() => Grid?.AutoResizeColumns( DataGridViewAutoSizeColumnsMode.DisplayedCells );

		/// <summary>The cells selected in the row (all of the row's visible columns when the row itself is selected).</summary>
		public GridColumn[] GetSelectedCells( int rowHandle )
		{
			var g = Grid;
			if( g == null || !IsValidRowHandle( rowHandle ) ) return new GridColumn[ 0 ];
			var row = g.Rows[ rowHandle ];
			return row.Cells.Cast<DataGridViewCell>().Where( c => c.Selected || row.Selected ).Select( c => ColumnOf( c.ColumnIndex ) ).Where( c => c != null ).ToArray();
		}

		public GridCell[] GetSelectedCells()
			=> Grid?.SelectedCells.Cast<DataGridViewCell>().Select( c => new GridCell( c.RowIndex, ColumnOf( c.ColumnIndex ) ) ).Where( c => c.Column != null ).OrderBy( c => c.RowHandle ).ToArray() ?? new GridCell[ 0 ];

		public void SelectCell( int rowHandle, GridColumn column ) { int i = GridIndexOf( column ); if( i >= 0 && IsValidRowHandle( rowHandle ) ) Grid.Rows[ rowHandle ].Cells[ i ].Selected = true; }
		public void UnselectCell( int rowHandle, GridColumn column ) { int i = GridIndexOf( column ); if( i >= 0 && IsValidRowHandle( rowHandle ) ) Grid.Rows[ rowHandle ].Cells[ i ].Selected = false; }
		public void SelectCells( int startRowHandle, GridColumn startColumn, int endRowHandle, GridColumn endColumn )
		{
			int c1 = GridIndexOf( startColumn ), c2 = GridIndexOf( endColumn );
			for( int r = Math.Min( startRowHandle, endRowHandle ); r <= Math.Max( startRowHandle, endRowHandle ); r++ )
				for( int c = Math.Min( c1, c2 ); c >= 0 && c <= Math.Max( c1, c2 ); c++ )
					if( IsValidRowHandle( r ) ) Grid.Rows[ r ].Cells[ c ].Selected = true;
		}

		/// <summary>The view the master row's detail is shown with (asks MasterRowGetLevelDefaultView, then the grid's level tree).</summary>
		public BaseView GetDetailView( int rowHandle, int relationIndex )
		{
			var args = new MasterRowGetLevelDefaultViewEventArgs( rowHandle, relationIndex );
			MasterRowGetLevelDefaultView?.Invoke( this, args );
			var nodes = GridControl?.LevelTree.Nodes;
			var view = args.DefaultView ?? ( nodes != null && relationIndex >= 0 && relationIndex < nodes.Count ? nodes[ relationIndex ].LevelTemplate : null );
			if( view != null ) view.ParentView = this;
			return view;
		}

		public bool GetMasterRowExpanded( int rowHandle ) => expandedRelation.ContainsKey( rowHandle );
		public int GetVisibleDetailRelationIndex( int rowHandle ) => expandedRelation.TryGetValue( rowHandle, out int relation ) ? relation : DefaultRelationIndex;
		public void SetMasterRowExpanded( int rowHandle, bool expanded ) { if( expanded ) ExpandMasterRow( rowHandle ); else CollapseMasterRow( rowHandle ); }
		public void SetMasterRowExpandedEx( int rowHandle, int relationIndex, bool expanded ) { if( expanded ) ExpandMasterRow( rowHandle, relationIndex ); else CollapseMasterRow( rowHandle ); }
		public void ExpandMasterRow( int rowHandle ) => ExpandMasterRow( rowHandle, DefaultRelationIndex );
		public void ExpandMasterRow( int rowHandle, int relationIndex )
		{
			var can = new MasterRowCanExpandEventArgs( rowHandle, relationIndex );
			MasterRowExpanding?.Invoke( this, can );
			if( !can.Allow ) return;
			if( OptionsDetail.AllowOnlyOneMasterRowExpanded ) foreach( var handle in expandedRelation.Keys.ToList() ) CollapseMasterRow( handle );
			expandedRelation[ rowHandle ] = relationIndex;
			MasterRowExpanded?.Invoke( this, new CustomMasterRowEventArgs( rowHandle, relationIndex ) );
		}
		public void CollapseMasterRow( int rowHandle )
		{
			if( expandedRelation.TryGetValue( rowHandle, out int relation ) && expandedRelation.Remove( rowHandle ) )
				MasterRowCollapsed?.Invoke( this, new CustomMasterRowEventArgs( rowHandle, relation ) );
		}
		public void CollapseAllDetails() { foreach( var handle in expandedRelation.Keys.ToList() ) CollapseMasterRow( handle ); }

		/// <summary>Whether the handle is the auto filter row's.</summary>
		public bool IsFilterRow( int rowHandle ) { return rowHandle == GridControl.AutoFilterRowHandle; }
	}

	public class GridCell
	{
		public GridCell( int rowHandle, GridColumn column ) { RowHandle = rowHandle; Column = column; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
	}
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
	public class OptionsBand
	{
		public bool AllowMove { get; set; } = true;
		public bool AllowSize { get; set; } = true;
		public bool AllowHotTrack { get; set; } = true;
		public bool ShowCaption { get; set; } = true;
		public bool AllowPress { get; set; } = true;
		public bool FixedWidth { get; set; }
	}

	/// <summary>A column placed in a band.</summary>
	public class BandedGridColumn : GridColumn
	{
		public GridBand OwnerBand { get; set; }
		public int RowIndex { get; set; }
		public int ColVIndex { get; set; }
		public bool AutoFillDown { get; set; }
	}

	public class GridBandColumnCollection : Collection<BandedGridColumn>
	{
		readonly GridBand band;
		public GridBandColumnCollection( GridBand band ) { this.band = band; }
		public void AddRange( BandedGridColumn[] columns ) { foreach( var c in columns ) Add( c ); }
		/// <summary>Moves the column to the index among the band's columns.</summary>
		public void MoveTo( int index, BandedGridColumn column )
		{
			if( !Contains( column ) ) return;
			Items.Remove( column );
			Items.Insert( Math.Max( 0, Math.Min( index, Count ) ), column );
			for( int i = 0; i < Count; i++ ) this[ i ].ColVIndex = i;
			band.View?.LayoutChanged();
		}
		protected override void InsertItem( int index, BandedGridColumn item ) { if( Contains( item ) ) return; item.OwnerBand = band; base.InsertItem( index, item ); band.View?.LayoutChanged(); }
		protected override void RemoveItem( int index ) { if( this[ index ].OwnerBand == band ) this[ index ].OwnerBand = null; base.RemoveItem( index ); band.View?.LayoutChanged(); }
	}

	/// <summary>A header over a group of columns; the band's columns are shown in the band order.</summary>
	public class GridBand
	{
		public GridBand() { Columns = new GridBandColumnCollection( this ); Children = new GridBandCollection( null ); }
		public string Name { get; set; } = string.Empty;
		public string Caption { get; set; } = string.Empty;
		public bool Visible { get; set; } = true;
		public int VisibleIndex { get; set; }
		public int Width { get; set; } = 75;
		public int MinWidth { get; set; }
		public object Tag { get; set; }
		public string ToolTip { get; set; }
		public GridBandColumnCollection Columns { get; }
		public GridBandCollection Children { get; }
		public OptionsBand OptionsBand { get; } = new OptionsBand();
		public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
		public BandedGridView View { get; internal set; }
		public override string ToString() => Caption;
	}

	public class GridBandCollection : Collection<GridBand>
	{
		readonly BandedGridView view;
		public GridBandCollection( BandedGridView view ) { this.view = view; }
		public void AddRange( GridBand[] bands ) { foreach( var b in bands ) Add( b ); }
		public GridBand AddBand( string caption ) { var band = new GridBand { Caption = caption }; Add( band ); return band; }
		public GridBand this[ string name ] => this.FirstOrDefault( b => b.Name == name );
		protected override void InsertItem( int index, GridBand item ) { if( Contains( item ) ) return; item.View = view; base.InsertItem( index, item ); view?.LayoutChanged(); }
		protected override void RemoveItem( int index ) { this[ index ].View = null; base.RemoveItem( index ); view?.LayoutChanged(); }
		protected override void ClearItems() { foreach( var b in this ) b.View = null; base.ClearItems(); view?.LayoutChanged(); }
	}

	/// <summary>A banded view's columns.</summary>
	public class BandedGridColumnCollection : GridColumnCollection
	{
		public BandedGridColumnCollection( ColumnView view ) : base( view ) { }
		public new BandedGridColumn this[ string fieldName ] => ColumnByFieldName( fieldName ) as BandedGridColumn;
		public new BandedGridColumn this[ int index ] => (BandedGridColumn)base[ index ];
	}

	/// <summary>The banded view: the DataGridView shows the visible bands' columns band after band (a column in no band keeps its own place after them).</summary>
	public class BandedGridView : Grid.GridView
	{
		public BandedGridView() { Bands = new GridBandCollection( this ); }
		public BandedGridView( GridControl grid ) : this() { grid.RegisterView( this ); }
		public GridBandCollection Bands { get; }
		public new BandedGridColumnCollection Columns => (BandedGridColumnCollection)base.Columns;
		protected override GridColumnCollection CreateColumnCollection() => new BandedGridColumnCollection( this );

		protected override IEnumerable<GridColumn> VisibleColumnsInOrder
		{
			get
			{
				var banded = Bands.Where( b => b.Visible ).OrderBy( b => b.VisibleIndex )
					.SelectMany( b => b.Columns.Where( c => c.Visible && Columns.Contains( c ) ).OrderBy( c => c.ColVIndex ).ThenBy( c => c.VisibleIndex ) ).Cast<GridColumn>().ToList();
				var inBands = new HashSet<GridColumn>( Bands.SelectMany( b => b.Columns ) );
				return banded.Concat( base.VisibleColumnsInOrder.Where( c => !inBands.Contains( c ) ) );
			}
		}
	}
}

namespace DevExpress.XtraGrid.Views.Layout
{
	/// <summary>The card layout view: shown as the table view here.</summary>
	public class LayoutView : Grid.GridView { }
	public class LayoutViewColumn : GridColumn { }
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
	public class LayoutViewHitInfo : Grid.ViewInfo.GridHitInfo { }
}

namespace DevExpress.XtraGrid.Repository
{
	/// <summary>A grid in a drop-down editor: the look-up's settings and the view its rows show in.</summary>
	public class RepositoryItemGridLookUpEdit : XtraEditors.Repository.RepositoryItemLookUpEditBase
	{
		public Views.Grid.GridView View { get; set; } = new Views.Grid.GridView();
	}
}
