/*
 * A WPF checkbox control whose state lives in two linked dependency properties: Value, of any
 * type, and CheckedValue, a bool. Their change callbacks write each other, so whichever is set,
 * the other follows. WPF stops the loop because it skips callbacks when a property is set to the
 * value it already holds. The control also carries a caption text, a displayed image that starts
 * as the unchecked bitmap, and a separate IsChecked flag.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Controls.Controls;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.TouchCheckBox
{
    /// <summary>
    /// These attributes pair property and event names for the mapping to TouchCheckBoxCF and attach
    /// TouchCheckBoxAdapter as the script adapter. DefaultProperty makes Value the property a
    /// designer selects first.
    /// </summary>
    [MappedCFPropertyAttribute("FontSize", "FontSizePixels")]
    [MappedCFPropertyAttribute("FontWeight", "Bold")]
    [MappedCFPropertyAttribute("FontStyle", "Italic")]
    [MappedCFPropertyAttribute("Visibility", "Visible")]
    [MappedCFPropertyAttribute("IsEnabled", "Enabled")]
    [MappedCFType(typeof(TouchCheckBoxCF))]
    [MappedCFEventAttribute("CheckStateChanged", "CheckedStateChanged")]
    [ScriptAdapter(typeof(TouchCheckBoxAdapter))]
    [DefaultProperty("Value")]
    public class TouchCheckBox : RenderableContainerControl
    {
        public static readonly DependencyProperty TextProperty;

        public static readonly DependencyProperty ImageSourceProperty;

        private ImageSource imageCheckbox;

        /// <summary>
        /// A pack URI resolves the bitmap from the controls assembly's resources. Each instance
        /// loads its own copy.
        /// </summary>
        private readonly ImageSource ImageSourceNoCheck =
            new BitmapImage(new Uri("pack://application:,,,/Peldevio.ApplicationFramework.Controls;component/TouchCheckBox/Images/CheckboxNoCheck.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default for Value, CheckedValue and IsChecked.
        /// </summary>
        public const bool DEFAULTVALUE = false;

        public static readonly DependencyProperty ValueProperty;

        public static readonly DependencyProperty CheckedValueProperty;

        public static readonly DependencyProperty IsCheckedProperty;

        public static readonly RoutedEvent ValueChangedEvent;

        private bool isExecuteAction;

        private bool IsExecuteAction
        {
            get { return isExecuteAction; }
            set { isExecuteAction = value; }
        }

        static TouchCheckBox()
        {
            // Lets a theme style keyed to TouchCheckBox apply instead of the base control's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TouchCheckBox), new FrameworkPropertyMetadata(typeof(TouchCheckBox)));
            var frameMetadata = new FrameworkPropertyMetadata("Title");
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TouchCheckBox), frameMetadata);
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(TouchCheckBox));
            // Each registration gets a fresh metadata object because WPF seals metadata once it is
            // registered. AffectsArrange and AffectsRender re-lay out and redraw the control on
            // every change.
            frameMetadata = new FrameworkPropertyMetadata(DEFAULTVALUE, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnTouchCheckBoxValueChanged));
            // A bubbling event whose handlers take old and new values as object.
            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(TouchCheckBox));
            ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(TouchCheckBox), frameMetadata);
            frameMetadata = new FrameworkPropertyMetadata(DEFAULTVALUE, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnIsCheckedChangedCallback));
            CheckedValueProperty = DependencyProperty.Register("CheckedValue", typeof(bool), typeof(TouchCheckBox), frameMetadata);
            frameMetadata = new FrameworkPropertyMetadata(DEFAULTVALUE, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender);
            IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(TouchCheckBox), frameMetadata);
        }

        private static void OnTouchCheckBoxValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var checkbox = dependencyObject as TouchCheckBox;
            checkbox.OnCheckValueChanged(args.NewValue);
        }

        /// <summary>
        /// Convert.ToBoolean turns null into false, nonzero numbers into true, and the strings
        /// "True" or "false" into bools. A string such as "1" throws FormatException, which is
        /// swallowed, so CheckedValue keeps its old value.
        /// </summary>
        private void OnCheckValueChanged(object newValue)
        {
            try
            {
                CheckedValue = Convert.ToBoolean(newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: setting Value to the number 1 sets CheckedValue to true. This callback then
        /// sets Value to the boxed bool true, and converting that gives true again, so CheckedValue
        /// is unchanged and the cycle ends.
        /// </summary>
        private static void OnIsCheckedChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var check = dependencyObject as TouchCheckBox;
            check.Value = args.NewValue;
        }

        public TouchCheckBox()
        {
            // Loads checkbox.png into imageCheckbox, while the displayed ImageSource starts as the
            // unchecked image.
            imageCheckbox = new BitmapImage(new Uri("pack://application:,,,/Peldevio.ApplicationFramework.Controls;component/TouchCheckBox/Images/checkbox.png", UriKind.RelativeOrAbsolute));
            ImageSource = ImageSourceNoCheck;
        }

        [DisplayName("Property_Text")]
        [Category("PropertyCategory_Text")]
        [Localizable(true)]
        public virtual string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// The image is hidden from the property grid and not serialized; it is set in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ImageSource ImageSource
        {
            get
            {
                return (ImageSource)GetValue(ImageSourceProperty);
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Takes any object, and its change callback converts it to bool for CheckedValue.
        /// </summary>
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
        /// Not serialized by the designer, so only Value is persisted. CheckedValue is rebuilt from
        /// Value when Value is set.
        /// </summary>
        [DisplayName("Property_CheckedValue")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CheckedValue
        {
            get { return (bool)GetValue(CheckedValueProperty); }
            set { SetValue(CheckedValueProperty, value); }
        }

        /// <summary>
        /// Has no change callback, so setting it neither updates nor follows Value and
        /// CheckedValue.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
