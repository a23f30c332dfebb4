using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Configuration;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
    /// <summary>
    /// This control displays the value of an indirect tags bits with the interval text mapper
    /// </summary>
    [DisablePhotographing]
    [ControlMetadata(typeof(RollerPanelHost),
        DefaultWidth = 200,
        DefaultHeight = 40,
        DisplayName = "RollerPanelObject",
        GroupName = "ObjectsGalleryGroupNameHmiControls",
        FontIconUniCodeCharacter = "\udb81\udfcc",
        Priority = 39)]
    [HelpID("objects.html#roller-panel-object")]
    [MappedCFType(typeof(RollerPanelHostCF))]
    [ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.RollerPanelAdapter))]
    [DefaultProperty("Value")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.RollerPanel.SettingsViewModel, ControlsIde", SortOrder = 0)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextSelectorViewModel, ControlsIde", SortOrder = 1)]
    public class RollerPanelHost : RollerPanelHostBase, ISupportStringIntervals, ISubItems, IParentContainer, IDisplayName
    {
        #region Construction and Destruction

        /// <summary>
        /// Registration order matters here: each identifier must exist before an instance sets it.
        /// The Value and Texts identifiers reuse other controls' properties through AddOwner, so
        /// one identifier serves several control types.
        /// </summary>
        static RollerPanelHost()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RollerPanelHost),
                new FrameworkPropertyMetadata(typeof(RollerPanelHost)));
            FrameworkPropertyMetadata intervalMapperMetadata = new FrameworkPropertyMetadata(OnIntervalMapperChanged);
            IntervalMapperProperty = DependencyProperty.Register("IntervalMapper", typeof(StringIntervalMapper), typeof(RollerPanelHost), intervalMapperMetadata);
            // The default value is 0 and the binding is two-way by default, so a plain binding to
            // a tag also receives the values picked in the roller.
            ValueProperty = Peldevio.ApplicationFramework.Controls.Controls.Meter.ValueProperty.AddOwner(typeof(RollerPanelHost),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

            FrameworkPropertyMetadata textsMetaData = new FrameworkPropertyMetadata(null, OnTextsChanged);
            TextsProperty = Label.TextsProperty.AddOwner(typeof(RollerPanelHost), textsMetaData);

            FrameworkPropertyMetadata titleMetaData = new FrameworkPropertyMetadata(string.Empty, OnTitleChanged);
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(RollerPanelHost), titleMetaData);
        }

        public RollerPanelHost()
        {
            // This must be the first step, because assigning Texts on the next line runs
            // OnTextsChanged, which writes to HostedRollerPanel.
            HostedControl = new RollerPanelHostCF();

            Texts = new BindingList<string>();

            // The control's height is recomputed whenever the Texts collection is replaced, so the
            // fixed height stays in step with the hosted panel.
            ((INotifyPropertyChanged)this).PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Texts))
                {
                    OnHostedResize(sender, new EventArgs());
                }
            };

            HostedRollerPanel.SelectedValueChanged += OnHostedSelectedValueChanged;

            // This is assigned last because its callback reads HostedRollerPanel and subscribes to
            // IntervalsChanged. It also copies the default intervals into the hosted panel.
            IntervalMapper = new StringIntervalMapper(this);
        }

        #endregion Construction and Destruction

        private RollerPanelHostCF HostedRollerPanel
        {
            get { return (RollerPanelHostCF)HostedControl; }
        }

        #region Overrides of ObservableControl

        /// <summary>
        /// Initializes default values on the hosted control when the control is initialized.
        /// </summary>
        protected override void InitializeHostedControlDefaultValues()
        {
            base.InitializeHostedControlDefaultValues();

            // WPF does not run a property changed callback for a default value, so the empty Title
            // is pushed to the hosted panel explicitly.
            InvokePropertyChangedCallback(TitleProperty);
        }

        #endregion Overrides of ObservableControl

        #region IntervalMapper and Interval Dependency Properties

        /// <summary>
        /// Identifies the IntervalMapper dependency property.
        /// </summary>
        public static readonly DependencyProperty IntervalMapperProperty;

        /// <summary>
        /// Implements IntervalMapper property callback method.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="args">Event arguments.</param>
        private static void OnIntervalMapperChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            RollerPanelHost rollerPanelHost = (RollerPanelHost)dependencyObject;

            if (args.OldValue is StringIntervalMapper oldMapper)
            {
                oldMapper.IntervalsChanged -= rollerPanelHost.OnIntervalsChanged;
            }

            if (args.NewValue is StringIntervalMapper newMapper)
            {
                newMapper.IntervalsChanged += rollerPanelHost.OnIntervalsChanged;
            }

            // The hosted panel is given a new copy of the intervals before the owner is set.
            OnIntervalsChanged(rollerPanelHost);

            rollerPanelHost.IntervalMapper.Owner = rollerPanelHost;
        }

        /// <summary>
        /// Is called when intervals changed.
        /// </summary>
        /// <param name="rollerPanelHost">Control that the IntervalMapper is changed.</param>
        private static void OnIntervalsChanged(RollerPanelHost rollerPanelHost)
        {
            // A fresh mapper is built on every call rather than shared, so the hosted panel holds
            // a snapshot of Start, End and Value. Later edits reach it only through another
            // rebuild or UpdateBoundIntervalValues.
            var intervalMapper = new StringIntervalMapperCF();

            foreach (var interval in rollerPanelHost.IntervalMapper.Intervals)
            {
                intervalMapper.AddInterval(interval.Start, interval.End, interval.Value);
            }

            rollerPanelHost.HostedRollerPanel.IntervalMapper = intervalMapper;
        }

        /// <summary>
        /// Only intervals whose data property has a binding get their text copied into the hosted
        /// mapper, in place. This works by position, so it relies on the hosted intervals being in
        /// the same order and count as the ones copied by OnIntervalsChanged.
        /// </summary>
        private void UpdateBoundIntervalValues()
        {
            int index = 0;

            foreach (var interval in IntervalMapper.Intervals)
            {
                var dataProperty = interval.GetDependencyProperty("");

                var bindingExpresion = BindingOperations.GetBindingExpression(interval, dataProperty);

                if (bindingExpresion != null)
                {
                    HostedRollerPanel.IntervalMapper.Intervals[index].Value = ((Interval<string>)interval).Value;
                }

                index += 1;
            }
        }

        /// <summary>
        /// Is called when intervals changed.
        /// </summary>
        private void OnIntervalsChanged(object sender, EventArgs e)
        {
            // At runtime the interval list is not rebuilt; only bound texts are refreshed. A full
            // rebuild followed by a redraw happens only in the designer.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                UpdateBoundIntervalValues();

                return;
            }

            OnIntervalsChanged(this);

            Invalidate();
        }

        /// <summary>
        /// Gets or sets the Text Interval Mapper.
        /// </summary>
        /// <value>
        /// The IntervalMapper.
        /// </value>
        [ComplexDefaultValue]
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName)]
        public StringIntervalMapper IntervalMapper
        {
            get { return (StringIntervalMapper)GetValue(IntervalMapperProperty); }
            set { SetValue(IntervalMapperProperty, value); }
        }

        /// <summary>
        /// Determines if the IntervalMapper will be serialized into xaml or not.
        /// </summary>
        public bool ShouldSerializeIntervalMapper()
        {
            // Nothing is written to XAML for a mapper with zero or one interval. Such a mapper
            // counts as the default.
            return ((IntervalMapper != null) && (IntervalMapper.Intervals != null) &&
                    (IntervalMapper.Intervals.Count > 1));
        }

        /// <summary>
        /// Resets the IntervalMapper to its default values.
        /// </summary>
        public void ResetIntervalMapper()
        {
            // The mapper is replaced only when it would be serialized, so a configured mapper
            // with two or more intervals is restored to the defaults.
            if (ShouldSerializeIntervalMapper())
            {
                IntervalMapper = new StringIntervalMapper(this);
            }
        }

        #endregion IntervalMapper and Interval Dependency Properties

        #region Texts

        /// <summary>
        /// Identifies the Texts dependency property
        /// </summary>
        public new static readonly DependencyProperty TextsProperty;

        /// <summary>
        /// Implements Texts property changed callback method.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="args">Event arguments.</param>
        private static void OnTextsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            RollerPanelHost rollerPanelHost = (RollerPanelHost)dependencyObject;

            // Callbacks can still fire after the hosted control has been disposed. In that case
            // the change is dropped instead of touching the disposed panel.
            if (rollerPanelHost.IsHostedControlDisposed)
            {
                return;
            }

            rollerPanelHost.HostedRollerPanel.Texts = rollerPanelHost.Texts;

            rollerPanelHost.Invalidate();
        }

        /// <summary>
        /// Gets or sets the Texts. These Texts can be linked to indexed indirect tags dynamically.
        /// </summary>
        /// <value>
        /// The Texts.
        /// </value>
        [Localizable(true)]
        [DisplayName("Property_Texts")]
        [Category("PropertyCategory_Text")]
        [PeldevioPropertyEditor(
            "Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [MultiTextProperty("IntervalMapper")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName, SortOrder = 1)]
        public new BindingList<string> Texts
        {
            get { return (BindingList<string>)GetValue(TextsProperty); }
            set { SetValue(TextsProperty, value); }
        }

        /// <summary>
        /// Gets the Itemsource of the Multitextproperty
        /// </summary>
        /// <value>
        /// The Itemsource List.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual IList Intervals
        {
            get { return IntervalMapper?.Intervals; }
        }

        #endregion Texts

        #region Value Dependency Property

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Implements Value property changed callback method.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="args">Event arguments.</param>
        private static void OnValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // In the designer the value is never pushed to the hosted panel.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            RollerPanelHost rollerPanelHost = (RollerPanelHost)dependencyObject;

            if (rollerPanelHost.IsHostedControlDisposed)
            {
                return;
            }

            rollerPanelHost.HostedRollerPanel.Value = rollerPanelHost.Value;
        }

        /// <summary>
        /// Gets or sets the Value. The RollerPanelHost evaluates IntervalMapper against the value of this property.
        /// </summary>
        /// <value>
        /// The Value.
        /// </value>
        [DisplayName("Property_TagName")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Is called when value changed on hosted control.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments from hosted control.</param>
        private void OnHostedSelectedValueChanged(object sender, EventArgs e)
        {
            // Setting Value here writes the picked entry back through the two-way binding. It also
            // re-enters OnValueChanged, which hands the same value back to the hosted panel.
            Value = HostedRollerPanel.Value;
        }

        #endregion Value Dependency Property

        #region Title Dependency Property

        /// <summary>
        /// Title
        /// </summary>
        public static readonly DependencyProperty TitleProperty;

        /// <summary>
        /// <see cref="TitleProperty"/>
        /// </summary>
        [Localizable(true)]
        [IsBindable(BindableTargets.HmiObject)]
        [DisplayName("Property_Title")]
        [Description("Set and gets the title.")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// OnTitleChanged
        /// </summary>
        /// <param name="d">
        /// <see cref="DependencyObject"/>
        /// </param>
        /// <param name="e">
        /// <see cref="DependencyPropertyChangedEventArgs"/>
        /// </param>
        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RollerPanelHost control = (RollerPanelHost)d;

            if (control.IsHostedControlDisposed)
            {
                return;
            }

            control.HostedRollerPanel.Title = control.Title;

            control.Invalidate();
        }

        #endregion Title Dependency Property

        #region Events

        #region Overrides of ObservableControl

        /// <inheritdoc />
        protected override void OnHostedResize(object sender, EventArgs e)
        {
            // The height is the title height when the title is visible, plus a fixed 70 for the
            // roller. For example, a title height of 20 gives 90.
            int height = IsTitleVisible ? HostedRollerPanel.GetTitleHeight() : 0;
            height += 70;

            // Setting MinHeight, MaxHeight and Height to the same value pins the height, so
            // resizing can only change the width.
            MinHeight = MaxHeight = Height = height;
        }

        #endregion Overrides of ObservableControl

        #region Overrides of FillOpenControlsBase

        /// <summary>
        /// Called when [font size changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="args">Event arguments.</param>
        protected override void OnFontSizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            base.OnFontSizeChanged(dependencyObject, args);

            // The roller keeps its fixed height of 70 whatever the font size.
            HostedControl.Height = 70;
        }

        #endregion Overrides of FillOpenControlsBase

        #region Overrides of AKFramework

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Both event handlers are detached before the base class disposes, so neither can
            // reach this instance afterwards.
            if (IntervalMapper != null)
            {
                IntervalMapper.IntervalsChanged -= OnIntervalsChanged;
            }

            if (HostedRollerPanel != null)
            {
                HostedRollerPanel.SelectedValueChanged -= OnHostedSelectedValueChanged;
            }

            base.Dispose(disposing);
        }

        #endregion Overrides of AKFramework

        #endregion Events

        #region ISupportStringIntervals Implementations

        /// <inheritdoc />
        IList ISupportStringIntervals.Intervals
        {
            get
            {
                return Intervals;
            }
        }

        #endregion ISupportStringIntervals Implementations

        #region ISubItems Implementations

        /// <inheritdoc />
        object IParentContainer.Parent
        {
            get
            {
                return null;
            }
        }

        /// <inheritdoc />
        string IDisplayName.DisplayName
        {
            get
            {
                return Name;
            }
        }

        /// <inheritdoc />
        ICollection ISubItemsBase.Items
        {
            get
            {
                // An empty list is returned when there is no mapper, so callers never receive
                // null.
                return IntervalMapper != null ? IntervalMapper.Intervals : new ArrayList();
            }
        }

        #endregion ISubItems Implementations

        #region Field Definitions
        private const int numberOfStaticSubItems = 133;
        private const string TextIntervalsGroupName = "TextIntervalsGroup";
        #endregion Field Definitions
    }
}
