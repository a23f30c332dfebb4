// Stand-in for DevExpress.XtraGrid (DevExpress.XtraGrid.dll): the grid control, its columns and bands, over a WinForms DataGridView that shows the data source's rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Collections;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

	public class UserLookAndFeel
	{
		public string SkinName { get; set; } = "DevExpress Style";
		public bool UseDefaultLookAndFeel { get; set; } = true;
		public bool UseWindowsXPTheme { get; set; }
		public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
	}
}

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode { Default, Value, DisplayText, Custom }
	public enum ColumnFilterMode { Value, DisplayText }
	public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

	public class StyleFormatCondition
	{
		public StyleFormatCondition() { }
		public StyleFormatCondition( FormatConditionEnum condition, GridColumn column, object tag, object value1 ) { Condition = condition; Column = column; Tag = tag; Value1 = value1; }
		public FormatConditionEnum Condition { get; set; }
		public GridColumn Column { get; set; }
		public object Value1 { get; set; }
		public object Value2 { get; set; }
		public string Expression { get; set; }
		public bool ApplyToRow { get; set; }
		public bool Enabled { get; set; } = true;
		public object Tag { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();

		/// <summary>Whether a cell value meets the condition.</summary>
		public bool Matches( object value )
		{
			if( !Enabled ) return false;
			int Compare( object other ) => Comparer.Default.Compare( value, other is IConvertible && value != null && !(value is string) ? Convert.ChangeType( other, value.GetType() ) : other );
			switch( Condition )
			{
				case FormatConditionEnum.Equal: return Equals( value, Value1 ) || Equals( value?.ToString(), Value1?.ToString() );
				case FormatConditionEnum.NotEqual: return !Equals( value, Value1 ) && !Equals( value?.ToString(), Value1?.ToString() );
				case FormatConditionEnum.Less: return Compare( Value1 ) < 0;
				case FormatConditionEnum.Greater: return Compare( Value1 ) > 0;
				case FormatConditionEnum.LessOrEqual: return Compare( Value1 ) <= 0;
				case FormatConditionEnum.GreaterOrEqual: return Compare( Value1 ) >= 0;
				case FormatConditionEnum.Between: return Compare( Value1 ) >= 0 && Compare( Value2 ) <= 0;
				case FormatConditionEnum.NotBetween: return Compare( Value1 ) < 0 || Compare( Value2 ) > 0;
				default: return false;
			}
		}
	}

	public class StyleFormatConditionCollection : Collection<StyleFormatCondition>
	{
		public void AddRange( StyleFormatCondition[] conditions ) { foreach( var c in conditions ) Add( c ); }
	}

	public class GridLevelNode
	{
		public string RelationName { get; set; }
		public BaseView LevelTemplate { get; set; }
		public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
	}

	public class GridLevelNodeCollection : Collection<GridLevelNode>
	{
		public void AddRange( GridLevelNode[] nodes ) { foreach( var n in nodes ) Add( n ); }
	}

	public class NavigatorButton
	{
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}

	public class NavigatorButtons
	{
		public NavigatorButton Append { get; } = new NavigatorButton();
		public NavigatorButton Remove { get; } = new NavigatorButton();
		public NavigatorButton Edit { get; } = new NavigatorButton();
		public NavigatorButton EndEdit { get; } = new NavigatorButton();
		public NavigatorButton CancelEdit { get; } = new NavigatorButton();
	}

	public class ControlNavigator
	{
		public string Name { get; set; }
		public NavigatorButtons Buttons { get; } = new NavigatorButtons();
	}

	public class ViewOperationEventArgs : EventArgs
	{
		public ViewOperationEventArgs( BaseView view ) { View = view; }
		public BaseView View { get; }
	}
	public delegate void ViewOperationEventHandler( object sender, ViewOperationEventArgs e );

	public class ViewCollection : Collection<BaseView>
	{
		public void AddRange( BaseView[] views ) { foreach( var v in views ) if( !Contains( v ) ) Add( v ); }
	}

	/// <summary>
	/// The grid: shows the data source's rows in a DataGridView through its main view, whose columns pick the
	/// fields (FieldName) and the cell editors (ColumnEdit).
	/// </summary>
	[ToolboxItem( true )]
	public class GridControl : UserControl, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;
		public const int NewItemRowHandle = int.MinValue + 1;
		public const int AutoFilterRowHandle = int.MinValue + 2;

		object dataSource;
		string dataMember = string.Empty;
		BaseView mainView;
		int initCount, updateCount;

		public GridControl()
		{
			Grid = new DataGridView
			{
				Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
				RowHeadersWidth = 24, SelectionMode = DataGridViewSelectionMode.CellSelect, BackgroundColor = SystemColors.Window,
			};
			Controls.Add( Grid );
		}

		public GridControl( IContainer container ) : this() { container?.Add( this ); }

		/// <summary>The WinForms grid the rows are shown in.</summary>
		[Browsable( false )]
		public DataGridView Grid { get; }

		public object DataSource
		{
			get => dataSource;
			set { if( ReferenceEquals( dataSource, value ) ) return; dataSource = value; RefreshDataSource(); DataSourceChanged?.Invoke( this, EventArgs.Empty ); }
		}

		public string DataMember { get => dataMember; set { dataMember = value ?? string.Empty; RefreshDataSource(); } }

		public event EventHandler DataSourceChanged;
		public event ViewOperationEventHandler ViewRegistered;
		public event ViewOperationEventHandler ViewRemoved;

		public BaseView MainView
		{
			get => mainView;
			set
			{
				if( mainView == value ) return;
				mainView?.Detach();
				mainView = value;
				if( value != null ) { RegisterView( value ); value.Attach( this ); }
				RefreshDataSource();
			}
		}

		public BaseView DefaultView => mainView;
		public BaseView FocusedView { get => mainView; set { } }
		public ViewCollection ViewCollection { get; } = new ViewCollection();
		public ViewCollection Views => ViewCollection;
		public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
		public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
		public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
		public bool UseEmbeddedNavigator { get; set; }
		public GridLevelNode LevelTree { get; } = new GridLevelNode();
		public bool ShowOnlyPredefinedDetails { get; set; }
		public ToolTipController ToolTipController { get; set; }
		public bool IsInitializing => initCount > 0;
		public bool IsUpdateLocked => updateCount > 0;

		/// <summary>The rows the data source holds, in its order.</summary>
		public IList DataList => ListBindingHelper.GetList( dataSource, dataMember ) as IList;

		public void RegisterView( BaseView view )
		{
			if( view == null || ViewCollection.Contains( view ) ) return;
			ViewCollection.Add( view );
			ViewRegistered?.Invoke( this, new ViewOperationEventArgs( view ) );
		}

		public void RemoveView( BaseView view )
		{
			if( view != null && ViewCollection.Remove( view ) ) ViewRemoved?.Invoke( this, new ViewOperationEventArgs( view ) );
		}

		/// <summary>Shows the data source's rows again through the main view's columns.</summary>
		public virtual void RefreshDataSource()
		{
			if( initCount > 0 || updateCount > 0 ) return;
			( mainView as ColumnView )?.BindGrid();
		}

		public void ForceInitialize() => RefreshDataSource();
		public void BeginUpdate() => updateCount++;
		public void EndUpdate() { if( updateCount > 0 && --updateCount == 0 ) RefreshDataSource(); }
		public void BeginInit() => initCount++;
		public void EndInit()
		{
			if( initCount > 0 && --initCount == 0 )
			{
				if( ToolTipController != null ) ToolTipController.Attach( Grid );
				RefreshDataSource();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ) foreach( var view in ViewCollection.ToList() ) view.Dispose();
			base.Dispose( disposing );
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool AllowFocus { get; set; } = true;
		public bool AllowMove { get; set; } = true;
		public bool AllowSize { get; set; } = true;
		public DefaultBoolean AllowSort { get; set; }
		public bool ReadOnly { get; set; }
		public bool FixedWidth { get; set; }
		public bool ShowCaption { get; set; } = true;
		public bool ShowInCustomizationForm { get; set; } = true;
		public bool AllowShowHide { get; set; } = true;
		public bool TabStop { get; set; } = true;
	}

	public class OptionsColumnFilter
	{
		public bool AllowFilter { get; set; } = true;
		public bool AllowAutoFilter { get; set; } = true;
	}

	/// <summary>
	/// A column of a view: which field of the row it shows (FieldName), with which editor (ColumnEdit).
	/// The views' .resx files (captions, visibility, order) are not in the repository, so a column shows
	/// unless code hides it, after the columns given a VisibleIndex, headed by its caption or else its field name.
	/// </summary>
	public class GridColumn : Component
	{
		bool visible = true;
		int visibleIndex = -1;
		string caption = string.Empty;

		public string Name { get; set; } = string.Empty;
		public string FieldName { get; set; } = string.Empty;
		public string Caption { get => caption; set { caption = value ?? string.Empty; View?.OnColumnChanged( this ); } }
		public string CustomizationCaption { get; set; }
		public string ToolTip { get; set; }
		public bool Visible { get => visible; set { if( visible == value ) return; visible = value; if( value && visibleIndex < 0 && View != null ) visibleIndex = View.Columns.Count( c => c.Visible ) - 1; if( !value ) visibleIndex = -1; View?.OnColumnChanged( this ); } }
		public int VisibleIndex { get => visible ? visibleIndex : -1; set { visibleIndex = value; visible = value >= 0; View?.OnColumnChanged( this ); } }
		public int Width { get; set; } = 75;
		public int MinWidth { get; set; } = 20;
		public int MaxWidth { get; set; }
		public RepositoryItem ColumnEdit { get; set; }
		public RepositoryItem RealColumnEdit => ColumnEdit;
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
		public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
		public ColumnSortMode SortMode { get; set; }
		public ColumnSortOrder SortOrder { get; set; }
		public int SortIndex { get; set; } = -1;
		public ColumnFilterMode FilterMode { get; set; }
		public UnboundColumnType UnboundType { get; set; }
		public string UnboundExpression { get; set; }
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
		public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
		public object Tag { get; set; }
		public ColumnView View { get; internal set; }
		public int AbsoluteIndex => View?.Columns.IndexOf( this ) ?? -1;
		public int ColumnHandle => AbsoluteIndex;
		public bool IsUnbound => UnboundType != UnboundColumnType.Bound;

		/// <summary>The type of the values the column shows: the bound property's type, or the unbound type.</summary>
		public Type ColumnType
		{
			get
			{
				switch( UnboundType )
				{
					case UnboundColumnType.Integer: return typeof( int );
					case UnboundColumnType.Decimal: return typeof( decimal );
					case UnboundColumnType.DateTime: return typeof( DateTime );
					case UnboundColumnType.String: return typeof( string );
					case UnboundColumnType.Boolean: return typeof( bool );
					case UnboundColumnType.Object: return typeof( object );
				}
				return View?.GetFieldType( FieldName ) ?? typeof( object );
			}
		}

		public void BestFit() => View?.BestFitColumn( this );
		public override string ToString() => string.IsNullOrEmpty( caption ) ? FieldName : caption;
	}

	public class GridColumnSortInfo
	{
		public GridColumnSortInfo( GridColumn column, ColumnSortOrder sortOrder ) { Column = column; SortOrder = sortOrder; }
		public GridColumn Column { get; }
		public ColumnSortOrder SortOrder { get; }
	}

	/// <summary>The columns the rows are sorted by; setting it sorts the grid by the first one.</summary>
	public class ColumnSortInfoCollection : Collection<GridColumnSortInfo>
	{
		public void ClearAndAddRange( GridColumnSortInfo[] sortInfos )
		{
			foreach( var c in this ) c.Column.SortOrder = ColumnSortOrder.None;
			Clear();
			foreach( var info in sortInfos ) { info.Column.SortOrder = info.SortOrder; info.Column.SortIndex = Count; Add( info ); }
			var first = sortInfos.FirstOrDefault( i => i.SortOrder != ColumnSortOrder.None );
			first?.Column.View?.SortBy( first.Column, first.SortOrder );
		}
	}

	public class GridColumnCollection : Collection<GridColumn>
	{
		readonly ColumnView view;
		public GridColumnCollection( ColumnView view ) { this.view = view; }
		public void AddRange( GridColumn[] columns ) { foreach( var c in columns ) Add( c ); }
		public GridColumn AddField( string fieldName ) { var c = new GridColumn { FieldName = fieldName, Name = "col" + fieldName, Visible = false }; Add( c ); return c; }
		public GridColumn AddVisible( string fieldName ) { var c = AddField( fieldName ); c.Visible = true; return c; }
		public GridColumn ColumnByFieldName( string fieldName ) => this.FirstOrDefault( c => c.FieldName == fieldName );
		public GridColumn ColumnByName( string name ) => this.FirstOrDefault( c => c.Name == name );
		public GridColumn this[ string fieldName ] => ColumnByFieldName( fieldName );

		protected override void InsertItem( int index, GridColumn item )
		{
			if( Contains( item ) ) return;
			item.View = view;
			base.InsertItem( index, item );
			view?.OnColumnsChanged();
		}

		protected override void RemoveItem( int index )
		{
			this[ index ].View = null;
			base.RemoveItem( index );
			view?.OnColumnsChanged();
		}

		protected override void ClearItems()
		{
			foreach( var c in this ) c.View = null;
			base.ClearItems();
			view?.OnColumnsChanged();
		}
	}
}
