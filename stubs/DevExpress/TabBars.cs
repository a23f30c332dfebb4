// Stand-in for DevExpress.XtraTab and DevExpress.XtraBars (DevExpress.XtraEditors.dll, DevExpress.XtraBars.dll): the tab control over a WinForms TabControl, and bar items that a bar manager shows as WinForms menu items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
	public class XtraTabPage : TabPage
	{
		public bool PageVisible { get; set; } = true;
		public bool PageEnabled { get => Enabled; set => Enabled = value; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs( XtraTabPage prevPage, XtraTabPage page ) { PrevPage = prevPage; Page = page; }
		public XtraTabPage PrevPage { get; }
		public XtraTabPage Page { get; }
	}
	public delegate void TabPageChangedEventHandler( object sender, TabPageChangedEventArgs e );

	public class XtraTabPageCollection
	{
		readonly TabControl tabs;
		internal XtraTabPageCollection( TabControl tabs ) { this.tabs = tabs; }
		public int Count => tabs.TabPages.Count;
		public XtraTabPage this[ int index ] => (XtraTabPage)tabs.TabPages[ index ];
		public void Add( XtraTabPage page ) => tabs.TabPages.Add( page );
		public XtraTabPage Add( string text ) { var page = new XtraTabPage { Text = text }; Add( page ); return page; }
		public void AddRange( XtraTabPage[] pages ) => tabs.TabPages.AddRange( pages );
		public void Insert( int index, XtraTabPage page ) => tabs.TabPages.Insert( Math.Min( Math.Max( 0, index ), tabs.TabPages.Count ), page );
		public void Remove( XtraTabPage page ) => tabs.TabPages.Remove( page );
		public void RemoveAt( int index ) => tabs.TabPages.RemoveAt( index );
		public void Clear() => tabs.TabPages.Clear();
		public bool Contains( XtraTabPage page ) => tabs.TabPages.Contains( page );
		public int IndexOf( XtraTabPage page ) => tabs.TabPages.IndexOf( page );
		public IEnumerator<XtraTabPage> GetEnumerator() => tabs.TabPages.Cast<XtraTabPage>().GetEnumerator();
	}

	/// <summary>Tabs over a WinForms TabControl; SelectedPageChanged carries the page left and the page shown.</summary>
	public class XtraTabControl : TabControl, ISupportInitialize
	{
		XtraTabPage previous;
		public XtraTabControl() { TabPages = new XtraTabPageCollection( this ); }
		public new XtraTabPageCollection TabPages { get; }
		public XtraTabPage SelectedTabPage { get => (XtraTabPage)SelectedTab; set => SelectedTab = value; }
		public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
		public event TabPageChangedEventHandler SelectedPageChanged;
		public event TabPageChangedEventHandler SelectedPageChanging;
		public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
		public void BeginInit() { }
		public void EndInit() { previous = SelectedTabPage; }

		protected override void OnSelecting( TabControlCancelEventArgs e )
		{
			base.OnSelecting( e );
			SelectedPageChanging?.Invoke( this, new TabPageChangedEventArgs( previous, e.TabPage as XtraTabPage ) );
		}

		protected override void OnSelectedIndexChanged( EventArgs e )
		{
			base.OnSelectedIndexChanged( e );
			var page = SelectedTabPage;
			var args = new TabPageChangedEventArgs( previous, page );
			previous = page;
			SelectedPageChanged?.Invoke( this, args );
		}
	}
}

