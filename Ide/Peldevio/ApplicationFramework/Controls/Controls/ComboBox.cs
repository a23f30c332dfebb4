// the mapped CF combo box is Runtime's WinForms ComboBox of the same full name, named through the Runtime reference's alias
extern alias RuntimeCF;
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Dynamics;
    using Peldevio.ApplicationFramework.Common.Extensions;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Controls.Resources;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Interfaces;

    using Core.Api.DataSource;
    using Core.Api.Platform;
    using Peldevio.ApplicationFramework.Attributes;
    using Core.Controls.Api;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Configuration;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Attributes;

    /// <summary>
    /// The combo box.
    /// </summary>
    [HelpID("objects.html#combo-box-object")]
    [ControlMetadata(typeof(ComboBox), DefaultWidth = 100, DefaultHeight = 30, DisplayName = "ComboBoxObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", FontIconUniCodeCharacter = "\uDB81\uDFBE", IsKeyPanelType = true)]
    [MappedCFType(typeof(RuntimeCF::Peldevio.ApplicationFramework.Controls.Controls.ComboBox))]
    [MappedCFProperty("Visibility", "Visible"), MappedCFProperty("IsEnabled", "Enabled"), MappedCFProperty("Foreground", "ForeColor"), MappedCFProperty("Background", "BackColor"), MappedCFProperty("FontSize", "FontSizePixels"), MappedCFProperty("FontWeight", "Bold"), MappedCFProperty("FontStyle", "Italic")]
    [MappedCFEvent("MouseEnter", "MouseEnter", new[] { TargetPlatform.Windows }), MappedCFEvent("MouseLeave", "MouseLeave", new[] { TargetPlatform.Windows }), MappedCFEvent("MouseUp", "MouseUp"), MappedCFEvent("MouseDown", "MouseDown"), MappedCFEvent("SelectionChanged", "SelectionChanged")]
    [ScriptAdapter(typeof(ComboBoxAdapter))]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextSelectorViewModel, ControlsIde")]
    [DefaultProperty("Value")]
    public class ComboBox : System.Windows.Controls.ComboBox, ISupportStringIntervals, IValueSelector, IValue, ISubItems, IParentContainer, IDisplayName, IFontInitialInfo
    {
        /// <summary>
        /// The interval mapper property.
        /// </summary>
        public static readonly DependencyProperty IntervalMapperProperty = DependencyProperty.Register("IntervalMapper", typeof(StringIntervalMapper), typeof(ComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnIntervalMapperChanged));

        /// <summary>
        /// The value property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = Meter.ValueProperty.AddOwner(typeof(ComboBox), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        /// <summary>
        /// The texts property.
        /// </summary>
        public static readonly DependencyProperty TextsProperty = Peldevio.ApplicationFramework.Controls.Label.TextsProperty.AddOwner(typeof(ComboBox), new FrameworkPropertyMetadata(null, OnTextsPropertyChanged));

        // This group name ties Texts, IntervalMapper and Value together in the designer.
        private const string TextIntervalsGroupName = "TextIntervalsGroup";

        private readonly MultiTextLogic multiTextLogic;

        private IntervalsSynchronizer<StringInterval> intervalLanguageSynchronizer;

        private bool isInvalidated;
        private FontFamily initialFont;
        private double initialFontSize;

        /// <summary>
        /// Initializes static members of the <see cref="ComboBox"/> class.
        /// </summary>
        static ComboBox()
        {
            // Makes the style lookup use this type's own default style instead of the base
            // ComboBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ComboBox), new FrameworkPropertyMetadata(typeof(ComboBox)));

            // New instances default to a 1-pixel black border.
            BorderThicknessProperty.OverrideMetadata(
                typeof(ComboBox),
                new FrameworkPropertyMetadata(new Thickness(1, 1, 1, 1)));

            BorderBrushProperty.OverrideMetadata(
                typeof(ComboBox),
                new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Black));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBox"/> class.
        /// </summary>
        public ComboBox()
        {
            // This must be created first. Assigning Value, Texts and IntervalMapper below fires
            // change callbacks that all use multiTextLogic.
            this.multiTextLogic = new MultiTextLogic(this);
            this.Value = (object)0.0;
            // The previous value is null, so this always passes the change check and runs the
            // texts callback during construction.
            this.Texts = new BindingList<string>();
            this.isInvalidated = false;
            // This is assigned last. Its callback subscribes to interval changes, sets the owner
            // and hands the interval list to the language synchronizer.
            this.IntervalMapper = new StringIntervalMapper(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is editable.
        /// </summary>
        [DisplayName("Property_IsEditable")]
        [Bindable(false)]
        public bool IsEditable
        {
            // This is redeclared only to carry designer attributes. The state stays in the base
            // property.
            get
            {
                return base.IsEditable;
            }

            set
            {
                base.IsEditable = value;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ItemCollection Items
        {
            // The items are rebuilt from the intervals, so they are kept out of designer
            // serialization.
            get
            {
                return base.Items;
            }
        }

        /// <summary>
        /// Gets the texts of the control.
        /// </summary>
        [MultiTextProperty("IntervalMapper")]
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName, SortOrder = 1)]
        [Localizable(true)]
        [DisplayName("Property_Texts")]
        [Category("PropertyCategory_Text")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <summary>
        /// Gets or sets the StringIntervalMapper that knows the texts
        /// and the intervals.
        /// </summary>
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName)]
        [Browsable(false)]
        [ComplexDefaultValue]
        public StringIntervalMapper IntervalMapper
        {
            get { return (StringIntervalMapper)this.GetValue(IntervalMapperProperty); }

            set { this.SetValue(IntervalMapperProperty, value); }
        }

        /// <summary>
        /// Gets the associated value.
        /// </summary>
        [DependentPropertyGroup(GroupName = TextIntervalsGroupName)]
        [DisplayName("Property_TagName")]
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
        /// Gets or sets a value indicating whether is text search case sensitive.
        /// </summary>
        [Bindable(false)]
        public new bool IsTextSearchCaseSensitive
        {
            // This is redeclared only to mark it as not bindable. The state stays in the base
            // property.
            get
            {
                return base.IsTextSearchCaseSensitive;
            }

            set
            {
                base.IsTextSearchCaseSensitive = value;
            }
        }

        /// <summary>
        /// Gets the intervals.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual IList Intervals
        {
            get
            {
                return this.IntervalMapper.Intervals;
            }
        }

        /// <summary>
        /// Gets the interval synchronizer that handles changing the language.
        /// </summary>
        private IntervalsSynchronizer<StringInterval> IntervalLanguageSynchronizer
        {
            get
            {
                // The synchronizer is created lazily. Its first use can come from a change
                // callback while the constructor is still running.
                if (this.intervalLanguageSynchronizer == null)
                {
                    this.intervalLanguageSynchronizer = new IntervalsSynchronizer<StringInterval>();
                }

                return this.intervalLanguageSynchronizer;
            }
        }

        /// <summary>The end init.</summary>
        public override void EndInit()
        {
            // This points multiTextLogic at the mapper present once initialization ends, before
            // base.EndInit marks the control initialized.
            this.multiTextLogic.StringIntervalMapper = this.IntervalMapper;
            base.EndInit();
        }

        /// <summary>
        /// Adds a string to the control.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="stringToAdd">The string to add.</param>
        /// <returns>True if the string was successfully added, false otherwise.</returns>
        public bool AddString(int index, string stringToAdd)
        {
            return this.multiTextLogic.AddString(index, stringToAdd);
        }

        /// <summary>
        /// Removes a string from control.
        /// </summary>
        /// <param name="index">The position of the string.</param>
        /// <param name="stringToRemove">The string to remove.</param>
        public void RemoveString(int index, string stringToRemove)
        {
            this.multiTextLogic.RemoveString(index, stringToRemove);
        }

        /// <summary>
        /// The should serialize interval mapper.
        /// </summary>
        /// <returns>
        /// If the interval mapper should serialize.
        /// </returns>
        public bool ShouldSerializeIntervalMapper()
        {
            // A mapper with zero or one interval counts as the default and is not written out.
            return this.IntervalMapper != null && this.IntervalMapper.Intervals != null && this.IntervalMapper.Intervals.Count > 1;
        }

        /// <summary>
        /// Resets the interval mapper.
        /// </summary>
        public void ResetIntervalMapper()
        {
            // Only a mapper with two or more intervals is swapped for a fresh one owned by this
            // control. A default-like mapper is kept.
            if (this.ShouldSerializeIntervalMapper())
            {
                this.IntervalMapper = new StringIntervalMapper(this);
            }
        }

        /// <summary>
        /// The on interval mapper changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void OnIntervalMapperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)d;

            var oldMapper = e.OldValue as StringIntervalMapper;
            if (oldMapper != null)
            {
                // Unsubscribing stops a replaced mapper from refreshing this control. It also
                // drops the old mapper's reference to the control.
                oldMapper.IntervalsChanged -= comboBox.IntervalsChanged;
            }

            var newMapper = e.NewValue as StringIntervalMapper;
            if (newMapper != null)
            {
                newMapper.IntervalsChanged += comboBox.IntervalsChanged;
            }

            // Logic, owner and synchronizer are all pointed at the current mapper so that they
            // share one interval list.
            comboBox.multiTextLogic.StringIntervalMapper = comboBox.IntervalMapper;
            comboBox.IntervalMapper.Owner = comboBox;
            comboBox.IntervalLanguageSynchronizer.Intervals = comboBox.IntervalMapper.Intervals;
        }

        /// <summary>
        /// The on texts changed invoked.
        /// </summary>
        /// <param name="d">The dependency object reference.</param>
        /// <param name="e">The dependency property.</param>
        private static void OnTextsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)d;

            // The synchronizer is updating the texts, so nested texts changes are ignored.
            if (comboBox.isInvalidated)
            {
                return;
            }

            // A new list with the same contents, such as "A","B" replaced by another "A","B",
            // triggers nothing.
            if (!IsInterValueDifferent(e))
            {
                return;
            }

            // While this flag is set, OnSelectionChanged also returns early, so selection changes
            // caused by the synchronizer never write Value.
            comboBox.isInvalidated = true;

            comboBox.IntervalLanguageSynchronizer.Texts = comboBox.Texts;
            // The flag is cleared before the refresh so that later selection changes are handled
            // normally again.
            comboBox.isInvalidated = false;
            comboBox.RefreshInterval();
            comboBox.multiTextLogic.UpdateStringsInControl();
        }

        /// <summary>
        /// Texts the change.
        /// </summary>
        /// <param name="e">The dependency property changed event args.</param>
        /// <returns>True if the interval is different, false otherwise.</returns>
        private static bool IsInterValueDifferent(DependencyPropertyChangedEventArgs e)
        {
            var oldTexts = (BindingList<string>)e.OldValue;
            var newTexts = (BindingList<string>)e.NewValue;
            // A missing list on either side always counts as a change.
            if (oldTexts == null || newTexts == null)
            {
                return true;
            }

            // Comparing counts first avoids the element-by-element comparison when the lengths
            // differ.
            if (oldTexts.Count != newTexts.Count)
            {
                return true;
            }

            // The comparison is order-sensitive: "A","B" against "B","A" counts as different.
            return !oldTexts.SequenceEqual(newTexts);
        }

        private void SetValueSelector()
        {
            this.multiTextLogic.UpdateSelectedItemBasedOnValue();
        }

        private void RefreshInterval()
        {
            var arrayList = new ArrayList();
            // The current item is reported as both removed and added so that listeners re-read the
            // displayed text. The item may be null.
            arrayList.Add(this.SelectedItem);
            var selectionChangedEventArgs = new SelectionChangedEventArgs(Selector.SelectionChangedEvent, arrayList, arrayList);

            // This calls the base directly and bypasses the override, so refreshing the texts
            // never writes Value from the selection.
            base.OnSelectionChanged(selectionChangedEventArgs);
        }

        private void IntervalsChanged(object sender, EventArgs e)
        {
            this.multiTextLogic.UpdateStringsInControl();
        }

        /// <summary>
        /// The on selection changed.
        /// </summary>
        /// <param name="e">The selection changed event args<see cref="SelectionChangedEventArgs"/>.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.isInvalidated)
            {
                return;
            }

            // Value is written before the base raises SelectionChanged, so handlers already see
            // the new value.
            this.multiTextLogic.SetValueBasedOnSelection();
            base.OnSelectionChanged(e);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = d as ComboBox;
            // The selected item follows every change to Value, whether it comes from a binding or
            // from code.
            comboBox?.SetValueSelector();
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        object IValue.Value
        {
            get { return this.Value; }
            set { this.Value = value; }
        }

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            // Handlers added through IValue are discarded, so none of them is ever called.
            add { }
            remove { }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        object IValueSelector.SelectedItem
        {
            get { return this.SelectedItem; }
            set { this.SelectedItem = value; }
        }

        /// <summary>
        /// Gets a value indicating whether is initialized.
        /// </summary>
        bool IValueSelector.IsInitialized
        {
            get { return this.IsInitialized; }
        }

        /// <summary>The add.</summary>
        /// <param name="o">The o .</param>
        void IValueSelector.Add(object o)
        {
            // Entries are added straight to the item collection. The intervals are left unchanged.
            this.Items.Add(o);
        }

        /// <summary>Removes all items from the ComboBox.</summary>
        void IValueSelector.Clear()
        {
            this.Items.Clear();
        }

        /// <summary>
        /// Gets the intervals.
        /// </summary>
        IList ISupportStringIntervals.Intervals
        {
            get
            {
                return this.Intervals;
            }
        }

        /// <summary>Gets the parent.</summary>
        object IParentContainer.Parent
        {
            // This control always reports no parent container.
            get { return null; }
        }

        /// <summary>Gets the display name.</summary>
        string IDisplayName.DisplayName
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        ICollection ISubItemsBase.Items
        {
            get
            {
                // Without a mapper, a new empty list is returned on every call. Changing that list
                // has no effect on the control.
                if (this.IntervalMapper != null)
                {
                    return this.IntervalMapper.Intervals;
                }

                return new ArrayList();
            }
        }

        /// <summary>
        /// Gets or sets the initial font.
        /// </summary>
        FontFamily IFontInitialInfo.InitialFont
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

        /// <summary>
        /// Gets or sets the initial font size.
        /// </summary>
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
    }
}
