// Stand-in for DevExpress.Utils and DevExpress.Data (DevExpress.Data.dll, DevExpress.Utils.dll): appearance, formatting, tool tips and column data kinds, on plain System.Drawing/WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum WordWrap { Default, Wrap, NoWrap }

	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; } = string.Empty;
		public IFormatProvider Format { get; set; }

		public string GetDisplayText( object value )
		{
			if( value == null ) return string.Empty;
			if( FormatType != FormatType.None && !string.IsNullOrEmpty( FormatString ) && value is IFormattable formattable )
				return formattable.ToString( FormatString, Format );
			return value.ToString();
		}
	}

	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
		public bool UseBorderColor { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
	}

	public class AppearanceObject
	{
		Color backColor, foreColor;
		Font font;
		public AppearanceOptions Options { get; } = new AppearanceOptions();
		public TextOptions TextOptions { get; } = new TextOptions();
		public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = true; } }
		public Color BackColor2 { get; set; }
		public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = true; } }
		public Color BorderColor { get; set; }
		public LinearGradientMode GradientMode { get; set; }
		public Font Font { get => font; set { font = value; Options.UseFont = value != null; } }

		public void Assign( AppearanceObject other )
		{
			backColor = other.backColor; foreColor = other.foreColor; font = other.font; BackColor2 = other.BackColor2;
			Options.UseBackColor = other.Options.UseBackColor; Options.UseForeColor = other.Options.UseForeColor; Options.UseFont = other.Options.UseFont;
		}

		/// <summary>Writes the set colours and font into a WinForms cell style.</summary>
		public void ApplyTo( DataGridViewCellStyle style )
		{
			if( Options.UseBackColor && !backColor.IsEmpty ) style.BackColor = backColor;
			if( Options.UseForeColor && !foreColor.IsEmpty ) style.ForeColor = foreColor;
			if( Options.UseFont && font != null ) style.Font = font;
		}

		public void DrawBackground( Graphics graphics, Rectangle bounds )
		{
			using( var brush = new SolidBrush( backColor.IsEmpty ? SystemColors.Window : backColor ) )
				graphics.FillRectangle( brush, bounds );
		}

		public void DrawString( Graphics graphics, string text, Rectangle bounds )
		{
			TextRenderer.DrawText( graphics, text, font ?? Control.DefaultFont, bounds, foreColor.IsEmpty ? SystemColors.WindowText : foreColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis );
		}
	}

	public class ToolTipControlInfo
	{
		public ToolTipControlInfo() { }
		public ToolTipControlInfo( object @object, string text ) { Object = @object; Text = text; }
		public object Object { get; set; }
		public string Text { get; set; }
		public string Title { get; set; }
	}

	public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
	{
		public ToolTipControllerGetActiveObjectInfoEventArgs( Control selectedControl, Point controlMousePosition )
		{ SelectedControl = selectedControl; ControlMousePosition = controlMousePosition; }
		public Control SelectedControl { get; }
		public Point ControlMousePosition { get; }
		public ToolTipControlInfo Info { get; set; }
	}

	public delegate void ToolTipControllerGetActiveObjectInfoEventHandler( object sender, ToolTipControllerGetActiveObjectInfoEventArgs e );

	/// <summary>Shows the text the GetActiveObjectInfo handlers hand back for the control under the mouse, on a WinForms ToolTip.</summary>
	public class ToolTipController : Component
	{
		readonly ToolTip toolTip = new ToolTip();
		public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

		public void Attach( Control control )
		{
			control.MouseMove += ( s, e ) =>
			{
				var args = new ToolTipControllerGetActiveObjectInfoEventArgs( control, e.Location );
				GetActiveObjectInfo?.Invoke( this, args );
				string text = args.Info?.Text ?? string.Empty;
				if( toolTip.GetToolTip( control ) != text ) toolTip.SetToolTip( control, text );
			};
		}

		/// <summary>Shows the super tip's lines as the control's tool tip.</summary>
		public void SetSuperTip( Control control, SuperToolTip superTip ) => toolTip.SetToolTip( control, superTip == null ? null : string.Join( Environment.NewLine, superTip.Items ) );

		protected override void Dispose( bool disposing ) { if( disposing ) toolTip.Dispose(); base.Dispose( disposing ); }

		public ToolTipController() { }
		public ToolTipController( IContainer container ) { container?.Add( this ); }
		/// <summary>The colours the tips are asked to take.</summary>
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class SuperToolTip
	{
		public List<string> Items { get; } = new List<string>();
	}
}

