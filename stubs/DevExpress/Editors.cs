// Stand-in for DevExpress.XtraEditors (DevExpress.XtraEditors.dll): repository items (cell editor settings) that make the WinForms DataGridView column they edit with, and the few plain editors the views place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Collections;

namespace DevExpress.XtraEditors.Mask
{
	public enum AutoCompleteType { Default, None, Strong, Optimistic }
	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

	public class MaskProperties
	{
		public AutoCompleteType AutoComplete { get; set; }
		public MaskType MaskType { get; set; }
		public string EditMask { get; set; } = string.Empty;
		public bool UseMaskAsDisplayFormat { get; set; }
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines { Glyph, Combo, Ellipsis, Close, Plus, Minus, Delete, OK, Undo, Redo, Search, Clear, DropDown }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum CheckStyles { Standard, Radio, UserDefined }

	public class EditorButton
	{
		public EditorButton() { }
		public EditorButton( ButtonPredefines kind ) { Kind = kind; }
		public EditorButton( ButtonPredefines kind, string caption ) { Kind = kind; Caption = caption; }
		public ButtonPredefines Kind { get; set; }
		public string Caption { get; set; } = string.Empty;
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public object Tag { get; set; }
		public Image Image { get; set; }
		public string ToolTip { get; set; }
	}

	public class EditorButtonCollection : Collection<EditorButton>
	{
		public void AddRange( EditorButton[] buttons ) { foreach( var b in buttons ) Add( b ); }
	}

	public class ComboBoxItemCollection : ArrayList
	{
		public void AddRange( object[] items ) { foreach( var i in items ) Add( i ); }
	}

	public class ImageComboBoxItem
	{
		public ImageComboBoxItem() { }
		public ImageComboBoxItem( string description, object value ) { Description = description; Value = value; }
		public ImageComboBoxItem( string description, object value, int imageIndex ) : this( description, value ) { ImageIndex = imageIndex; }
		public ImageComboBoxItem( object value ) : this( value?.ToString(), value ) { }
		public string Description { get; set; }
		public object Value { get; set; }
		public int ImageIndex { get; set; } = -1;
		public override string ToString() => Description;
	}

	public class ImageComboBoxItemCollection : Collection<ImageComboBoxItem>
	{
		public void AddRange( ImageComboBoxItem[] items ) { foreach( var i in items ) Add( i ); }

		/// <summary>One item per value of the enum, described by its name.</summary>
		public void AddEnum( Type enumType )
		{
			foreach( var value in Enum.GetValues( enumType ) ) Add( new ImageComboBoxItem( value.ToString(), value ) );
		}

		public ImageComboBoxItem GetItem( object value ) => this.FirstOrDefault( i => Equals( i.Value, value ) );
	}

	public class LookUpColumnInfo
	{
		public LookUpColumnInfo() { }
		public LookUpColumnInfo( string fieldName ) { FieldName = fieldName; }
		public LookUpColumnInfo( string fieldName, string caption ) : this( fieldName ) { Caption = caption; }
		public LookUpColumnInfo( string fieldName, string caption, int width ) : this( fieldName, caption ) { Width = width; }
		public LookUpColumnInfo( string fieldName, int width ) : this( fieldName ) { Width = width; }
		public LookUpColumnInfo( string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment )
			: this( fieldName, caption, width ) { Visible = visible; }
		public LookUpColumnInfo( string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder )
			: this( fieldName, caption, width, formatType, formatString, visible, alignment ) { }
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public int Width { get; set; }
		public bool Visible { get; set; } = true;
	}

	public class LookUpColumnInfoCollection : Collection<LookUpColumnInfo>
	{
		public void AddRange( LookUpColumnInfo[] columns ) { foreach( var c in columns ) Add( c ); }
	}

	public class CustomDisplayTextEventArgs : EventArgs
	{
		public CustomDisplayTextEventArgs( object value, string displayText ) { Value = value; DisplayText = displayText; }
		public object Value { get; }
		public string DisplayText { get; set; }
	}
	public delegate void CustomDisplayTextEventHandler( object sender, CustomDisplayTextEventArgs e );

	public class ConvertEditValueEventArgs : EventArgs
	{
		public ConvertEditValueEventArgs( object value ) { Value = value; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void ConvertEditValueEventHandler( object sender, ConvertEditValueEventArgs e );

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs( EditorButton button ) { Button = button; }
		public EditorButton Button { get; }
	}
	public delegate void ButtonPressedEventHandler( object sender, ButtonPressedEventArgs e );

	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs( object oldValue, object newValue ) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; set; }
	}
	public delegate void ChangingEventHandler( object sender, ChangingEventArgs e );
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>The settings of a cell editor; the grid asks it for the WinForms column that edits its cells and for the text it shows.</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		public string Name { get; set; }
		public bool ReadOnly { get; set; }
		public bool AutoHeight { get; set; } = true;
		public bool AllowFocused { get; set; } = true;
		public bool Enabled { get; set; } = true;
		public string NullText { get; set; } = string.Empty;
		public object Tag { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo EditFormat { get; } = new FormatInfo();

