/*
 * A WPF control with a string Value, a hidden Description and a CustomValue, plus a list of
 * sub-items that the control owns. Setting CustomValue runs a change callback that rewrites
 * Description from the custom value's text, so Description follows CustomValue rather than being
 * set directly. The sub-item list is built in the constructor, and EndInit fills it with two
 * default entries when initialization has left it empty. The class attributes give this control's
 * property mappings, its script adapter, its default property and the designer and ribbon types it
 * uses.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;


namespace Peldevio.ApplicationFramework.Controls.ReferenceSample.Control
{
    /// <summary>
    /// The ribbon and designer helper types are named by assembly-qualified strings for
    /// ControlsIde, so they are found by name at runtime and this assembly needs no compile-time
    /// reference to them.
    /// </summary>
    [MappedCFType(typeof(ReferenceSampleControlCF))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("TextDecorations", "Underline")]
    [FillProperty("Background")]
    [StrokeProperty("BorderBrush")]
    [ScriptAdapter(typeof(ElementAdapter))]
    [DefaultProperty("Value")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DataSourceSelectorSecurityViewModel, ControlsIde", SortOrder = 2)]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.ReferenceSample.Control.ReferenceSampleControlDesignerHelper, ControlsIde")]
    public class ReferenceSampleControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// These fields are assigned once, in the static constructor, before any instance can read
        /// or write the properties.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty DescriptionProperty;

        /// <summary>
        /// CustomValue defaults to null, and every change goes through CustomValuePropertyChanged,
        /// which keeps Description in step with it.
        /// </summary>
        public static readonly DependencyProperty CustomValueProperty;

        static ReferenceSampleControl()
        {
            // Overriding the default style key makes WPF look up a theme style keyed by this type,
            // so the control's look comes from that style rather than from the base Control's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReferenceSampleControl), new FrameworkPropertyMetadata(typeof(ReferenceSampleControl)));



            // Value defaults to an empty string, has no change callback, and every value written
            // to it passes through CoerceValue first.
            ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ReferenceSampleControl), new UIPropertyMetadata(string.Empty, null, CoerceValue));
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ReferenceSampleControl), new UIPropertyMetadata(string.Empty));
            //custom parameters
            CustomValueProperty = DependencyProperty.Register("CustomValue", typeof(ReferenceSampleCustomValue), typeof(ReferenceSampleControl), new UIPropertyMetadata(
                null, CustomValuePropertyChanged));



        }

        public ReferenceSampleControl()
        {
            // The list is created here so that it exists before markup or the designer adds items,
            // and before EndInit reads its Count.
            _myOwnedList = new ReferenceSampleControlSubItemsList();
        }
#pragma warning disable 67
        public override void EndInit()
        {
            base.EndInit();
            // Seeding happens only after initialization and only if nothing was loaded, so loaded
            // items take precedence: a control with three loaded items keeps those three, while
            // one with none gets DisplayName1 and DisplayName2.
            if (_myOwnedList.Count == 0)
            {
                _myOwnedList.Add(new ReferenceSampleControlSubItem { DisplayName = "DisplayName1" });
                _myOwnedList.Add(new ReferenceSampleControlSubItem { DisplayName = "DisplayName2" });
            }
        }

        [DisplayName("Property_MyOwnedList")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public ReferenceSampleControlSubItemsList MyOwnedList
        {
            get { return _myOwnedList; }
            // This setter replaces the list reference itself. The list assigned here must not be
            // null by the time EndInit runs, because EndInit reads its Count.
            set
            {
                _myOwnedList = value;
            }
        }
        private ReferenceSampleControlSubItemsList _myOwnedList;

        /// <summary>
        /// Hidden from property browsing; its text is written by CustomValuePropertyChanged
        /// whenever CustomValue changes.
        /// </summary>
        [Browsable(false)]
        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set { SetValue(DescriptionProperty, value); }
        }

        [DisplayName("Property_TagName")]
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Null values and values that are not strings are returned unchanged. A string is returned
        /// through ToString, which gives the same text back.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object value)
        {
            if (value == null)
            {
                return value;
            }
            if (!(value is string))
            {
                return value;
            }
            return value.ToString();
        }
#pragma warning restore 67
        [DisplayName("Property_CustomValue")]
        public ReferenceSampleCustomValue CustomValue
        {
            get
            {
                return (ReferenceSampleCustomValue)GetValue(CustomValueProperty);
            }
            set { SetValue(CustomValueProperty, value); }
        }

        /// <summary>
        /// A null CustomValue clears Description to an empty string. Any other value sets
        /// Description to that value's ToString text, for example "The new value was changed as"
        /// followed by its Created and Modified times.
        /// </summary>
        private static void CustomValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type's CustomValue property, so d is always
            // a ReferenceSampleControl.
            var wer = (ReferenceSampleControl)d;
            if (e.NewValue == null)
            {
                wer.Description = string.Empty;
                return;
            }

            var customValue = (ReferenceSampleCustomValue)e.NewValue;
            wer.Description = customValue.ToString();
        }
    }
}
