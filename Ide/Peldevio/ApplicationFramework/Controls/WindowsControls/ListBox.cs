/*
 * A WPF list box whose entries, selection and bound Value are kept in step by a MultiTextLogic
 * helper working on a StringIntervalMapper. The Texts list goes through an IntervalsSynchronizer
 * into the mapper's intervals, and MultiTextLogic rebuilds the displayed strings from them.
 * Changes to Texts, to the mapper or its intervals, to Value, or to the selection are each routed
 * into MultiTextLogic. While the strings are being rebuilt, the isUpdatingTexts flag makes
 * selection changes be ignored, so the rebuild does not overwrite Value.
 */
namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using Peldevio.ApplicationFramework.Attributes;
	using Peldevio.ApplicationFramework.Common.Dynamics;
	using Peldevio.ApplicationFramework.Common.MultiLanguage;
	using Peldevio.ApplicationFramework.Controls.Logic;
	using Peldevio.ApplicationFramework.Interfaces;

	[Core.Controls.Api.Attributes.HelpIDAttribute("objects.html#list-box-object")]
	[Core.Controls.Api.ControlMetadataAttribute(typeof(ListBox), DefaultWidth = 100d, DefaultHeight = 30d, DisplayName = "ListBoxObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", FontIconUniCodeCharacter = "\uDB81\uDFC7", IsKeyPanelType = true)]
	[Core.Controls.Api.Mappings.MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.ListBox))]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(Visibility), "Visible")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(IsEnabled), "Enabled")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(FontSize), "FontSizePixels")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(FontWeight), "Bold")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(FontStyle), "Italic")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(Foreground), "ForeColor")]
	[Core.Controls.Api.Mappings.MappedCFProperty(nameof(Background), "BackColor")]
	[Core.Controls.Api.Mappings.MappedCFEvent(nameof(MouseEnter), nameof(MouseEnter), Core.Api.Platform.TargetPlatform.Device)]
	[Core.Controls.Api.Mappings.MappedCFEvent(nameof(MouseLeave), nameof(MouseLeave), Core.Api.Platform.TargetPlatform.Device)]
	[Core.Controls.Api.Mappings.MappedCFEvent(nameof(MouseUp), nameof(MouseUp), null)]
	[Core.Controls.Api.Mappings.MappedCFEvent(nameof(MouseDown), nameof(MouseDown), null)]
	[Core.Controls.Api.Mappings.MappedCFEvent(nameof(SelectionChanged), nameof(SelectionChanged), null)]
	[Peldevio.ApplicationFramework.Attributes.ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.ListBoxAdapter))]
	[Peldevio.ApplicationFramework.Attributes.RibbonDefaultContext("General")]
	[Peldevio.ApplicationFramework.Attributes.RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextSelectorViewModel, ControlsIde")]
	[DefaultProperty(nameof(Value))]
	public class ListBox :
		System.Windows.Controls.ListBox,
		ISupportStringIntervals,
		IValueSelector,
		IValue,
		ISubItems,
		ISubItemsBase,
		IParentContainer,
		IDisplayName,
		IFontInitialInfo
	{
		public static readonly DependencyProperty IntervalMapperProperty;
		public static readonly DependencyProperty TextsProperty;
		public static readonly DependencyProperty ValueProperty;

		// Shared group name that ties IntervalMapper, Texts and Value together as dependent
		// properties in the property configuration.
		private const string TextIntervalsGroup = "TextIntervalsGroup";
		private readonly MultiTextLogic multiTextLogic;
		private IntervalsSynchronizer<StringInterval> intervalsSynchronizer;
		// Set only inside OnTextsChanged, while the synchronizer and the displayed strings are
		// being rebuilt; OnSelectionChanged and nested Texts changes return early while it is
		// true.
		private bool isUpdatingTexts;
		// Stored only for IFontInitialInfo; nothing in this class reads it.
		private System.Windows.Media.FontFamily initialFont;
		private double initialFontSize;

		static ListBox()
		{
			// Makes WPF look up the default style keyed on this type instead of the base list box
			// style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBox), new FrameworkPropertyMetadata(typeof(ListBox)));
			Control.BorderThicknessProperty.OverrideMetadata(typeof(ListBox), new FrameworkPropertyMetadata(new Thickness(ResourceLoader.GetDouble(1))));

			FrameworkPropertyMetadata intervalMapperPropertyMetadata = new FrameworkPropertyMetadata(null, OnIntervalMapperChanged);
			IntervalMapperProperty = DependencyProperty.Register(nameof(IntervalMapper), typeof(StringIntervalMapper), typeof(ListBox), intervalMapperPropertyMetadata);

			FrameworkPropertyMetadata textsPropertyMetadata = new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Journal, OnTextsChanged);
			// Shares the Label's Texts property but with this type's own metadata, so
			// OnTextsChanged fires for list boxes.
			TextsProperty = Peldevio.ApplicationFramework.Controls.Label.TextsProperty.AddOwner(typeof(ListBox), textsPropertyMetadata);

			Control.BorderBrushProperty.OverrideMetadata(typeof(ListBox), new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Black));

			FrameworkPropertyMetadata valuePropertyMetadata = new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValuePropertyChanged);
			// Reuses the Meter's Value property with a default of 0 and two-way binding by
			// default, so a binding on Value writes the selection back to its source.
			ValueProperty = Peldevio.ApplicationFramework.Controls.Controls.Meter.ValueProperty.AddOwner(typeof(ListBox), valuePropertyMetadata);
		}

		public ListBox()
		{
			// Created first because the setters below raise change callbacks that call into
			// multiTextLogic.
			this.multiTextLogic = new MultiTextLogic(this);
			this.Value = 0;
			// Assigned before Texts, so that OnIntervalMapperChanged has already given the
			// synchronizer and multiTextLogic the mapper's intervals when OnTextsChanged runs.
			this.IntervalMapper = new StringIntervalMapper(this);
			this.isUpdatingTexts = false;
			this.Texts = new BindingList<string>();
		}

		#region Implementation of IValue
		object IValue.Value
		{
			get
			{
				return this.Value;
			}
			set
			{
				this.Value = value;
			}
		}

		event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> IValue.ValueChange
		{
			add
			{
			}
			remove
			{
			}
		}
		#endregion

		#region Implementation of IValueSelector
		object IValueSelector.SelectedItem
		{
			get
			{
				return this.SelectedItem;
			}
			set
			{
				this.SelectedItem = value;
			}
		}

		bool IValueSelector.IsInitialized
		{
			get
			{
				return this.IsInitialized;
			}
		}

		// Adds straight to the WPF item collection, bypassing Texts and the intervals.
		void IValueSelector.Add(object item)
		{
			this.Items.Add(item);
		}

		void IValueSelector.Clear()
		{
			this.Items.Clear();
		}

		#endregion

		#region Implementation of ISupportStringIntervals

		System.Collections.IList ISupportStringIntervals.Intervals { get { return this.Intervals; } }
		#endregion

		#region Implementation of IParentContainer
		object IParentContainer.Parent
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Implementation of IDisplayName

		string IDisplayName.DisplayName { get { return this.Name; } }
		#endregion

		#region Implementation of ISubItemsBase

		ICollection ISubItemsBase.Items
		{
			get
			{
				// With no mapper, a new empty list is returned, so callers get an empty collection
				// rather than null.
				if (this.IntervalMapper != null)
				{
					return this.IntervalMapper.Intervals;
				}

				return new ArrayList();
			}
		}
		#endregion

		#region Implementation of IFontInitialInfo

		System.Windows.Media.FontFamily IFontInitialInfo.InitialFont
		{
			get
			{
				return this.initialFont;
			}
			set
			{
				this.initialFont = value;
			}
		}

		double IFontInitialInfo.InitialFontSize
		{
			get
			{
				return this.initialFontSize;
			}
			set
			{
				this.initialFontSize = value;
			}
		}
		#endregion

		[ComplexDefaultValue]
		[Browsable(false)]
		[Core.Controls.Api.Configuration.DependentPropertyGroup(GroupName = TextIntervalsGroup)]
		public StringIntervalMapper IntervalMapper
		{
			get
			{
				return (StringIntervalMapper)GetValue(IntervalMapperProperty);
			}
			set
			{
				this.SetValue(IntervalMapperProperty, value);
			}
		}

		[Localizable(true)]
		[System.ComponentModel.DisplayName("Property_Texts")]
		[System.ComponentModel.Category("PropertyCategory_Text")]
		[Peldevio.ApplicationFramework.Attributes.PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[MultiTextProperty(nameof(ListBox.IntervalMapper))]
		[Core.Controls.Api.Configuration.DependentPropertyGroup(GroupName = TextIntervalsGroup, SortOrder = 1)]
		public BindingList<string> Texts
		{
			get
			{
				return (BindingList<string>)this.GetValue(TextsProperty);
			}

			set
			{
				this.SetValue(TextsProperty, value);
			}
		}

		// Reads through IntervalMapper, so a mapper must be set.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StringIntervalList Intervals
		{
			get
			{
				return this.IntervalMapper.Intervals;
			}
		}

		[System.ComponentModel.DisplayName("Property_TagName")]
		[Core.Controls.Api.Configuration.DependentPropertyGroup(GroupName = TextIntervalsGroup)]
		public object Value
		{
			get
			{
				return this.GetValue(ValueProperty);
			}

			set
			{
				this.SetValue(ValueProperty, value);
			}
		}

		// Hides the base property only to mark it as not bindable; the value is stored in the base
		// control.
		[Bindable(false)]
		public new bool IsTextSearchCaseSensitive
		{
			get
			{
				return base.IsTextSearchCaseSensitive;
			}
			set
			{
				base.IsTextSearchCaseSensitive = value;
			}
		}

		// Same collection as the base; redeclared only to hide it from designer serialization,
		// since the entries come from Texts.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ItemCollection Items
		{
			get
			{
				return base.Items;
			}
		}

		private IntervalsSynchronizer<StringInterval> IntervalsSynchronizer
		{
			get
			{
				// Created lazily because OnIntervalMapperChanged can run from the constructor,
				// before any other field setup.
				return this.intervalsSynchronizer ?? (this.intervalsSynchronizer = new IntervalsSynchronizer<StringInterval>());
			}
		}

		public bool ShouldSerializeIntervalMapper()
		{
			// A null mapper or null intervals count as nothing to serialize. For example, one
			// interval gives false and two give true.
			if (this.IntervalMapper != null && this.IntervalMapper.Intervals != null)
			{
				return this.IntervalMapper.Intervals.Count > 1;
			}

			return false;
		}

		public void ResetIntervalMapper()
		{
			// Only a mapper with more than one interval is replaced by a fresh one owned by this
			// control. A default-like mapper is kept.
			if (ShouldSerializeIntervalMapper())
			{
				this.IntervalMapper = new StringIntervalMapper(this);
			}
		}

		public override void EndInit()
		{
			// Pushes the mapper that was set during initialization into multiTextLogic before
			// base.EndInit marks the control as initialized.
			this.multiTextLogic.StringIntervalMapper = this.IntervalMapper;
			base.EndInit();
		}

		public bool AddString(int index, string stringToAdd)
		{
			return this.multiTextLogic.AddString(index, stringToAdd);
		}

		public void RemoveString(int index, string stringToRemove)
		{
			this.multiTextLogic.RemoveString(index, stringToRemove);
		}

		private static void OnIntervalMapperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ListBox control = (ListBox)d;

			StringIntervalMapper oldMapper = e.OldValue as StringIntervalMapper;
			if (oldMapper != null)
			{
				// Unhooks the old mapper so its later interval changes no longer rebuild this
				// control's strings.
				oldMapper.IntervalsChanged -= control.OnIntervalsChanged;
			}

			StringIntervalMapper newMapper = e.NewValue as StringIntervalMapper;
			if (newMapper != null)
			{
				newMapper.IntervalsChanged += control.OnIntervalsChanged;
			}

			// Reads the current property value rather than e.NewValue, then makes this control the
			// mapper's owner and points the synchronizer at its intervals. A mapper built
			// elsewhere thus reports back to this control.
			control.multiTextLogic.StringIntervalMapper = control.IntervalMapper;
			control.IntervalMapper.Owner = control;
			control.IntervalsSynchronizer.Intervals = control.IntervalMapper.Intervals;
		}

		private static void OnTextsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ListBox control = (ListBox)d;

			// Prevents reentry when the synchronizer or the rebuild changes Texts again.
			if (control.isUpdatingTexts)
			{
				return;
			}

			control.isUpdatingTexts = true;
			// Syncs the texts into the intervals before rebuilding the displayed strings, so the
			// rebuild sees the new texts.
			control.IntervalsSynchronizer.Texts = control.Texts;
			control.multiTextLogic.UpdateStringsInControl();
			// Cleared before reselecting from Value. The SelectionChanged raised by that
			// reselection is therefore handled normally, not swallowed.
			control.isUpdatingTexts = false;
			control.UpdateSelectDataFromSelfInternal();
		}

		private void UpdateSelectDataFromSelfInternal()
		{
			this.multiTextLogic.UpdateSelectedItemBasedOnValue();
		}

		// Only rebuilds the displayed strings; unlike OnTextsChanged it does not reselect from
		// Value.
		private void OnIntervalsChanged(object sender, EventArgs e)
		{
			this.multiTextLogic.UpdateStringsInControl();
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			// Returning here also skips base.OnSelectionChanged, so no SelectionChanged event is
			// raised for selection churn caused by rebuilding the items.
			if (this.isUpdatingTexts)
			{
				return;
			}

			// Value is updated before the base call raises SelectionChanged, so handlers of that
			// event already see the new Value.
			this.multiTextLogic.SetValueBasedOnSelection();
			base.OnSelectionChanged(e);
		}

		private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ListBox control = d as ListBox;

			if (control != null)
			{
				// Reselects the entry that matches the new Value; this is the Value-to-selection
				// direction, and OnSelectionChanged handles the opposite one.
				control.UpdateSelectDataFromSelfInternal();
			}
		}
	}

}