		public event CustomDisplayTextEventHandler CustomDisplayText;
		public event ConvertEditValueEventHandler FormatEditValue;
		public event ConvertEditValueEventHandler ParseEditValue;
		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event CancelEventHandler Validating;
		public event EventHandler Enter;

		public virtual void BeginInit() { }
		public virtual void EndInit() { }
		public virtual void BeginUpdate() { }
		public virtual void EndUpdate() { }

		/// <summary>The text a cell holding <paramref name="value"/> shows: the display format, then the CustomDisplayText handlers.</summary>
		public virtual string GetDisplayText( object value )
		{
			var args = new ConvertEditValueEventArgs( value );
			FormatEditValue?.Invoke( this, args );
			string text = value == null || value is DBNull ? NullText : DisplayFormat.GetDisplayText( args.Value );
			var display = new CustomDisplayTextEventArgs( value, text );
			CustomDisplayText?.Invoke( this, display );
			return display.DisplayText;
		}

		/// <summary>The value an edited text stands for, through the ParseEditValue handlers.</summary>
		public virtual object ParseEditText( object value )
		{
			var args = new ConvertEditValueEventArgs( value );
			ParseEditValue?.Invoke( this, args );
			return args.Value;
		}

		internal bool RaiseValidating()
		{
			var args = new CancelEventArgs();
			Validating?.Invoke( this, args );
			return !args.Cancel;
		}

		internal void RaiseEditValueChanged( object editor ) => EditValueChanged?.Invoke( editor, EventArgs.Empty );

		internal bool RaiseEditValueChanging( object editor, object oldValue, object newValue )
		{
			var args = new ChangingEventArgs( oldValue, newValue );
			EditValueChanging?.Invoke( editor, args );
			return !args.Cancel;
		}

		/// <summary>The WinForms column that edits cells with these settings.</summary>
		public virtual DataGridViewColumn CreateGridColumn() => new DataGridViewTextBoxColumn { ReadOnly = ReadOnly };

		public virtual void Assign( RepositoryItem item )
		{
			ReadOnly = item.ReadOnly; AutoHeight = item.AutoHeight; NullText = item.NullText;
			CustomDisplayText = item.CustomDisplayText; FormatEditValue = item.FormatEditValue; ParseEditValue = item.ParseEditValue;
		}
	}

	public class RepositoryItemCollection : Collection<RepositoryItem>
	{
		public void AddRange( RepositoryItem[] items ) { foreach( var i in items ) if( !Contains( i ) ) Add( i ); }
		public RepositoryItem this[ string name ] => this.FirstOrDefault( i => i.Name == name );
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		public Mask.MaskProperties Mask { get; } = new Mask.MaskProperties();
		public int MaxLength { get; set; }
		public DefaultBoolean AllowNullInput { get; set; }
		public CharacterCasing CharacterCasing { get; set; }
		public char PasswordChar { get; set; }
		public override DataGridViewColumn CreateGridColumn()
			=> new DataGridViewTextBoxColumn { ReadOnly = ReadOnly, MaxInputLength = MaxLength > 0 ? MaxLength : 32767 };
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
		public TextEditStyles TextEditStyle { get; set; }
		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;

		/// <summary>Presses a button of the editor: the ButtonPressed then ButtonClick handlers run.</summary>
		public virtual void PerformClick( object editor, EditorButton button )
		{
			var args = new ButtonPressedEventArgs( button );
			ButtonPressed?.Invoke( editor, args );
			ButtonClick?.Invoke( editor, args );
		}

		public override DataGridViewColumn CreateGridColumn()
			=> new DataGridViewTextBoxColumn { ReadOnly = ReadOnly || TextEditStyle != TextEditStyles.Standard };
	}