namespace DevExpress.XtraBars
{
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum ArrowStyle { Default, None, SplitArrow, DropDownArrow }

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs( BarItem item, object link ) { Item = item; Link = link; }
		public BarItem Item { get; }
		public object Link { get; }
	}
	public delegate void ItemClickEventHandler( object sender, ItemClickEventArgs e );

	/// <summary>A command item; the manager shows it as a WinForms menu item, clicking it raises ItemClick.</summary>
	public class BarItem : Component
	{
		string caption = string.Empty;
		bool enabled = true;
		BarItemVisibility visibility;

		public BarItem() { }
		public BarItem( BarManager manager, string caption ) { Caption = caption; manager?.Items.Add( this ); }

		public BarManager Manager { get; internal set; }
		public string Name { get; set; } = string.Empty;
		public string Caption { get => caption; set { caption = value ?? string.Empty; Changed(); } }
		public bool Enabled { get => enabled; set { enabled = value; Changed(); } }
		public BarItemVisibility Visibility { get => visibility; set { visibility = value; Changed(); } }
		public string Hint { get; set; }
		public Image Glyph { get; set; }
		public object Tag { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public event ItemClickEventHandler ItemClick;

		internal ToolStripMenuItem MenuItem { get; } = new ToolStripMenuItem();

		void Changed()
		{
			MenuItem.Text = caption;
			MenuItem.Enabled = enabled;
			MenuItem.Visible = visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;
		}

		public void PerformClick() { if( enabled ) ItemClick?.Invoke( this, new ItemClickEventArgs( this, null ) ); }
	}

	public class BarButtonItem : BarItem
	{
		public BarButtonItem() { MenuItem.Click += ( s, e ) => PerformClick(); }
		public BarButtonItem( BarManager manager, string caption ) : base( manager, caption ) { MenuItem.Click += ( s, e ) => PerformClick(); }
		public BarButtonItem( BarManager manager, string caption, int imageIndex ) : this( manager, caption ) { }
		public bool Down { get; set; }
		public BarButtonStyle ButtonStyle { get; set; }
		public ArrowStyle DropDownArrowStyle { get; set; }
	}

	/// <summary>A check item; clicking its menu item flips Checked. Checked can be data-bound (CheckedChanged tells the binding).</summary>
	public class BarCheckItem : BarItem, IBindableComponent
	{
		bool isChecked;
		ControlBindingsCollection dataBindings;
		BindingContext bindingContext;

		public BarCheckItem() { MenuItem.Click += ( s, e ) => { Checked = !Checked; PerformClick(); }; }
		public BarCheckItem( BarManager manager, string caption ) : base( manager, caption ) { MenuItem.Click += ( s, e ) => { Checked = !Checked; PerformClick(); }; }

		public bool Checked { get => isChecked; set { if( isChecked == value ) return; isChecked = value; MenuItem.Checked = value; CheckedChanged?.Invoke( this, EventArgs.Empty ); } }
		public event EventHandler CheckedChanged;

		public ControlBindingsCollection DataBindings => dataBindings ?? ( dataBindings = new ControlBindingsCollection( this ) );
		public BindingContext BindingContext { get => bindingContext ?? ( bindingContext = new BindingContext() ); set => bindingContext = value; }
	}

	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

	public class BarItems : List<BarItem>
	{
		readonly BarManager manager;
		internal BarItems( BarManager manager ) { this.manager = manager; }
		public new void Add( BarItem item ) { if( Contains( item ) ) return; item.Manager = manager; base.Add( item ); manager.Menu.Items.Add( item.MenuItem ); }
		public new bool Remove( BarItem item ) { manager.Menu.Items.Remove( item.MenuItem ); return base.Remove( item ); }
		public void AddRange( BarItem[] items ) { foreach( var i in items ) Add( i ); }
		public BarItem this[ string name ] => this.FirstOrDefault( i => i.Name == name );
	}

	/// <summary>Holds bar items; shows them in a WinForms drop-down menu (ShowMenu).</summary>
	public class BarManager : Component, ISupportInitialize
	{
		public BarManager() { Items = new BarItems( this ); }
		public BarManager( IContainer container ) : this() { container?.Add( this ); }
		public BarItems Items { get; }
		public Control Form { get; set; }
		internal ContextMenuStrip Menu { get; } = new ContextMenuStrip();
		public void BeginInit() { }
		public void EndInit() { }
		public void ShowMenu( Control control, Point point ) => Menu.Show( control, point );
		protected override void Dispose( bool disposing ) { if( disposing ) Menu.Dispose(); base.Dispose( disposing ); }
	}

	/// <summary>A link of a bar item placed in a popup menu.</summary>
	public class BarItemLink
	{
		public BarItemLink( BarItem item ) { Item = item; }
		public BarItem Item { get; }
	}

	public class BarItemLinkCollection : List<BarItemLink>
	{
		public BarItemLink Add( BarItem item ) { var link = new BarItemLink( item ); Add( link ); return link; }
		public BarItemLink Insert( int index, BarItem item ) { var link = new BarItemLink( item ); Insert( index, link ); return link; }
	}

	public class PopupMenuBase : Component
	{
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
		public BarItemLink AddItem( BarItem item ) => ItemLinks.Add( item );
		public void BeginUpdate() { }
		public void EndUpdate() { }
	}

	public class PopupMenu : PopupMenuBase
	{
		public PopupMenu() { }
		public PopupMenu( BarManager manager ) { Manager = manager; }
		public BarManager Manager { get; set; }
		public void ShowPopup( Point screenPoint )
		{
			var strip = new ContextMenuStrip();
			foreach( var item in ItemLinks.Select( l => l.Item ) ) strip.Items.Add( new ToolStripMenuItem( item.Caption, item.Glyph, ( s, e ) => item.PerformClick() ) { Enabled = item.Enabled } );
			strip.Show( screenPoint );
		}
	}
}
