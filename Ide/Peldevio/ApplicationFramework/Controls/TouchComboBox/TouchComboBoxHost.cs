using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Configuration;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using WinColor = System.Windows.Media.Color;

namespace Peldevio.ApplicationFramework.Controls.TouchComboBox
{
    /// <summary>
    /// WPF host around a TouchComboBoxHostCF. Appearance, texts and intervals flow from this object
    /// into the hosted control, and a selection made in the hosted control flows back out through
    /// Value.
    /// </summary>
    [DisablePhotographing]
    [HelpID("objects.html#touch-combo-box-object")]
    [ControlMetadata(typeof(TouchComboBoxHost), DefaultWidth = 200, DefaultHeight = 40, DisplayName = "TouchComboBoxObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\udb81\udfd4", Priority = 37)]
    [MappedCFType(typeof(TouchComboBoxHostCF))]
    [ScriptAdapter(typeof(TouchComboBoxAdapter))]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchComboBox.SettingsViewModel, ControlsIde", SortOrder = 0)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextSelectorViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchSettingsViewModel, ControlsIde", SortOrder = 2)]
    [DefaultProperty("Value")]
    public class TouchComboBoxHost : RescoHostCFContentHost, ISupportStringIntervals, ISubItems, ISubItemsBase, IParentContainer, IDisplayName
    {
        #region Static fields
        /// <summary>
        /// Dependent property for the "IntervalMapper" category.
        /// </summary>
        public static readonly DependencyProperty IntervalMapperProperty;

        /// <summary>
        /// This variable specifies the value of the associated tagname to assign to this Control.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// This variable specifies the collection of strings to display in this Control as item labels.
        /// </summary>
        public static readonly DependencyProperty TextsProperty;

        /// <summary>
        /// This Property specifies the alternate background color of this Control.
        /// </summary>
        public static readonly DependencyProperty AlternateBackgroundProperty;

        /// <summary>
        /// This Property specifies the selected foreground color of this Control.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty;

        /// <summary>
        /// This Property specifies the selected background color of this Control.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty;

        /// <summary>
        /// This Property specifies the alternate foreground color of this Control.
        /// </summary>
        public static readonly DependencyProperty AlternateForegroundProperty;

        /// <summary>
        /// This Property specifies the separator color.
        /// </summary>
        public static readonly DependencyProperty SeparatorColorProperty;

        /// <summary>
        /// IntervalMapper, Texts and Value all name this group through DependentPropertyGroup, so
        /// renaming it must keep all three in step.
        /// </summary>
        private const string TextIntervalsGroup = "TextIntervalsGroup";

        static TouchComboBoxHost()
        {
            FrameworkPropertyMetadata metadata;

            ForceStaticConstructor();

            // WPF knows the property by the registered name, which differs from the CLR property
            // name. Changing the string changes the property's identity.
            IntervalMapperProperty = DependencyProperty.Register("IntervalMapperDependencyProperty", typeof(StringIntervalMapper), typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { PropertyChangedCallback = OnIntervalMapperPropertyChanged });

            // AddOwner shares Meter's Value property identity, so both controls answer to the same
            // DependencyProperty. The default is a boxed int 0, although the CLR property is typed
            // object.
            ValueProperty = Controls.Meter.ValueProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata(0, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(34), OnValuePropertyChanged));

            // No default value is given here. A reference default would be one list shared by
            // every instance, so the constructor assigns a new list per instance instead.
            TextsProperty = Label.TextsProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { PropertyChangedCallback = OnTextsPropertyChanged });

            AlternateBackgroundProperty = TouchListBox.TouchListBoxHost.AlternateBackgroundProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = new System.Windows.Media.LinearGradientBrush(WinColor.FromRgb((byte)ResourceLoader.GetInt(30), (byte)ResourceLoader.GetInt(47), (byte)ResourceLoader.GetInt(47)), WinColor.FromRgb((byte)ResourceLoader.GetInt(48), (byte)ResourceLoader.GetInt(48), (byte)ResourceLoader.GetInt(48)), new Point(ResourceLoader.GetDouble(0), ResourceLoader.GetDouble(0)), new Point(ResourceLoader.GetDouble(0), ResourceLoader.GetDouble(1))), PropertyChangedCallback = OnAlternateBackgroundChanged });

            AlternateForegroundProperty = TouchListBox.TouchListBoxHost.AlternateForegroundProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = new System.Windows.Media.SolidColorBrush(WinColor.FromRgb((byte)ResourceLoader.GetInt(49), (byte)ResourceLoader.GetInt(49), (byte)ResourceLoader.GetInt(49))), PropertyChangedCallback = OnAlternateForegroundPropertyChanged });

            SelectedBackgroundProperty = TouchListBox.TouchListBoxHost.SelectedBackgroundProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = new System.Windows.Media.SolidColorBrush(WinColor.FromRgb((byte)ResourceLoader.GetInt(50), (byte)ResourceLoader.GetInt(51), (byte)ResourceLoader.GetInt(28))), PropertyChangedCallback = OnSelectedBackgroundChanged });

            SelectedForegroundProperty = TouchListBox.TouchListBoxHost.SelectedForegroundProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = Brushes.White, PropertyChangedCallback = OnSelectedForegroundChanged });

            SeparatorColorProperty = TouchListBox.TouchListBoxHost.SeparatorColorProperty.AddOwner(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = new System.Windows.Media.SolidColorBrush(Colors.White), PropertyChangedCallback = OnSeparatorForeGroundChanged });

            // Overrides the Background default for this type only; base and sibling types keep
            // theirs.
            System.Windows.Controls.Control.BackgroundProperty.OverrideMetadata(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = new System.Windows.Media.LinearGradientBrush(Colors.White, WinColor.FromRgb((byte)ResourceLoader.GetInt(52), (byte)ResourceLoader.GetInt(52), (byte)ResourceLoader.GetInt(52)), new Point(ResourceLoader.GetDouble(0), ResourceLoader.GetDouble(0)), new Point(ResourceLoader.GetDouble(0), ResourceLoader.GetDouble(1))) });

            // Makes the theme look up a style keyed by this type rather than by the base type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TouchComboBoxHost), metadata = new FrameworkPropertyMetadata { DefaultValue = typeof(TouchComboBoxHost) });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchComboBoxHost"/> class.
        /// </summary>
        public TouchComboBoxHost()
        {
            // This must come first. Setting Texts and IntervalMapper below runs their change
            // callbacks, and those reach the hosted control through HostedControlCF.
            HostedControl = new TouchComboBoxHostCF();

            // A fresh list for each instance, so items added on one control never show up on
            // another.
            Texts = new BindingList<string>();

            // Detached again in Dispose.
            HostedControlCF.SelectedValueChanged += OnSelectedValueChanged;

            // Assigning the mapper runs OnIntervalMapperPropertyChanged. That subscribes to
            // IntervalsChanged and builds the hosted control's mapper.
            IntervalMapper = new StringIntervalMapper(this);
        }

