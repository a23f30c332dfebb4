/*
 * Wraps a list control, held as HostedControl and reached through the TouchListBoxHostCF cast, in
 * a WPF element that the designer and runtime can configure. Brush, text and interval dependency
 * properties are copied into that control from their change callbacks. Plain CLR properties such
 * as ItemHeight store their value only in the hosted control. Value runs both ways: a selection in
 * the hosted control raises SelectedValueChanged, which writes the host's Value, and a new Value
 * set on the host is pushed back outside design mode. Interval definitions live in a
 * StringIntervalMapper and are rebuilt as a StringIntervalMapperCF whenever the mapper or its
 * intervals change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Configuration;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
    /// <summary>
    /// Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.
    /// </summary>
    [DisablePhotographing]
    [ControlMetadata(typeof(TouchListBoxHost), DisplayName = "TouchListBoxObject", GroupName = "ObjectsGalleryGroupNameHmiControls", Priority = 38, FontIconUniCodeCharacter = "\uDB81\uDFD5", DefaultWidth = 200, DefaultHeight = 40)]
    [MappedCFType(typeof(TouchListBoxHostCF))]
    [ScriptAdapter(typeof(TouchListBoxAdapter))]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchListBox.SettingsViewModel, ControlsIde", SortOrder = 0)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextSelectorViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchSettingsViewModel, ControlsIde", SortOrder = 2)]
    [DefaultProperty("Value")]
    [HelpID("objects.html#touch-list-box-object")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "accepted")]
    public class TouchListBoxHost : RescoHostCFContentHost, ISupportStringIntervals, ISubItems, IParentContainer, IDisplayName
    {
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.IntervalMapperProperty.
        /// </summary>
        public static readonly DependencyProperty IntervalMapperProperty = DependencyProperty.Register("IntervalMapper", typeof(StringIntervalMapper), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(null, OnIntervalMapperChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.ValueProperty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = Meter.ValueProperty.AddOwner(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.TextsProperty.
        /// </summary>
        public static readonly DependencyProperty TextsProperty = Label.TextsProperty.AddOwner(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(null, OnTextsChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.AlternateBackgroundProperty.
        /// </summary>
        public static readonly DependencyProperty AlternateBackgroundProperty = DependencyProperty.Register("AlternateBackground", typeof(Brush), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(new LinearGradientBrush(Color.FromRgb(49, 65, 65), Color.FromRgb(51, 51, 51), new Point(0, 0), new Point(0, 1)), OnAlternateListBackgroundColorChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SelectedForegroundProperty.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.Register("SelectedForeground", typeof(Brush), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(Brushes.White, OnSelectedForegroundColorChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SelectedBackgroundProperty.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(40, 40, 40)), OnSelectedBackgroundColorChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.AlternateForegroundProperty.
        /// </summary>
        public static readonly DependencyProperty AlternateForegroundProperty = DependencyProperty.Register("AlternateForeground", typeof(Brush), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(50, 50, 50)), OnAlternateForegroundColorChanged));
        /// <summary>
        /// /// Represents Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SeparatorColorProperty.
        /// </summary>
        public static readonly DependencyProperty SeparatorColorProperty = DependencyProperty.Register("SeparatorColor", typeof(Brush), typeof(TouchListBoxHost), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(28, 28, 28)), OnSeparatorColorChanged));
        /// <summary>
        /// Shared group name that ties IntervalMapper, Texts and Value together through their
        /// DependentPropertyGroup attributes, so the three are handled as one related group.
        /// </summary>
        private const string TextIntervalsGroup = "TextIntervalsGroup";
        /// <summary>
        /// Runs once per type, before any instance exists, so every TouchListBoxHost gets its own
        /// default style key, a white-to-dark vertical gradient background and a minimum size of 11
        /// by 11.
        /// </summary>
        static TouchListBoxHost()
        {
            ForceStaticConstructor();
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(typeof(TouchListBoxHost)));
            BackgroundProperty.OverrideMetadata(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(new LinearGradientBrush(Colors.White, Color.FromRgb(52, 52, 52), new Point(0, 0), new Point(0, 1))));
            MinWidthProperty.OverrideMetadata(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(11.0));
            MinHeightProperty.OverrideMetadata(typeof(TouchListBoxHost), new FrameworkPropertyMetadata(11.0));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TouchListBoxHost" /> class.
        /// </summary>
        public TouchListBoxHost()
        {
            // Must come first: TouchListBoxHostControl casts HostedControl, and the next three
            // statements go through that cast, directly or from the change callbacks they trigger.
            HostedControl = new TouchListBoxHostCF();
            // The default of TextsProperty is null, so assigning a new list fires OnTextsChanged,
            // which hands this same list instance to the hosted control.
            Texts = new BindingList<string>();
            // Detached again in Dispose, so the hosted control's event holds no reference to a
            // disposed host.
            TouchListBoxHostControl.SelectedValueChanged += TouchListBoxHostControl_SelectedValueChanged;
            // Fires OnIntervalMapperChanged, which subscribes to IntervalsChanged, builds the
            // hosted StringIntervalMapperCF and sets Owner on the mapper.
            IntervalMapper = new StringIntervalMapper(this);
        }
        /// <summary>
        /// Throws InvalidCastException if HostedControl is ever replaced by a control of another
        /// type.
        /// </summary>
        private TouchListBoxHostCF TouchListBoxHostControl => (TouchListBoxHostCF)HostedControl;
        /// <summary>
        /// Initializes the default values of the host control.
        /// </summary>
        protected override void InitializeHostedControlDefaultValues()
        {
            // Each brush property is passed to InvokePropertyChangedCallback after the base
            // defaults are applied, so the brushes declared in the metadata defaults go through
            // their change callbacks and reach the hosted control even though no value change
            // happened.
            base.InitializeHostedControlDefaultValues();
            InvokePropertyChangedCallback(AlternateBackgroundProperty);
            InvokePropertyChangedCallback(SeparatorColorProperty);
            InvokePropertyChangedCallback(SelectedBackgroundProperty);
            InvokePropertyChangedCallback(SelectedForegroundProperty);
            InvokePropertyChangedCallback(AlternateForegroundProperty);
        }
        /// <summary>
        /// Gets or sets the border brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the border color of the  <see cref="TouchListBoxHost"/>.
        /// </value>
        [Browsable(false)]
        public override Brush BorderBrush
        {
            // The override only adds Browsable(false), which hides the border brush from the
            // property grid; reads and writes go straight to the base property.
            get
            {
                return base.BorderBrush;
            }

            set
            {
                base.BorderBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets the alternate background brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the back color of the  <see cref="TouchListBoxHost"/>.
        /// </value>
        [IsBindable(BindableTargets.Value)]
        [Description("Set and gets the alternate back color.")]
        [DisplayName("Property_AlternateBackground")]
        [Category("PropertyCategory_Appearance")]
        public Brush AlternateBackground
        {
            get
            {
                return (Brush)GetValue(AlternateBackgroundProperty);
            }

            set
            {
                SetValue(AlternateBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the alternate foreground brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the alternate fore color of the <see cref="TouchListBoxHost"/>.
        /// </value>
        [IsBindable(BindableTargets.Value)]
        [Description("Set and gets the alternate fore color.")]
        [DisplayName("Property_AlternateForeground")]
        [Category("PropertyCategory_Appearance")]
        public Brush AlternateForeground
        {
            get
            {
                return (Brush)GetValue(AlternateForegroundProperty);
            }

            set
            {
                SetValue(AlternateForegroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected background brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the back color of the <see cref="TouchListBoxHost"/>.
        /// </value>
        [IsBindable(BindableTargets.Value)]
        [Description("Set and gets the selected back color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SelectedBackground")]
        public Brush SelectedBackground
        {
            get
            {
                return (Brush)GetValue(SelectedBackgroundProperty);
            }

            set
            {
                SetValue(SelectedBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected foreground brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the selected fore color of the <see cref="TouchListBoxHost"/>.
        /// </value>
        [IsBindable(BindableTargets.Value)]
        [Description("Set and gets the selected fore color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SelectedForeground")]
        public Brush SelectedForeground
        {
            get
            {
                return (Brush)GetValue(SelectedForegroundProperty);
            }

            set
            {
                SetValue(SelectedForegroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the separator brush.
        /// </summary>
        /// <value>
        /// A <see cref="Brush"/> that represents the separator color of the <see cref="TouchListBoxHost"/>.
        /// </value>
        [IsBindable(BindableTargets.Value)]
        [Description("Set and gets the separator color.")]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_SeparatorColor")]
        public Brush SeparatorColor
        {
            get
            {
                return (Brush)GetValue(SeparatorColorProperty);
            }

            set
            {
                SetValue(SeparatorColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the separator is visible or not.
        /// </summary>
        /// <value>
        /// Contains a value that indicates whether the separator is visible or not.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_IsSeparatorVisible")]
        public bool IsSeparatorVisible
        {
            // Not a dependency property: the flag is stored only in the hosted control. The
            // equality check means setting the current value neither redraws nor raises
            // PropertyChanged.
            set
            {
                if (TouchListBoxHostControl.IsSeparatorVisible == value)
                {
                    return;
                }

                TouchListBoxHostControl.IsSeparatorVisible = value;
                Invalidate();
                this.FirePropertyChanged(() => IsSeparatorVisible);
            }

            get
            {
                return TouchListBoxHostControl.IsSeparatorVisible;
            }
        }

        /// <summary>
        /// Gets or sets the width of the scrollbar.
        /// </summary>
        /// <value>
        /// It contains the value of the scrollbar width.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ScrollBarWidth")]
        public int ScrollBarWidth
        {
            // Same pattern as IsSeparatorVisible: the width lives in the hosted control, and an
            // unchanged value returns early without Invalidate or PropertyChanged.
            set
            {
                if (TouchListBoxHostControl.ScrollBarWidth == value)
                {
                    return;
                }

                TouchListBoxHostControl.ScrollBarWidth = value;
                Invalidate();
                this.FirePropertyChanged(() => ScrollBarWidth);
            }

            get
            {
                return TouchListBoxHostControl.ScrollBarWidth;
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so it can only be set
        /// from code. Unlike the appearance properties, a change raises PropertyChanged but does
        /// not call Invalidate.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CheckCellDataMemberName
        {
            set
            {
                if (TouchListBoxHostControl.CheckCellDataMemberName == value)
                {
                    return;
                }

                TouchListBoxHostControl.CheckCellDataMemberName = value;

                this.FirePropertyChanged(() => CheckCellDataMemberName);
            }

            get
            {
                return TouchListBoxHostControl.CheckCellDataMemberName;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCheckedListBox
        {
            set
            {
                if (TouchListBoxHostControl.IsCheckedListBox == value)
                {
                    return;
                }

                TouchListBoxHostControl.IsCheckedListBox = value;
                this.FirePropertyChanged(() => IsCheckedListBox);
            }

            get
            {
                return TouchListBoxHostControl.IsCheckedListBox;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            // The comparison uses == on object, which is reference equality here. A different
            // instance with equal contents is still forwarded and raises PropertyChanged.
            set
            {
                if (TouchListBoxHostControl.DataSource == value)
                {
                    return;
                }

                TouchListBoxHostControl.DataSource = value;
                this.FirePropertyChanged(() => DataSource);
            }

            get
            {
                return TouchListBoxHostControl.DataSource;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataMemberName
        {
            set
            {
                if (TouchListBoxHostControl.DataMemberName == value)
                {
                    return;
                }

                TouchListBoxHostControl.DataMemberName = value;

                this.FirePropertyChanged(() => DataMemberName);
            }

            get
            {
                return TouchListBoxHostControl.DataMemberName;
            }
        }

        /// <summary>
        /// Gets or sets the height of the item.
        /// </summary>
        /// <value>
        /// It contains the value of the item height.
        /// </value>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ItemHeight")]
        public int ItemHeight
        {
            // Has no equality guard, so every assignment, even of the current height, redraws and
            // raises PropertyChanged.
            set
            {
                TouchListBoxHostControl.ItemHeight = value;
                Invalidate();
                this.FirePropertyChanged(() => ItemHeight);
            }

            get
            {
                return TouchListBoxHostControl.ItemHeight;
            }
        }

        /// <summary>
        /// Order of steps: detach from the old mapper, attach to the new one, rebuild the hosted
        /// mapper from the new intervals, then set Owner on the current mapper.
        /// </summary>
        private static void OnIntervalMapperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            // When the hosted control is already disposed, the callback returns before any event
            // wiring, so the new mapper gets no IntervalsChanged subscription.
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            // Unsubscribing from the replaced mapper stops its later IntervalsChanged events from
            // calling into this host and rebuilding intervals from a mapper that is no longer
            // assigned.
            if (e.OldValue is StringIntervalMapper oldIntervalMapper)
            {
                oldIntervalMapper.IntervalsChanged -= thisInstance.IntervalMapperIntervalsChanged;
            }

            if (e.NewValue is StringIntervalMapper newIntervalMapper)
            {
                newIntervalMapper.IntervalsChanged += thisInstance.IntervalMapperIntervalsChanged;
            }

            OnUpdateIntervalMapper(thisInstance);

            // The constructor and ResetIntervalMapper already pass this host to new mappers. This
            // line also sets the owner of a mapper that was assigned from outside, for example by
            // deserialization.
            thisInstance.IntervalMapper.Owner = thisInstance;
        }

        /// <summary>
        /// Builds a fresh StringIntervalMapperCF and replaces the hosted mapper as a whole instead
        /// of editing it in place. Intervals are copied in their current order with their Start,
        /// End and Value. Example: intervals (0, 9, "Low") and (10, 20, "High") become two
        /// AddInterval calls in that order. UpdateIntervalsValues later relies on this order to
        /// match hosted intervals by index.
        /// </summary>
        private static void OnUpdateIntervalMapper(TouchListBoxHost thisInstance)
        {
            StringIntervalMapperCF intervalMapper = new StringIntervalMapperCF();
            foreach (StringInterval stringInterval in thisInstance.IntervalMapper.Intervals)
            {
                intervalMapper.AddInterval(stringInterval.Start, stringInterval.End, stringInterval.Value);
            }

            thisInstance.TouchListBoxHostControl.IntervalMapper = intervalMapper;
        }

        /// <summary>
        /// Outside design mode, the existing hosted intervals are kept, and only the values of
        /// intervals with a binding on ValueDependent are copied across by position. In design
        /// mode, the whole hosted mapper is rebuilt from the host's intervals and the control is
        /// redrawn.
        /// </summary>
        private void IntervalMapperIntervalsChanged(object sender, EventArgs e)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                UpdateIntervalsValues();
                return;
            }

            OnUpdateIntervalMapper(this);
            Invalidate();
        }

        /// <summary>
        /// Fires only when the Texts property gets a different list instance. Adding or removing
        /// items in the existing BindingList does not run this callback, because the dependency
        /// property value itself is unchanged.
        /// </summary>
        private static void OnTextsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            // Hands over the same list instance rather than a copy, so the host and the hosted
            // control share one Texts list.
            thisInstance.TouchListBoxHostControl.Texts = thisInstance.Texts;
            thisInstance.Invalidate();
        }

        private static void OnSelectedForegroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            // SelectedForeground, AlternateForeground and SeparatorColor go through
            // SetColorProperty, while SelectedBackground and AlternateBackground go through
            // SetBrushProperty. Each call passes the hosted control, the new value and a setter
            // lambda for the matching hosted property.
            thisInstance.SetColorProperty(thisInstance.TouchListBoxHostControl, e.NewValue, (h, newValue) => h.SelectedForeground = newValue);
        }

        private static void OnSelectedBackgroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            thisInstance.SetBrushProperty(thisInstance.TouchListBoxHostControl, e.NewValue, (h, newValue) => h.SelectedBackground = newValue);
        }

        private static void OnAlternateListBackgroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            thisInstance.SetBrushProperty(thisInstance.TouchListBoxHostControl, e.NewValue, (h, newValue) => h.AlternateBackground = newValue);
        }

        private static void OnAlternateForegroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            thisInstance.SetColorProperty(thisInstance.TouchListBoxHostControl, e.NewValue, (h, newValue) => h.AlternateForeground = newValue);
        }

        private static void OnSeparatorColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            thisInstance.SetColorProperty(thisInstance.TouchListBoxHostControl, e.NewValue, (h, newValue) => h.SeparatorColor = newValue);
        }

        /// <summary>
        /// The design-mode check comes before the cast and the dispose check, so in the designer a
        /// changed Value is never passed to the hosted control.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            TouchListBoxHost thisInstance = (TouchListBoxHost)d;
            if (thisInstance.IsHostedControlDisposed)
            {
                return;
            }

            // When the change started from the hosted control's SelectedValueChanged, this writes
            // back the value the hosted control already holds. Example: the user picks an item,
            // the hosted Value becomes 3, Value changes from 1 to 3 here, and 3 is assigned to the
            // hosted control again.
            thisInstance.TouchListBoxHostControl.Value = thisInstance.Value;
        }

        /// <summary>
        /// Walks the host's intervals in order with a running index into the hosted mapper's
        /// Intervals. Only intervals whose ValueDependent property has a binding expression get
        /// their Value copied. Example: with three intervals where only the second is bound, hosted
        /// index 1 is updated and indexes 0 and 2 stay as they are.
        /// </summary>
        private void UpdateIntervalsValues()
        {
            int currentLocationInCF = 0;
            foreach (StringInterval intervalFE in IntervalMapper.Intervals)
            {
                DependencyProperty dependencyProperty = intervalFE.GetDependencyProperty("ValueDependent");
                if (BindingOperations.GetBindingExpression(intervalFE, dependencyProperty) != null)
                {
                    TouchListBoxHostControl.IntervalMapper.Intervals[currentLocationInCF].Value = intervalFE.Value;
                }

                // The index advances for every interval, bound or not, so host and hosted
                // intervals stay paired by position.
                currentLocationInCF = currentLocationInCF + 1;
            }
        }

        /// <summary>
        /// Detaches from the hosted control before disposing.
        /// </summary>
        /// <param name="disposing">True when called from Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            // The handler is detached before base disposal and whatever the value of disposing, so
            // a late SelectedValueChanged cannot set Value on a host that is being torn down.
            TouchListBoxHostControl.SelectedValueChanged -= TouchListBoxHostControl_SelectedValueChanged;
            base.Dispose(disposing);
        }

        private void TouchListBoxHostControl_SelectedValueChanged(object sender, EventArgs e)
        {
            // Copies the hosted control's selection into the dependency property. Because
            // ValueProperty binds two-way by default, a binding on Value passes the new selection
            // on to its source.
            Value = TouchListBoxHostControl.Value;
        }

        /// <summary>
        /// Gets the interval mapper.
        /// </summary>
        /// <value>The interval mapper.</value>
        [ComplexDefaultValue]
        [Browsable(false)]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public StringIntervalMapper IntervalMapper
        {
            get
            {
                return (StringIntervalMapper)GetValue(IntervalMapperProperty);
            }

            set
            {
                SetValue(IntervalMapperProperty, value);
            }
        }

        /// <summary>
        /// Return true if the id mapper property has been changed since creation.
        /// </summary>
        /// <returns>True if the property has been changed, False if the property has default value.</returns>
        public bool ShouldSerializeIntervalMapper()
        {
            // Returns false for a null mapper, null Intervals or exactly one interval. That
            // one-interval case is treated as the default state and is not serialized. Example:
            // zero intervals give Count 0, which is not 1, so the mapper is serialized. Two or
            // more intervals are serialized too.
            return !(IntervalMapper == null || IntervalMapper.Intervals == null || IntervalMapper.Intervals.Count == 1);
        }

        /// <summary>
        /// Reset the property value to default value.
        /// </summary>
        public void ResetIntervalMapper()
        {
            // The mapper is only replaced when it is not in the default state. A mapper that
            // already counts as the default is left as it is.
            if (ShouldSerializeIntervalMapper())
            {
                // The assignment runs OnIntervalMapperChanged, which unsubscribes from the old
                // mapper and rebuilds the hosted mapper from the new one.
                IntervalMapper = new StringIntervalMapper(this);
            }
        }

        /// <summary>
        /// Gets or sets the current text.
        /// </summary>
        /// <value>The current text.</value>
        [Localizable(true)]
        [DisplayName("Property_Texts")]
        [Category("PropertyCategory_Text")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [MultiTextProperty("IntervalMapper")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup, SortOrder = 1)]
        public BindingList<string> Texts
        {
            get
            {
                return (BindingList<string>)GetValue(TextsProperty);
            }

            set
            {
                SetValue(TextsProperty, value);
            }
        }

        /// <summary>
        /// Gets a list of strings.
        /// </summary>
        /// <value>
        /// A list of strings.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected virtual IList Intervals
        {
            get
            {
                // Returns null when no mapper is assigned, instead of throwing.
                return IntervalMapper?.Intervals;
            }
        }

        /// <summary>
        /// Gets or sets the input value that determines the current text.
        /// </summary>
        /// <value>
        /// The input value.
        /// </value>
        [DisplayName("Property_TagName")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroup)]
        public object Value
        {
            get
            {
                return GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual property, so a subclass
        /// that overrides Intervals also changes what ISupportStringIntervals callers see.
        /// </summary>
        IList ISupportStringIntervals.Intervals
        {
            get
            {
                return Intervals;
            }
        }

        /// <summary>
        /// Always reports no parent container for this control.
        /// </summary>
        object IParentContainer.Parent => null;

        /// <summary>
        /// Uses the element's Name as its display name, so an unnamed control reports an empty
        /// name.
        /// </summary>
        string IDisplayName.DisplayName => Name;

        /// <summary>
        /// Returns a new empty ArrayList on every call when no mapper is assigned, so callers never
        /// get null in that case. Otherwise it exposes the mapper's live Intervals collection
        /// rather than a copy.
        /// </summary>
        ICollection ISubItemsBase.Items => IntervalMapper == null ? new ArrayList() : IntervalMapper.Intervals as ICollection;
    }
}
