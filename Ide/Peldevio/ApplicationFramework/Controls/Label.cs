using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// Screen label: shows its Text; the text controls share its Text and Texts properties by AddOwner.
    /// </summary>
    public class Label : TextBlock
    {
        /// <summary>
        /// The texts chosen by value through the text intervals.
        /// </summary>
        public static readonly DependencyProperty TextsProperty =
            DependencyProperty.Register("Texts", typeof(BindingList<string>), typeof(Label), new FrameworkPropertyMetadata(null));

        public BindingList<string> Texts
        {
            get { return (BindingList<string>)GetValue(TextsProperty); }
            set { SetValue(TextsProperty, value); }
        }

        /// <summary>
        /// Sizing to the text, shared with the check box's (on by default, as there).
        /// </summary>
        public static readonly DependencyProperty AutoSizeProperty =
            WindowsControls.CheckBox.AutoSizeProperty.AddOwner(typeof(Label), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Fitting the font to the label's size, shared with the check box's (off by default, as there).
        /// </summary>
        public static readonly DependencyProperty AutoStretchFontProperty =
            WindowsControls.CheckBox.AutoStretchFontProperty.AddOwner(typeof(Label), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The text's alignment across the label, shared with the button's; it aligns the lines as the
        /// text block's own TextAlignment.
        /// </summary>
        public static readonly DependencyProperty TextHorizontalAlignmentProperty =
            Button.TextHorizontalAlignmentProperty.AddOwner(typeof(Label), new FrameworkPropertyMetadata(HorizontalAlignment.Left, OnTextHorizontalAlignmentChanged));

        /// <summary>
        /// The text's alignment down the label, shared with the button's.
        /// </summary>
        public static readonly DependencyProperty TextVerticalAlignmentProperty =
            Button.TextVerticalAlignmentProperty.AddOwner(typeof(Label), new FrameworkPropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// The texts by value, shared with the button's.
        /// </summary>
        public static readonly DependencyProperty TextIntervalMapperProperty =
            Button.TextIntervalMapperProperty.AddOwner(typeof(Label), new FrameworkPropertyMetadata(null));

        public bool AutoSize
        {
            get { return (bool)GetValue(AutoSizeProperty); }
            set { SetValue(AutoSizeProperty, value); }
        }

        public bool AutoStretchFont
        {
            get { return (bool)GetValue(AutoStretchFontProperty); }
            set { SetValue(AutoStretchFontProperty, value); }
        }

        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        public StringIntervalMapper TextIntervalMapper
        {
            get { return (StringIntervalMapper)GetValue(TextIntervalMapperProperty); }
            set { SetValue(TextIntervalMapperProperty, value); }
        }

        /// <summary>
        /// Left, center and right align the lines so; stretch justifies them (the common
        /// HorizontalAlignmentConverter's mapping).
        /// </summary>
        private static void OnTextHorizontalAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IValueConverter converter = new HorizontalAlignmentConverter();
            var textAlignment = converter.Convert(e.NewValue, typeof(TextAlignment), null, CultureInfo.InvariantCulture);
            ((Label)d).TextAlignment = textAlignment is TextAlignment alignment ? alignment : TextAlignment.Left;
        }
    }
}