#endregion

        /// <summary>
        /// The cast assumes HostedControl is always the TouchComboBoxHostCF created in the
        /// constructor.
        /// </summary>
        private TouchComboBoxHostCF HostedControlCF
        {
            get { return (TouchComboBoxHostCF)HostedControl; }
        }

        /// <summary>
        /// Initializes control properties to the hosted control.
        /// </summary>
        protected override void InitializeHostedControlDefaultValues()
        {
            // Property-changed callbacks do not run for values that were never changed from their
            // defaults. Invoking them here pushes the default brushes into the hosted control.
            base.InitializeHostedControlDefaultValues();

            // invoke property set methods of this class for specified dependency property instances.
            // this method accomplish setting property values to the hosted control

            InvokePropertyChangedCallback(AlternateBackgroundProperty);
            InvokePropertyChangedCallback(AlternateForegroundProperty);
            InvokePropertyChangedCallback(SeparatorColorProperty);
            InvokePropertyChangedCallback(SelectedBackgroundProperty);
            InvokePropertyChangedCallback(SelectedForegroundProperty);
        }

        /// <summary>
        /// Moves the IntervalsChanged subscription from the old mapper to the new one, so a
        /// replaced mapper stops driving this control.
        /// </summary>
        private static void OnIntervalMapperPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (TouchComboBoxHost) d;
            // Callbacks can still arrive after the hosted control is disposed, for example from
            // bindings. Touching it then is avoided.
            if (owner.IsHostedControlDisposed)
                return;

            var oldValue = e.OldValue as StringIntervalMapper;
            if (oldValue != null)
                oldValue.IntervalsChanged -= owner.OnIntervalMapperIntervalsChanged;

            var newValue = e.NewValue as StringIntervalMapper;
            if (newValue != null)
                newValue.IntervalsChanged += owner.OnIntervalMapperIntervalsChanged;

            // Rebuilds the hosted mapper from the new intervals before the mapper's Owner is set.
            UpdateHostedControlIntervalMapper(owner);
            owner.IntervalMapper.Owner = owner;
        }

        // This method update host control interval mapper property.
        private static void UpdateHostedControlIntervalMapper(TouchComboBoxHost host)
        {
            // Builds a new hosted mapper on every call rather than editing the old one. Intervals
            // are added in list order, so position n in the hosted mapper matches position n here.
            var mapper = new StringIntervalMapperCF();
            foreach (StringInterval interval in host.IntervalMapper.Intervals)
                mapper.AddInterval(interval.Start, interval.End, interval.Value);
            host.HostedControlCF.IntervalMapper = mapper;
        }

        // This method update host control intervals value if the interval use data binding.
        private void UpdateHostControlIntervalsValue()
        {
            // Matches intervals by position. This relies on the hosted mapper having been built
            // from the same list, in the same order and count, by
            // UpdateHostedControlIntervalMapper.
            var index = 0;
            foreach (StringInterval interval in IntervalMapper.Intervals)
            {
                var dp = interval.GetDependencyProperty("Value");
                // Only intervals whose Value is data bound are copied. Start, End and unbound
                // values stay as they were at the last rebuild.
                if (BindingOperations.GetBindingExpression(interval, dp) != null)
                    HostedControlCF.IntervalMapper.Intervals[index].Value = interval.Value;

                index++;
            }
        }

        #region Release resources

        protected override void Dispose(bool disposing)
        {
            // Detached before base disposal so the hosted control is still reachable through
            // HostedControlCF and cannot call back into a disposed host.
            HostedControlCF.SelectedValueChanged -= OnSelectedValueChanged;

            base.Dispose(disposing);
        }
        #endregion

        #region Property Change Handler
        private void OnIntervalMapperIntervalsChanged(object sender, EventArgs e)
        {
            // In the designer any interval edit rebuilds the whole hosted mapper and redraws. At
            // runtime only bound interval values are refreshed.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                UpdateHostedControlIntervalMapper(this);
                Invalidate();
            }
            else
            {
                UpdateHostControlIntervalsValue();
            }
        }

        // Update the Text property to hosted control, for plc to design mapping.
        private static void OnTextsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            // Runs only when the list itself is replaced. Adding or editing items inside the same
            // BindingList does not call this method.
            owner.HostedControlCF.Texts = owner.Texts;
        }

        // Update the AlternateForeground property to hosted control, for plc to design mapping.
        private static void OnAlternateForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            // The hosted control takes this setting as a color, so the brush goes through
            // SetColorProperty. The backgrounds below keep the brush through SetBrushProperty.
            owner.SetColorProperty(owner.HostedControlCF, e.NewValue, (control, color) => control.AlternateForeground = color);
        }

        // Update the SelectedForeground property to hosted control, for plc to design mapping.
        private static void OnSelectedForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            owner.SetColorProperty(owner.HostedControlCF, e.NewValue, (control, color) => control.SelectedForeground = color);
        }

        // Update the SeparatorColor property to hosted control, for plc to design mapping.
        private static void OnSeparatorForeGroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            owner.SetColorProperty(owner.HostedControlCF, e.NewValue, (control, color) => control.SeparatorColor = color);
        }

        // Update the SelectedBackground property to hosted control, for plc to design mapping.
        private static void OnSelectedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            owner.SetBrushProperty(owner.HostedControlCF, e.NewValue, (control, brush) => control.SelectedBackground = brush);
        }

        // Update the AlternateBackground property to hosted control, for plc to design mapping.
        private static void OnAlternateBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            owner.SetBrushProperty(owner.HostedControlCF, e.NewValue, (control, brush) => control.AlternateBackground = brush);
        }

        // Update the Value property to hosted control, for plc to design mapping.
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // In the designer the value is never pushed, so the hosted control's value is not
            // driven from the tag there.
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            TouchComboBoxHost owner = (TouchComboBoxHost)d;
            if (owner.IsHostedControlDisposed)
                return;
            owner.HostedControlCF.Value = owner.Value;
        }

        // This method handles the SelectedValueChanged event of the HostedControlCF object.
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            // Writes the selection back to the tag. Setting Value runs OnValuePropertyChanged,
            // which passes it to the hosted control again.
            Value = HostedControlCF.Value;
        }