namespace DevExpress.Utils.Collections
{
	public class Collection<T> : System.Collections.ObjectModel.Collection<T>
	{
		public void AddRange( IEnumerable<T> items ) { foreach( var i in items ) Add( i ); }
	}
}

namespace DevExpress.Utils.Menu
{
	public class DXMenuItem
	{
		public DXMenuItem() { }
		public DXMenuItem( string caption ) { Caption = caption; }
		public DXMenuItem( string caption, EventHandler click ) { Caption = caption; if( click != null ) Click += click; }
		public string Caption { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool BeginGroup { get; set; }
		public object Tag { get; set; }
		public Image Image { get; set; }
		public event EventHandler Click;
		public void PerformClick() => Click?.Invoke( this, EventArgs.Empty );

		internal virtual ToolStripItem ToToolStripItem()
		{
			var item = new ToolStripMenuItem( Caption, Image, ( s, e ) => PerformClick() ) { Enabled = Enabled, Visible = Visible, Tag = Tag };
			return item;
		}
	}

	public class DXMenuItemCollection : List<DXMenuItem> { }

	public class DXSubMenuItem : DXMenuItem
	{
		public DXSubMenuItem() { }
		public DXSubMenuItem( string caption ) : base( caption ) { }
		public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

		internal override ToolStripItem ToToolStripItem()
		{
			var item = new ToolStripMenuItem( Caption, Image ) { Enabled = Enabled, Visible = Visible, Tag = Tag };
			foreach( var child in Items ) item.DropDownItems.Add( child.ToToolStripItem() );
			return item;
		}
	}

	public class DXPopupMenu : DXSubMenuItem
	{
		/// <summary>Shows the items as a WinForms context menu at the given point of the control.</summary>
		public void Show( Control control, Point point )
		{
			var strip = new ContextMenuStrip();
			foreach( var item in Items ) if( item.Visible ) strip.Items.Add( item.ToToolStripItem() );
			strip.Show( control, point );
		}
	}
}

namespace DevExpress.Utils.Extensions
{
	public static class EnumerableExtensions
	{
		/// <summary>Runs the action on each item.</summary>
		public static void ForEach<T>( this IEnumerable<T> items, Action<T> action ) { foreach( var item in items ) action( item ); }
	}

	public static class DictionaryExtensions
	{
		/// <summary>The value stored under the key; else the factory's value, stored under it.</summary>
		public static TValue GetOrAdd<TKey, TValue>( this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> factory )
		{
			TValue value;
			if( !dictionary.TryGetValue( key, out value ) ) { value = factory( key ); dictionary.Add( key, value ); }
			return value;
		}

		/// <summary>The value stored under the key, else the given default.</summary>
		public static TValue GetValueOrDefault<TKey, TValue>( this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue )
		{
			TValue value;
			return dictionary.TryGetValue( key, out value ) ? value : defaultValue;
		}
	}
}

namespace DevExpress.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
	public enum ColumnSortOrder { None, Ascending, Descending }

	/// <summary>A data source that serves its own rows' child lists (master-detail).</summary>
	public interface IRelationList
	{
		int RelationCount { get; }
		string GetRelationName( int index, int relationIndex );
		bool IsMasterRowEmpty( int index, int relationIndex );
		System.Collections.IList GetDetailList( int index, int relationIndex );
	}
}