	public class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		public bool CloseOnLostFocus { get; set; } = true;
		public bool CloseOnOuterMouseClick { get; set; } = true;
		public bool ShowPopupCloseButton { get; set; } = true;
		public bool PopupSizeable { get; set; } = true;
		public bool ShowPopupShadow { get; set; } = true;
		public int PopupWidth { get; set; }
		public bool ImmediatePopup { get; set; }
		public event EventHandler Popup;
		public event EventHandler Closed;
		internal void RaisePopup( object editor ) => Popup?.Invoke( editor, EventArgs.Empty );
		internal void RaiseClosed( object editor ) => Closed?.Invoke( editor, EventArgs.Empty );
	}

	public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
	{
		public Control PopupControl { get; set; }
	}

	public class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public object DataSource { get; set; }
		public int DropDownRows { get; set; } = 7;
		public bool Sorted { get; set; }
		public event EventHandler SelectedIndexChanged;
		internal void RaiseSelectedIndexChanged( object editor ) => SelectedIndexChanged?.Invoke( editor, EventArgs.Empty );

		public override DataGridViewColumn CreateGridColumn()
		{
			var column = new DataGridViewComboBoxColumn { ReadOnly = ReadOnly, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, MaxDropDownItems = Math.Max( 1, DropDownRows ) };
			foreach( var item in Sorted ? Items.Cast<object>().OrderBy( i => i?.ToString() ) : Items.Cast<object>() ) column.Items.Add( item );
			return column;
		}
	}

	public class RepositoryItemImageComboBox : RepositoryItemPopupBase
	{
		public ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
		public object SmallImages { get; set; }
		public int DropDownRows { get; set; } = 7;

		public override string GetDisplayText( object value ) => base.GetDisplayText( Items.GetItem( value )?.Description ?? value );

		public override DataGridViewColumn CreateGridColumn()
		{
			var column = new DataGridViewComboBoxColumn { ReadOnly = ReadOnly, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, DisplayMember = "Description", ValueMember = "Value" };
			foreach( var item in Items ) column.Items.Add( item );
			return column;
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		public object ValueChecked { get; set; } = true;
		public object ValueUnchecked { get; set; } = false;
		public object ValueGrayed { get; set; }
		public bool AllowGrayed { get; set; }
		public CheckStyles CheckStyle { get; set; }
		public string Caption { get; set; } = string.Empty;
		public event EventHandler CheckedChanged;
		internal void RaiseCheckedChanged( object editor ) => CheckedChanged?.Invoke( editor, EventArgs.Empty );

		public override DataGridViewColumn CreateGridColumn()
			=> new DataGridViewCheckBoxColumn { ReadOnly = ReadOnly, TrueValue = ValueChecked, FalseValue = ValueUnchecked, IndeterminateValue = ValueGrayed, ThreeState = AllowGrayed };
	}

	public class RepositoryItemDateEdit : RepositoryItemPopupBase
	{
		public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
		public DateTime MinValue { get; set; } = DateTime.MinValue;
		public DateTime MaxValue { get; set; } = DateTime.MaxValue;
		public bool VistaDisplayMode { get; set; }
		public bool VistaEditTime { get; set; }
		public override string GetDisplayText( object value )
			=> value is DateTime d && string.IsNullOrEmpty( DisplayFormat.FormatString ) ? base.GetDisplayText( d.ToShortDateString() ) : base.GetDisplayText( value );
	}

	public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
	{
		public string TimeEditMask { get; set; } = "T";
		public override string GetDisplayText( object value )
			=> value is DateTime d && string.IsNullOrEmpty( DisplayFormat.FormatString ) ? base.GetDisplayText( d.ToString( TimeEditMask ) ) : base.GetDisplayText( value );
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		public decimal MinValue { get; set; }
		public decimal MaxValue { get; set; }
		public bool IsFloatValue { get; set; } = true;
	}

	public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
	{
		object dataSource;
		public object DataSource { get => dataSource; set { dataSource = value; DataSourceChanged?.Invoke( this, EventArgs.Empty ); } }
		public string DisplayMember { get; set; } = string.Empty;
		public string ValueMember { get; set; } = string.Empty;
		public event EventHandler DataSourceChanged;

		protected IEnumerable<object> Rows => ListBindingHelper.GetList( dataSource ) is IEnumerable list ? list.Cast<object>() : Enumerable.Empty<object>();

		protected static object Field( object row, string member )
		{
			if( row == null || string.IsNullOrEmpty( member ) ) return row;
			return TypeDescriptor.GetProperties( row ).Find( member, true )?.GetValue( row );
		}

		/// <summary>The row of the data source whose ValueMember equals <paramref name="value"/>.</summary>
		public object GetDataSourceRowByKeyValue( object value ) => Rows.FirstOrDefault( r => Equals( Field( r, ValueMember ), value ) );

		public override string GetDisplayText( object value )
		{
			var row = GetDataSourceRowByKeyValue( value );
			return base.GetDisplayText( row != null ? Field( row, DisplayMember ) : value );
		}

		public override DataGridViewColumn CreateGridColumn()
		{
			var column = new DataGridViewComboBoxColumn { ReadOnly = ReadOnly, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
			if( dataSource != null ) { column.DataSource = dataSource; column.DisplayMember = DisplayMember; column.ValueMember = ValueMember; }
			return column;
		}
	}

	public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
	{
		public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
		public bool ShowHeader { get; set; } = true;
		public bool ShowFooter { get; set; } = true;
		public int DropDownRows { get; set; } = 7;
	}

	public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
	{
	}

	public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEdit
	{
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		public bool WordWrap { get; set; } = true;
	}
}

namespace DevExpress.XtraEditors
{
	public class BaseStyleControl : Control
	{
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	/// <summary>An editor control over its repository item's settings, holding an EditValue.</summary>
	public class BaseEdit : Control
	{
		object editValue;
		public object EditValue
		{
			get => editValue;
			set
			{
				if( Equals( editValue, value ) ) return;
				if( !PropertiesBase.RaiseEditValueChanging( this, editValue, value ) ) return;
				editValue = value;
				OnEditValueChanged();
			}
		}
		protected virtual Repository.RepositoryItem PropertiesBase { get; } = new Repository.RepositoryItem();
		public event EventHandler EditValueChanged;
		protected virtual void OnEditValueChanged()
		{
			PropertiesBase.RaiseEditValueChanged( this );
			EditValueChanged?.Invoke( this, EventArgs.Empty );
		}
		public override string Text { get => PropertiesBase.GetDisplayText( editValue ); set => EditValue = value; }
	}

	public class TextEdit : BaseEdit
	{
		public Repository.RepositoryItemTextEdit Properties { get; } = new Repository.RepositoryItemTextEdit();
		protected override Repository.RepositoryItem PropertiesBase => Properties;
	}

	/// <summary>A text editor with buttons; the callers read its text.</summary>
	public class ButtonEdit : TextEdit { }

	public class SimpleButton : Button
	{
		public string ToolTip { get; set; }
	}

	public class LabelControl : Label
	{
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class PanelControl : Panel
	{
		public new BorderStyles BorderStyle { get; set; }
	}

	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

	public class XtraUserControl : UserControl { }
}

namespace DevExpress.XtraEditors
{
	public enum DropDownArrowStyle { Default, SplitButton, Show, Hide }

	/// <summary>A button with a drop-down: the arrow part (or the whole button without a split) shows its drop-down menu.</summary>
	public class DropDownButton : SimpleButton
	{
		public DropDownArrowStyle DropDownArrowStyle { get; set; }
		public XtraBars.PopupMenu DropDownControl { get; set; }
		public event EventHandler ArrowButtonClick;

		bool HasMenu => DropDownControl != null && DropDownControl.ItemLinks.Count > 0 && DropDownArrowStyle != DropDownArrowStyle.Hide;

		protected override void OnClick( EventArgs e )
		{
			var point = PointToClient( Cursor.Position );
			bool onArrow = DropDownArrowStyle == DropDownArrowStyle.SplitButton ? point.X > Width - 16 : DropDownArrowStyle == DropDownArrowStyle.Show;
			if( HasMenu && ( onArrow || DropDownArrowStyle == DropDownArrowStyle.Default ) )
			{
				ArrowButtonClick?.Invoke( this, EventArgs.Empty );
				DropDownControl.ShowPopup( PointToScreen( new Point( 0, Height ) ) );
				return;
			}
			base.OnClick( e );
		}
	}
}

namespace DevExpress.XtraEditors
{
	/// <summary>A check box editor whose EditValue is its repository item's checked or unchecked value.</summary>
	public class CheckEdit : BaseEdit
	{
		public Repository.RepositoryItemCheckEdit Properties { get; } = new Repository.RepositoryItemCheckEdit();
		protected override Repository.RepositoryItem PropertiesBase => Properties;
		public event EventHandler CheckedChanged;

		public bool Checked
		{
			get => Equals( EditValue, Properties.ValueChecked );
			set => EditValue = value ? Properties.ValueChecked : Properties.ValueUnchecked;
		}

		public CheckState CheckState
		{
			get => Checked ? CheckState.Checked : Properties.AllowGrayed && Equals( EditValue, Properties.ValueGrayed ) ? CheckState.Indeterminate : CheckState.Unchecked;
			set => EditValue = value == CheckState.Checked ? Properties.ValueChecked : value == CheckState.Indeterminate ? Properties.ValueGrayed : Properties.ValueUnchecked;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			Properties.RaiseCheckedChanged( this );
			CheckedChanged?.Invoke( this, EventArgs.Empty );
			Invalidate();
		}

		protected override void OnClick( EventArgs e ) { base.OnClick( e ); if( !Properties.ReadOnly ) Checked = !Checked; }

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			CheckBoxRenderer.DrawCheckBox( e.Graphics, new Point( 0, Math.Max( 0, ( Height - 13 ) / 2 ) ),
				CheckState == CheckState.Checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : CheckState == CheckState.Indeterminate ? System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal );
			TextRenderer.DrawText( e.Graphics, Properties.Caption, Font, new Point( 16, Math.Max( 0, ( Height - Font.Height ) / 2 ) ), ForeColor );
		}
	}
}