#endregion

        /// <summary>
        /// Gets or sets the <see cref="AlternateBackground"/>.
        /// </summary>
        /// <value>
        /// This Property specifies the alternate back color of the Control.
        /// </value>
        [IsBindable(BindableTargets.Application | BindableTargets.View)]
        [Description("Set and gets the alternate back color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_AlternateBackground")]
        public Brush AlternateBackground
        {
            get { return (Brush)GetValue(AlternateBackgroundProperty); }
            set { SetValue(AlternateBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="AlternateForeground"/>.
        /// </summary>
        /// <value>
        /// This Property specifies the alternate fore color of the Control.
        /// </value>
        [IsBindable(BindableTargets.Application | BindableTargets.View)]
        [Description("Set and gets the alternate fore color.")]
        [DisplayName("Property_AlternateForeground")]
        [Category("PropertyCategory_Appearance")]
        public Brush AlternateForeground
        {
            get { return (Brush)GetValue(AlternateForegroundProperty); }
            set { SetValue(AlternateForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="SelectedBackground"/>.
        /// </summary>
        /// <value>
        /// This Property specifies the selected back color of the Control.
        /// </value>
        [IsBindable(BindableTargets.Application | BindableTargets.View)]
        [Description("Set and gets the selected back color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SelectedBackground")]
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="SelectedForeground"/>.
        /// </summary>
        /// <value>
        /// This Property specifies the selected fore color of the Control.
        /// </value>
        [IsBindable(BindableTargets.Application | BindableTargets.View)]
        [Description("Set and gets the selected fore color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SelectedForeground")]
        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="SeparatorColor"/>.
        /// </summary>
        /// <value>
        /// This Property specifies the separator color of the Control.
        /// </value>
        [IsBindable(BindableTargets.Application | BindableTargets.View)]
        [Description("Set and gets the separator color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SeparatorColor")]
        public Brush SeparatorColor
        {
            get { return (Brush)GetValue(SeparatorColorProperty); }
            set { SetValue(SeparatorColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="IntervalMapper"/>.
        /// </summary>
        /// <value>
        /// This variable specifies a collection of value ranges that will be used to calculate which element in the <see cref="Texts"/>
        /// array to display on the Control.
        /// </value>
        [ComplexDefaultValue]
        [Browsable(false)]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public StringIntervalMapper IntervalMapper
        {
            get { return (StringIntervalMapper) GetValue(IntervalMapperProperty); }
            set { SetValue(IntervalMapperProperty, value); }
        }

        /// <summary>
        /// This variable specifies the collection of strings to display in this Control as item labels.
        /// </summary>
        [Localizable(true)]
        [DisplayName("Property_Texts")]
        [Category("PropertyCategory_Text")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [MultiTextProperty("IntervalMapper")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup, SortOrder = 1)]
        public BindingList<string> Texts
        {
            get { return (BindingList<string>)GetValue(TextsProperty); }
            set { SetValue(TextsProperty, value); }
        }

        /// <summary>
        /// Gets the interval collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected virtual IList Intervals
        {
            // Null when no mapper is set.
            get { return IntervalMapper?.Intervals; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Value"/>.
        /// </summary>
        /// <value>
        /// This variable specifies the value to write to the associated tagname in the runtime to select an item to display.
        /// </value>
        [DisplayName("Property_TagName")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the Control displays a Separator or not.
        /// </summary>
        /// <value><c>True</c> if the Control displays a Separator; otherwise, <c>false</c>.</value>
        [Description("Enables a separating line between elements.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_IsSeparatorVisible")]
        public bool IsSeparatorVisible
        {
            get { return HostedControlCF.IsSeparatorVisible; }
            set
            {
                // Setting the current value does nothing: no redraw and no notification.
                if (HostedControlCF.IsSeparatorVisible == value)
                    return;

                HostedControlCF.IsSeparatorVisible = value;
                Invalidate();
                FirePropertyChanged(() => IsSeparatorVisible);
            }
        }

        /// <summary>
        /// Gets or sets the width of the scrollbar.
        /// </summary>
        /// <value>
        /// This Property specifies the width of the scrollbar.
        /// </value>
        [Description("Width of the scroll bar.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ScrollBarWidth")]
        public int ScrollBarWidth
        {
            get { return HostedControlCF.ScrollBarWidth; }
            set
            {
                if (HostedControlCF.ScrollBarWidth == value)
                    return;

                HostedControlCF.ScrollBarWidth = value;
                FirePropertyChanged(() => ScrollBarWidth);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the height of the items.
        /// </summary>
        /// <value>
        /// This Property specifies the height of the items.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ItemHeight")]
        public int ItemHeight
        {
            get { return HostedControlCF.ItemHeight; }
            set
            {
                // Zero or negative heights are ignored. Setting 0 or -5 keeps the previous height
                // and raises no notification.
                if ((HostedControlCF.ItemHeight == value) || (value <= 0))
                    return;

                HostedControlCF.ItemHeight = value;
                Invalidate();
                FirePropertyChanged(() => ItemHeight);
            }
        }

        /// <summary>
        /// Gets or sets value specifies if the item height should be calculated automatically
        /// according to the bounderies of any contained object.
        /// </summary>
        /// <value>
        /// <c>true</c> if the item height should calculated automatically
        /// regarding any contained object; otherwise <c>false</c>.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_AutoSizeItemHeight")]
        public bool AutoSizeItemHeight
        {
            get
            {
                return HostedControlCF.AutoSizeItemHeight;
            }
            set
            {
                if (HostedControlCF.AutoSizeItemHeight == value)
                    return;

                HostedControlCF.AutoSizeItemHeight = value;
                FirePropertyChanged(() => AutoSizeItemHeight);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the width of the arrow.
        /// </summary>
        /// <value>
        /// This Property represents width of the Arrow box.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ArrowBoxWidth")]
        public int ArrowBoxWidth
        {
            get { return HostedControlCF.ArrowBoxWidth; }
            set
            {
                if (HostedControlCF.ArrowBoxWidth == value)
                    return;

                HostedControlCF.ArrowBoxWidth = value;
                FirePropertyChanged(() => ArrowBoxWidth);
                Invalidate();
            }
        }

        #region Script API

        /// <summary>
        /// Returns true if the <see cref="IntervalMapper"/> has been modified.
        /// </summary>
        /// <returns>true if value has changed, false otherwise</returns>
        public bool ShouldSerializeIntervalMapper()
        {
            // Serialized only with two or more intervals. A mapper with zero or one interval
            // counts as the default.
            return IntervalMapper?.Intervals != null
                   && IntervalMapper.Intervals.Count > 1;
        }

        /// <summary>
        /// Resets the <see cref="IntervalMapper"/> to its default value.
        /// </summary>
        public void ResetIntervalMapper()
        {
            // Replaces the mapper only when it holds two or more intervals. With at most one
            // interval it is left as is. Replacing it runs OnIntervalMapperPropertyChanged, which
            // rewires the events and rebuilds the hosted mapper.
            if (ShouldSerializeIntervalMapper())
                IntervalMapper = new StringIntervalMapper(this);
        }

        #endregion

        #region Interface Peldevio.ApplicationFramework.Interfaces.ISupportStringIntervals implementation
        /// <summary>
        /// Forwards to the virtual Intervals so a derived class's override also applies through the
        /// interface.
        /// </summary>
        IList ISupportStringIntervals.Intervals { get { return Intervals; } }
        #endregion

        object IParentContainer.Parent
        {
            // Reports no parent container.
            get { return null; }
        }

        string IDisplayName.DisplayName
        {
            get { return Name; }
        }

        ICollection ISubItemsBase.Items
        {
            get
            {
                if (IntervalMapper != null)
                    return IntervalMapper.Intervals;

                // Returns an empty list instead of null so callers can always enumerate. It is a
                // new list on each call, so anything added to it is not kept.
                return new ArrayList();
            }
        }
    }
}
